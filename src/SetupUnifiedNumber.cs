/*
 * Keeps a string and shows it on the child TextMesh named "text"; getName returns it.
 */
using UnityEngine;

public class SetupUnifiedNumber : MonoBehaviour {

	private string numberName = string.Empty;

	public void init(string val)
	{
		numberName = val;
		transform.Find("text").GetComponent<TextMesh>().text = val;
	}

	public string getName()
	{
		return numberName;
	}
}
