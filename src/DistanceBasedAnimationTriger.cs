/*
 * Plays an obstacle's clip once the player is within a trigger distance behind it. Once the player
 * is 20 units past, the script disables itself and usually deactivates the obstacle. The trigger
 * distance is chosen at Start from the object and clip names. state keeps the clip from replaying
 * until reset or init sets it back to 0.
 */
using UnityEngine;

public class DistanceBasedAnimationTriger : MonoBehaviour {

	Transform Player;
	public string clipName;
	public string IdleName;
	Animation visualAnimation;
	private float trigerDistance=6f;
	private float SecondTrigerDistance=6f;
	PlayerController playerController;
	SetupUnifiedNumber NumberSetup;
	MusicVisualizer musicVisualizer;
	private int state=0;
	private float trigerIncrement=15;
	bool deployAbsBoom=false;
	private CameraFollow cameraFollow;

	private float playerDistanceZ;
	private float playerDistanceX;
	private float obsWidth;
	void Start () {

		cameraFollow = GameObject.Find ("CamPointGroup").GetComponent<CameraFollow> ();
		musicVisualizer = GameObject.Find ("Player").GetComponent<MusicVisualizer> ();
		bool temp=false;
		// Subscribed here and removed only in OnDestroy, so a disabled script still receives
		// AbsBoom.
		ScoreManagers.absBoom+=AbsBoom;
		Player = GameObject.Find("Player").transform;
		playerController = Player.GetComponent<PlayerController> ();
		NumberSetup=transform.GetComponent<SetupUnifiedNumber>();
		if(transform.Find ("Visual/obstacle_anim"))
		visualAnimation = transform.Find ("Visual/obstacle_anim").GetComponent<Animation> ();



		if (transform.name.Contains ("LargeSqrPillar")) {
						trigerDistance=50+trigerIncrement;
						temp=true;
		}		
		if (transform.name.Contains ("Block")) {
			trigerDistance=30+trigerIncrement;
		}

		if (clipName.Contains ("NumberUp")) {
						trigerDistance=40+trigerIncrement;
						SecondTrigerDistance=20+trigerIncrement;
				}
		if (clipName.Contains ("NumberZoomIn")) {
			trigerDistance=40+trigerIncrement;
		}
		if (clipName.Contains ("make")) {
			trigerDistance=25+trigerIncrement;
		}
		if (clipName.Contains ("node")) {
			trigerDistance=40+trigerIncrement;
		}
		if (clipName.Contains ("SlideIn")) {
			trigerDistance=40+trigerIncrement;
		}
		// The else applies only to the Moving test. Since 6 is the starting value, the fallback
		// runs when no rule matched. Later matches override earlier ones: a "Block" object with a
		// "make" clip ends at 25 + 15 = 40.
		if (clipName.Contains ("Moving")) {
			trigerDistance=25+trigerIncrement;
		}else if (trigerDistance==6f)//none of the above set it
		{
			trigerDistance=40+trigerIncrement;
		}
		// Objects more than 1000 units ahead start disabled unless they are large square pillars.
		if (transform.position.z>Player.position.z+1000f) {
			enabled=temp;		
				}
	}

	public void init()
	{
		state=0;
	}
	public void reset()
	{
		if (!IdleName.Contains ("none")) {
			transform.GetComponent<Animation>().Play(IdleName);
		}
		state = 0;
		enabled = true;
	}

	void Update () {

		playerDistanceZ = (transform.position.z - Player.position.z);
		playerDistanceX = (transform.position.x - Player.position.x);



		if (playerDistanceZ <trigerDistance) {
			
			
			// Triggers only while the obstacle is still ahead; state 1 stops a replay.
			if (transform.position.z > Player.position.z && state == 0)
			{
				transform.GetComponent<Animation>()[clipName].speed=1;
				// During boost, NumberUp obstacles are reset to show "+1".
				if(playerController.boostAtive && clipName.Contains("NumberUp"))
				{ 
					NumberSetup.init ("+1");
				}
				transform.GetComponent<Animation>().Play (clipName);

				state = 1;
			}
		}
		if (playerDistanceZ < trigerDistance) {
			if (cameraFollow.camUp && clipName.Contains("Moving"))
			transform.setPosY(500);		
				}
		if (transform.position.z < Player.position.z - 20) {
			
			state=0;
			enabled=false;
			// Large square pillars stay active; only this script stops.
			if(!transform.name.Contains("LargeSqrPillar"))
				gameObject.SetActive(false);


		}
	}
	private void AbsBoom()
	{
		if (state == 1) {
						deployAbsBoom=true;		
				}
	}
	void OnDestroy()
	{
		ScoreManagers.absBoom-=AbsBoom;
	}

}
