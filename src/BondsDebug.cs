using UnityEngine;

public class BondsDebug: MonoBehaviour
{
	// Declare a mesh
	MeshFilter meshFilter;
	
	// Cache transform
	Transform myTransform;

	Vector3 startingBondsSize = new Vector3(400,400,400);

	// Use this for initialization
	void Start ()
	{
		// Cache transform
		this.myTransform = this.transform;
		
		// Get mesh filter from this gameObject
		this.meshFilter = this.myTransform.GetComponent<MeshFilter>();
		
		// Set bounds using current center and bonds size
		this.meshFilter.mesh.bounds = new Bounds (this.meshFilter.mesh.bounds.center, this.startingBondsSize);
	}

    void OnDrawGizmosSelected()
    {
            //Draw its actual bounds
            Vector3 center = renderer.bounds.center;
            Vector3 size = renderer.bounds.size;
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(center, size);
	}
	
	public static Matrix4x4 rotater(Vector3 r)
	{
		float s1, c1, s2, c2, s3, c3;

        //x
		sincos(r.x, out s1, out c1);
        //y
		sincos(r.y, out s2, out c2);
        //z
		sincos(r.z, out s3, out c3);

        Matrix4x4 rot = new Matrix4x4();
        rot.SetColumn(0, new Vector4(c2 * c3 + s2 * s1 * s3, -c2 * s3 + s2 * s1 * c3, s2 * c1, 0));
        rot.SetColumn(1, new Vector4(c1 * s3, c1 * c3, -s1, 0));
        rot.SetColumn(2, new Vector4(-s2 * c3 + c2 * s1 * s3, s2 * s3 + c2 * s1 * c3, c2 * c1, 0));
        rot.SetColumn(3, new Vector4(0, 0, 0, 10));

        return rot;
	}

    private static void sincos(float val, out float sineVal, out float cosVal)
    {
        sineVal = Mathf.Sin(val);
        cosVal = Mathf.Cos(val);
    }

}
