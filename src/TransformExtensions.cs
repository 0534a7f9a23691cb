/*
 * Each method sets one axis of a transform's world position, local position or world Euler angles
 * and keeps the other two. It copies the Vector3, changes one field and assigns the copy back,
 * since assigning t.position.y directly does not compile.
 */
using UnityEngine;

public static class TransformExtensions {

	public static void setPosY(this Transform t, float y)
	{
		Vector3 pos = t.position;
		pos.y = y;
		t.position = pos;
	}

	public static void setPosZ(this Transform t, float z)
	{
		Vector3 pos = t.position;
		pos.z = z;
		t.position = pos;
	}

	public static void setLocalPosX(this Transform t, float x)
	{
		Vector3 pos = t.localPosition;
		pos.x = x;
		t.localPosition = pos;
	}

	public static void setLocalPosY(this Transform t, float y)
	{
		Vector3 pos = t.localPosition;
		pos.y = y;
		t.localPosition = pos;
	}

	public static void setRotationY(this Transform t, float y)
	{
		Vector3 euler = t.eulerAngles;
		euler.y = y;
		t.eulerAngles = euler;
	}
}
