/*
 * Builds the checkpoint score list. On the first run it seeds the stored unlock and zone-cleared
 * values with zero; on later runs it reads the two zone-cleared values back.
 */
using UnityEngine;

public class CheckPointScript : MonoBehaviour {

	private int[] CpList;
	private int totalUnlockedCp;
	private int[] ZonesCleared;

	// Use this for initialization
	void Start () {
	
		init ();
	}
	
	private void init()
	{
		CpList= new int[] {99,299,599,1098,1298,1598};
		ZonesCleared=new int[2];
		save ();
	}

	private void save()
	{
		if(PlayerPrefs.HasKey("totalUnlockedCp"))
		{
			ZonesCleared[0]=PlayerPrefs.GetInt("ZonesCleared[0]");
			ZonesCleared[1]=PlayerPrefs.GetInt("ZonesCleared[1]");

		}
		else
		{
			PlayerPrefs.SetInt("totalUnlockedCp",0);
			PlayerPrefs.SetInt("ZonesCleared[0]",0);
			PlayerPrefs.SetInt("ZonesCleared[1]",0);
		}
	}
}
