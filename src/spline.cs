using UnityEngine;
[ExecuteInEditMode]
public class spline : MonoBehaviour {

	public Transform[] nods;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	void OnDrawGizmos() {
		iTween.DrawLineGizmos(nods, Color.cyan);
	}
}
