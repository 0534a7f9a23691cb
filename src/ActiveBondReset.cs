using UnityEngine;

public class ActiveBondReset : MonoBehaviour {
	PatchTerrainController PTC;
	Vector3 meshExtent;
	MeshFilter meshFilter;
	Transform myTransform;
	// Use this for initialization
	void Start () {
		PTC= GameObject.Find("PatchesGroup").GetComponent<PatchTerrainController>();
		myTransform = transform;
		meshFilter = myTransform.GetComponent<MeshFilter> ();
		meshFilter.mesh.RecalculateBounds ();
		meshExtent = meshFilter.mesh.bounds.extents * 4;
	}
	
	// Update is called once per frame
	void Update () {


		Vector4 vec = BondsDebug.rotater (myTransform.eulerAngles * Mathf.Deg2Rad) *
			PTC.getPositionZero(myTransform.position);
		
		//when giving any angle of rotation to transform it results in basaltically scaling of the objects in a random diminsion so it has to be removed by this dirty work around
		vec.x = vec.x / myTransform.lossyScale.x;
		vec.y = vec.y / myTransform.lossyScale.y;
		vec.z = vec.z / myTransform.lossyScale.z;
		
		
		meshFilter.mesh.bounds = new Bounds (vec, meshExtent);
		
	}



	void OnDrawGizmosSelected()
	{
		Vector3 center   = renderer.bounds.center; 
		Vector3 extents   = renderer.bounds.extents; 
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(center, extents * 2);


	}
}
