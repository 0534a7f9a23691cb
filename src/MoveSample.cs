//This file will serve as an example of how to extend iTween

using UnityEngine;

public class MoveSample : MonoBehaviour {

	void Start () {
		iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));
	}
}
