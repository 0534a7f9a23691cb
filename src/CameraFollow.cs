/*
 * Moves a camera anchor along the terrain each frame at the player's speed, and toggles between a
 * normal and a raised view with animations as the score passes each 100-point mark. Collaborators
 * are found by scene object name in init. While enabled, it listens to zone, boost, restart and
 * win events, and reInit resets its state on restart. Boost runs as a coroutine state machine that
 * pulls the camera back and sweeps the streak effect. The win path stops following and brightens a
 * flare.
 */
using UnityEngine;
using System.Collections;

public class CameraFollow : MonoBehaviour {

	
	private Transform PlayerTransform;



	private PlayerController playerController;

	public Transform camPoint;
	public Transform head;
	public Transform camCenter;
	public Transform cam;
	private Animation camCenterAnim;
	public Transform BoostStreaksGroup;
	private Vector3 camPos;
	private float camLane=1f;
	private float speed=20f;
	private float startingHeight;
	private float camSwitchPoint=100f;
	private PatchTerrainController hPatchTerrainController;
	private Controller controller;
	
	
	private ScoreManagers scoreManagers;
	private PatchGenerator patchGenerator;
	public AnimationCurve camSwipe;

	private Vector3 camStartPos;

	/// <summary>
	/// -1 means idle; 0 to 4 are the steps of initiatBoost, which sets it back to -1 when it
	/// finishes.
	/// </summary>
	private int boostState=-1;
	
	private LensFlare lf;
	private bool stop=false;
	/// <summary>
	/// Blocks another view switch until ResetCamBusy clears it one second later.
	/// </summary>
	private bool camBusy;
	public bool camUp;
	private bool boostAtive=false;
	// Use this for initialization
	void Start () {
		init ();
	}
	
	private void init()
	{
		PlayerTransform=GameObject.Find ("Player").transform;
		controller=GameObject.Find ("Controller").GetComponent<Controller>();
		
		playerController=PlayerTransform.GetComponent<PlayerController>();
		patchGenerator=GameObject.Find ("PatchesGroup").GetComponent<PatchGenerator> ();
		hPatchTerrainController=GameObject.Find ("PatchesGroup").GetComponent<PatchTerrainController>();

		scoreManagers=GameObject.Find ("Controller").GetComponent<ScoreManagers> ();
		camCenterAnim=transform.Find ("head/camCenter/animationGroup").GetComponent<Animation> ();
		speed=playerController.speed;
		startingHeight=camPoint.position.y;
		camStartPos=camPoint.position;
		lf= GameObject.Find ("PatchesGroup/WinGate/flare").GetComponent<LensFlare> ();

		
	}


	private void reInit()
	{
		// Offsets the start position along z by startingCp times DistanceFactor, so a restart from
		// a checkpoint puts the camera at that checkpoint.
		camPoint.position=camStartPos+new Vector3(0,0,controller.getStartPoint());
		boostState=-1;
		camCenterAnim.Play ("Start_"+UnityEngine.Random.Range(0,2));
		camCenterAnim.PlayQueued("idle");
		lf.brightness=0;
		// The first view switch waits until the score is 100 past the starting checkpoint.
		camSwitchPoint=controller.startingCp+100;
		camUp=false;
		camBusy=false;
		boostAtive=false;
		stop=false;
	}

	void OnEnable()
	{
		
		ScoreManagers.ChangeZone+=changeZone;
		ScoreManagers._initBoost+=initBoost;
		Controller._reInit+=reInit;
		ScoreManagers.gameWin+=win;
	
	}

	void OnDisable()
	{
		ScoreManagers.ChangeZone-=changeZone;
		ScoreManagers._initBoost-=initBoost;
		Controller._reInit-=reInit;
		ScoreManagers.gameWin-=win;
	}
	private void win()
	{
	}

	public void preWin()
	{
		stop=true;
		camCenterAnim.Play ("win");
		StartCoroutine (winSequance());
	}
	private IEnumerator winSequance()
	{
		yield return new WaitForSeconds(1);
		float t = 0;
		while(true)
		{
			yield return new WaitForEndOfFrame();
			// t grows by 2 per second, so after the one-second delay the brightness climbs from 0
			// to about 30 in roughly half a second.
			t+=Time.deltaTime*2;
			lf.brightness=t*30;
		
			if(t>=1)
			{
				break;
			}
		}

	}


