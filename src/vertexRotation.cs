/*
 * Rotates this object's starting position about the world origin by the inspector angles every
 * frame, and gives the object named GameObject the same Euler angles. Start records the position
 * and moves vertex2 onto it. Update rebuilds from that stored point each time, using the matrix
 * from rotate.
 */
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
		// Restarting from the stored point keeps the rotation absolute; without it each frame
		// would rotate the previous frame's result again.
		base.transform.position = this.initialPos;
		Matrix4x4 m = this.rotate(this.angles * Mathf.Deg2Rad, base.transform.position);
		// A w of 1 treats the position as a point. For example, angles (0, 90, 0) turn (1, 0, 0)
		// into (0, 0, -1).
		base.transform.position = m * new Vector4(base.transform.position.x, base.transform.position.y, base.transform.position.z, 1f);
		GameObject.Find("GameObject").transform.localEulerAngles = new Vector3(this.angles.x, this.angles.y, this.angles.z);
	}

	private Matrix4x4 rotate(Vector3 r, Vector3 d)
	{
		float cosX = Mathf.Cos(r.x);
		float cosY = Mathf.Cos(r.y);
		float cosZ = Mathf.Cos(r.z);
		float sinX = Mathf.Sin(r.x);
		float sinY = Mathf.Sin(r.y);
		float sinZ = Mathf.Sin(r.z);
        Matrix4x4 rotationX = new Matrix4x4();
        rotationX.SetRow(0, new Vector4(1f, 0f, 0f, 0f));
		rotationX.SetRow(1, new Vector4(0f, cosX, -sinX, 0f));
		rotationX.SetRow(2, new Vector4(0f, sinX, cosX, 0f));
		rotationX.SetRow(3, new Vector4(0f, 0f, 0f, 1f));
		Matrix4x4 rotationY = new Matrix4x4();
		rotationY.SetRow(0, new Vector4(cosY, 0f, sinY, 0f));
		rotationY.SetRow(1, new Vector4(0f, 1f, 0f, 0f));
		rotationY.SetRow(2, new Vector4(-sinY, 0f, cosY, 0f));
		rotationY.SetRow(3, new Vector4(0f, 0f, 0f, 1f));
		Matrix4x4 rotationZ = new Matrix4x4();
		rotationZ.SetRow(0, new Vector4(cosZ, -sinZ, 0f, 0f));
		rotationZ.SetRow(1, new Vector4(sinZ, cosZ, 0f, 0f));
		rotationZ.SetRow(2, new Vector4(0f, 0f, 1f, 0f));
		rotationZ.SetRow(3, new Vector4(0f, 0f, 0f, 1f));
		// The rows set below are this Y·X·Z product written out term by term, so they overwrite it
		// with the same values.
		Matrix4x4 rotation = rotationY * rotationX * rotationZ;
		rotation.SetRow(0, new Vector4(cosY * cosZ + sinY * sinX * sinZ, -cosY * sinZ + sinY * sinX * cosZ, sinY * cosX, 0f));
		rotation.SetRow(1, new Vector4(cosX * sinZ, cosX * cosZ, -sinX, 0f));
		rotation.SetRow(2, new Vector4(-sinY * cosZ + cosY * sinX * sinZ, sinY * sinZ + cosY * sinX * cosZ, cosY * cosX, 0f));
		rotation.SetRow(3, new Vector4(0f, 0f, 0f, 1f));
		return rotation;
	}

	public Transform pivot;
	public Vector3 angles;
	private Vector3 initialPos;
}
