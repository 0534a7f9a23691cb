using UnityEngine;

public class RandomRotation : MonoBehaviour {
	
	Quaternion q;
	float speed;
	// Use this for initialization
	void Start () {
		q = Random.rotation;
		speed = Random.Range(5,20);
		if(Random.Range(0,2)==1)
			speed*=-1;
	}
	
	// Update is called once per frame
	void Update () {
		this.gameObject.transform.Rotate(q.eulerAngles,speed*(Time.deltaTime));
	}
}