	void Update () {
	
		if (controller.gameOverFlag==true || controller.gamePaused==true || stop)
						return;
		
		// The angle is sampled at the position before this frame's move.
		Vector3 euler = hPatchTerrainController.getAngle (camPoint.position) * Mathf.Rad2Deg; 
		Vector3 temp = Vector3.zero;
		// Only z advances, by speed times speedMul times frame time; x and y are then read from
		// the terrain controller at the new z.
		temp.z = camPoint.position.z + Time.deltaTime*playerController.speed * playerController.speedMul;
		
		Vector3 temp2 = hPatchTerrainController.getPosition (temp);
		temp.y = temp2.y;
		temp.x = temp2.x;
		camPoint.position = temp;
		camPoint.setRotationY(euler.y);
		camPoint.rotation = Quaternion.Euler (euler);


		// A score equal to the starting checkpoint's value never switches. Scores strictly within
		// 100 of 999 or 150 of 1999 are also skipped: 950 is skipped, 899 is not.
		int tempVal = patchGenerator.CheckPointsPositionList[controller.startingCpindex];
		if (scoreManagers.score >= camSwitchPoint && scoreManagers.score!=tempVal && scoreManagers.score!=0 && !FloatPad(scoreManagers.score,999f,100f) && !FloatPad(scoreManagers.score,1999f,150f) && !camBusy) {

			SwitchCamPos();
			// The threshold rises by 100 per switch, so after a large score jump, later frames
			// switch again once camBusy clears.
			camSwitchPoint+=100;
		}


	}
	void  changeZone(int i)
	{
		// A zone change returns a raised camera to the normal view and clears the busy flag.
		if(camUp)
			camCenterAnim.Play ("CameraAnimRev");

		camUp=false;
		camBusy=false;
	}
	/// <summary>
	/// True only when val2 lies strictly between val1 - pad and val1 + pad.
	/// </summary>
	private bool FloatPad(float val2,float val1,float pad)
	{
		if(val1-pad<val2 && val1+pad>val2)
			return true;
		else
			return false;
	}


	private void SwitchCamPos()
	{



		camBusy=true;
		StartCoroutine(ResetCamBusy());
		if(!camUp)
			camCenterAnim.Play ("CameraAnim");
		else
			camCenterAnim.Play ("CameraAnimRev");


	}

	private IEnumerator ResetCamBusy()
	{
		yield return new WaitForSeconds (1f);
		// camUp flips only after the one-second window, so SwitchCamPos picks the animation from
		// the view in effect before the switch.
		camUp=!camUp;
		camBusy=false;

	}



	public void laneSwitch(float lane)
	{
		camLane=lane/2.0f;
	}





	public void initBoost()
	{

		// boostAtive stays true until the coroutine ends, so a second boost cannot overlap a
		// running one.
		if(!boostAtive)
		StartCoroutine ("initiatBoost");
	}

	private IEnumerator initiatBoost()
	{
		boostState=0;
		boostAtive=true;
		float curCamZ=camCenter.localPosition.z;
		float curCamHeadAngleX=head.localEulerAngles.x;
		float t=0;
		Vector3 tempLPos=camCenter.localPosition;
		Vector3 tempHeadAng=head.localEulerAngles;
		Vector3 tempbooststreakPos=BoostStreaksGroup.localPosition;
		while(true)
		{
			// Runs one step per physics tick. State 0 stamps the time, 1 pulls the camera back 8
			// units for 0.4 s, 2 snaps to -8 and restamps, 3 eases back over 2 s while the streaks
			// move from 0 to -130, and 4 snaps back and parks the streaks at 170. The pass after
			// that ends the loop.
			yield return new WaitForFixedUpdate();
			if(boostState==0)
			{
				boostState=1;
				t=Time.time;
			}
			else if(boostState==1)
			{
			
				// The blend fraction is elapsed time times 4, which reaches 1 at 0.25 s, before
				// the 0.4 s hand-off.
				tempLPos.z=Mathf.Lerp(tempLPos.z,curCamZ-8,(Time.time-t)*4);
				if(Time.time-t>0.4f)
				{
					boostState=2;
				}
			}
			else if(boostState==2)
			{
				tempLPos.z=curCamZ-8;
				boostState=3;
				t = Time.time;
			}
			else if(boostState==3)
			{
				tempLPos.z=Mathf.Lerp(tempLPos.z,curCamZ,(Time.time-t)/2f);
				tempbooststreakPos.z=Mathf.Lerp(0,-130,(Time.time-t)/2f);
				if(Time.time-t>2)
				{
					boostState=4;

				}
			}
			else if(boostState==4)
			{
				tempLPos.z=curCamZ;
				tempbooststreakPos.z=170;
				boostState=-1;
				t=Time.time;

			}
			else
			{
				boostAtive=false;
				break;
			}
			camCenter.localPosition=tempLPos;
			// The head angles captured at boost start are written back unchanged on every step.
			head.localEulerAngles=tempHeadAng;
			BoostStreaksGroup.localPosition=tempbooststreakPos;
		}


	}


	public void playerHit()
	{
	}
}
