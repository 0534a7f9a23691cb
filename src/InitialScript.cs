using UnityEngine;

public class InitialScript : MonoBehaviour {
	

	// Use this for initialization
	void Start () {
		Application.LoadLevel("GameScene");
	}

}
