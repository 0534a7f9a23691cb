/*
 * Moves the player while a run is on: each frame, tilt picks a lane, x eases toward it, and z
 * grows by speed × speedMul × deltaTime. On Controller._reInit, it returns to its start plus the
 * start point with speedMul 0, which halts it.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

	public float speed = 20f;
	public float speedMul;
	public bool HudCleared;
	public bool boostAtive;
	public Vector3 PlayerStartPos;

	private float laneWidth = 1f;
	private float laneX;
	private Controller controller;
	private CameraFollow cameraFollow;

	void Start () {
		PlayerStartPos = transform.position;
		controller = GameObject.Find("Controller").GetComponent<Controller>();
		cameraFollow = GameObject.Find("CamPointGroup").GetComponent<CameraFollow>();
	}

	void OnEnable()
	{
		Controller._reInit += reInit;
	}

	void OnDisable()
	{
		Controller._reInit -= reInit;
	}

	void reInit()
	{
		transform.position = PlayerStartPos + new Vector3(0, 0, controller.getStartPoint());
		laneX = 0;
		speedMul = 0;
		HudCleared = false;
	}

	void Update () {
		if (controller.gamePaused || controller.gameOverFlag || speedMul == 0)
			return;

		// Tilting the device picks one of three lanes.
		int lane = Mathf.Clamp((int)Mathf.Round(Input.acceleration.x * 2) + 1, 0, 2);
		// Easing by 10 × deltaTime closes a sixth of the gap each 1/60 s frame. A tilt of 0.3
		// rounds 0.6 up to 1, which picks lane 2 at x 1.
		laneX = Mathf.Lerp(laneX, (lane - 1) * laneWidth, Time.deltaTime * 10);
		cameraFollow.laneSwitch(lane);

		float z = transform.position.z + speed * speedMul * Time.deltaTime;
		transform.position = new Vector3(PlayerStartPos.x + laneX, PlayerStartPos.y, z);
	}

	public void playCheckPointAnim()
	{
		GetComponent<Animation>().Play("CheckPoint");
	}
}
