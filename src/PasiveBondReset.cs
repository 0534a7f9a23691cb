/*
 * Keeps a mesh's bounds centred on a point from the PatchTerrainController, mapped through the
 * object's rotation and divided by its world scale. Start must run first to cache the transform,
 * the mesh filter and the bounds size.
 */
using UnityEngine;

public class PasiveBondReset : MonoBehaviour
{
	PatchTerrainController PTC;
	Vector3 meshExtent;
	// Declare a mesh
	MeshFilter meshFilter;
	
	// Cache transform
	Transform myTransform;


	// Use this for initialization
	void Start ()
	{
		PTC = GameObject.Find("PatchesGroup").GetComponent<PatchTerrainController>();
		// Cache transform
		this.myTransform = this.transform;
		
		// Get mesh filter from this gameObject
		this.meshFilter = this.myTransform.GetComponent<MeshFilter>();
		this.meshFilter.mesh.RecalculateBounds();
		// Bounds are recalculated first so the size comes from the actual vertices; four times the
		// extents is twice the mesh size, so extents of 1 give a size of 4.
		this.meshExtent = this.meshFilter.mesh.bounds.extents * 4;
	}
	void PasiveUpdate()
	{
		Vector4 pZero = PTC.getPositionZero(this.myTransform.position);
		Vector4 boundsTmp = BondsDebug.rotater(this.myTransform.eulerAngles * Mathf.Deg2Rad) * pZero;
		boundsTmp.x = boundsTmp.x/ myTransform.lossyScale.x;
		boundsTmp.y = boundsTmp.y/ myTransform.lossyScale.y;
		boundsTmp.z = boundsTmp.z/ myTransform.lossyScale.z;
		this.meshFilter.mesh.bounds = new Bounds(boundsTmp,this.meshExtent);
	}

    void OnDrawGizmosSelected()
    {
        //Draw its actual bounds
        Vector3 center = renderer.bounds.center;
        Vector3 size = renderer.bounds.size;
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(center, size);
    }
}
