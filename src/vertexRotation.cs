using UnityEngine;
public class vertexRotation : MonoBehaviour
{
	private void Start()
	{
		this.initialPos = base.transform.position;
		GameObject.Find("vertex2").transform.position = this.initialPos;
	}

	private void Update()
	{
		// Restart from the stored position each frame so the rotation is applied once, not
		// compounded.
		base.transform.position = this.initialPos;
		// Converts degrees to radians; 90 becomes about 1.5708.
		Matrix4x4 m = this.rotate(this.angles * 0.017453292f, base.transform.position);
		// With w = 1 and no translation column, the point turns about the world origin.
		base.transform.position = m * new Vector4(base.transform.position.x, base.transform.position.y, base.transform.position.z, 1f);
		GameObject.Find("GameObject").transform.localEulerAngles = new Vector3(this.angles.x, this.angles.y, this.angles.z);
	}

	private Matrix4x4 rotate(Vector3 r, Vector3 d)
	{
		float x = Mathf.Cos(r.x);
		float y = Mathf.Cos(r.y);
		float z = Mathf.Cos(r.z);
		float x2 = Mathf.Sin(r.x);
		float y2 = Mathf.Sin(r.y);
		float z2 = Mathf.Sin(r.z);
        Matrix4x4 matrix4x = new Matrix4x4();
        matrix4x.SetRow(0, new Vector4(1f, 0f, 0f, 0f));
		matrix4x.SetRow(1, new Vector4(0f, x, -x2, 0f));
		matrix4x.SetRow(2, new Vector4(0f, x2, x, 0f));
		matrix4x.SetRow(3, new Vector4(0f, 0f, 0f, 1f));
		Matrix4x4 matrix4x2 = new Matrix4x4();
		matrix4x2.SetRow(0, new Vector4(y, 0f, y2, 0f));
		matrix4x2.SetRow(1, new Vector4(0f, 1f, 0f, 0f));
		matrix4x2.SetRow(2, new Vector4(-y2, 0f, y, 0f));
		matrix4x2.SetRow(3, new Vector4(0f, 0f, 0f, 1f));
		Matrix4x4 matrix4x3 = new Matrix4x4();
		matrix4x3.SetRow(0, new Vector4(z, -z2, 0f, 0f));
		matrix4x3.SetRow(1, new Vector4(z2, z, 0f, 0f));
		matrix4x3.SetRow(2, new Vector4(0f, 0f, 1f, 0f));
		matrix4x3.SetRow(3, new Vector4(0f, 0f, 0f, 1f));
		// Ry * Rx * Rz turns a column vector by Z, then X, then Y, Unity's Euler order, so the
		// object given these angles below stays in step.
		Matrix4x4 matrix4x4 = matrix4x2 * matrix4x * matrix4x3;
		// The same product, written out term by term.
		matrix4x4.SetRow(0, new Vector4(y * z + y2 * x2 * z2, -y * z2 + y2 * x2 * z, y2 * x, 0f));
		matrix4x4.SetRow(1, new Vector4(x * z2, x * z, -x2, 0f));
		matrix4x4.SetRow(2, new Vector4(-y2 * z + y * x2 * z2, y2 * z2 + y * x2 * z, y * x, 0f));
		matrix4x4.SetRow(3, new Vector4(0f, 0f, 0f, 1f));
		return matrix4x4;
	}

	public Transform pivot;
	public Vector3 angles;
	private Vector3 initialPos;
}
