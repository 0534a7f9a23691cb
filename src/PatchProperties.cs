/*
 * Patch length; GameScenes gives every patch prefab 200.
 */
using UnityEngine;

public class PatchProperties : MonoBehaviour {

	public float lenght;
}
