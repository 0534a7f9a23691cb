/*
 * Pattern data; GameScenes gives each pattern lenght 20 and DifficultyLevel 1 or 2.
 */
using UnityEngine;

public class ObstacleGroupProperties : MonoBehaviour {

	public float lenght;
	public int DifficultyLevel;
}
