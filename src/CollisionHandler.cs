/*
 * Reacts to a collision according to the obstacle's type. Death reports to the score manager, and
 * checkpoints play a sound and a gate animation and stop there. Other types may play sounds or
 * start the win sequence, then log an analytics event and fire particle effects. Collaborators are
 * found by scene object name at Start, and the effect is chosen by the sign in the parent's number
 * setup.
 */
using UnityEngine;

public class CollisionHandler : MonoBehaviour {

	public ObsticalType obsticalType;
	private ScoreManagers scoreManagers;
	public int cost=1;
	public Animation[] brakeAnimList;
	private SetupUnifiedNumber NumberSetup;
	private PatchTerrainController hPatchTerrainController;
	// Use this for initialization
	void Start () {
		scoreManagers=GameObject.Find ("Controller").GetComponent<ScoreManagers>();
		hPatchTerrainController=GameObject.Find ("PatchesGroup").GetComponent<PatchTerrainController>();
		NumberSetup=transform.parent.GetComponent<SetupUnifiedNumber>();
		
	}
	


	/// <summary>
	/// Writes cost with a sign prefix to the parent's "text" mesh; any other obstacle type leaves
	/// the text untouched.
	/// </summary>
	private void SetOwnDisplayNumber()
	{

		if(obsticalType==ObsticalType.Add)
		{
			transform.parent.Find("text").GetComponent<TextMesh>().text="+ "+cost;
		}
		
		if(obsticalType==ObsticalType.Subtract)
		{
			transform.parent.Find("text").GetComponent<TextMesh>().text="- "+cost;
		}

		if(obsticalType==ObsticalType.Multiplay)
		{
			transform.parent.Find("text").GetComponent<TextMesh>().text="x "+cost;
		}
	}



	void OnCollisionEnter(Collision c)
	{

		if(obsticalType==ObsticalType.Death)
			scoreManagers.Death();
		
		if(obsticalType==ObsticalType.CheckPoint)
		{
			Debug.Log("CheckPoint");
			GameObject.Find("MusicManager").GetComponent<MusicManager>().playSound(Sounds.checkPoint);
			transform.parent.Find("visual").GetComponent<Animation>().Play("GateOpen");
			// Returning here means checkpoints are neither logged nor given effects.
			return;
		}
		if(obsticalType==ObsticalType.MovingSound)
		{
			GameObject.Find("MusicManager").GetComponent<MusicManager>().playSound(Sounds.moving);
		}

	
		if(obsticalType==ObsticalType.GroupPassed)
		{
		}
		if(obsticalType==ObsticalType.zoneGate)
		{
			GameObject.Find("MusicManager").GetComponent<MusicManager>().playSound(Sounds.zoneCleared);
		}
		if(obsticalType==ObsticalType.win)
		{
			Debug.Log("WINWINWINWIN");
			GameObject.Find("MusicManager").GetComponent<MusicManager>().playSound(Sounds.zoneCleared);
			GameObject.Find("CamPointGroup").GetComponent<CameraFollow>().preWin();
		}

		Analytics.logEvent ("Collision With "+transform.parent.name,false);//hit Obstc


		Transform anim=null;
		// The effect is chosen from the number setup's name, not from the loop item, so it is
		// found and played once per entry in brakeAnimList. An empty list or a missing setup plays
		// nothing.
		foreach(Animation _anim in brakeAnimList)
		{
			if(NumberSetup!=null)
			{
				if(NumberSetup.getName().Contains("+"))
				{
					anim=transform.parent.Find("Visual/obstacle_anim/positiveCollectionFX");
				}
				else if(NumberSetup.getName().Contains("-"))
				{
					anim=transform.parent.Find("Visual/obstacle_anim/NegativeCollectionFX");
				}
				// Names with neither sign, or a missing child, skip the effect.
				if(anim==null)
					continue;


				// The effect is placed where the terrain controller maps the world origin.
				anim.position=Vector3.zero;
				anim.position=hPatchTerrainController.getPosition(anim.position);

				anim.GetComponent<ParticleSystem>().playbackSpeed=4;
				anim.GetComponent<ParticleSystem>().Play(true);
			}
			 
		}


		if(transform.parent.name.Contains("SineWave"))
		{
			anim=transform.parent.Find("NegativeCollectionFX");
			if(anim!=null)
			{
				// Sine-wave obstacles put the effect 5 units further along z than the
				// terrain-mapped position.
				anim.position=hPatchTerrainController.getPosition(anim.position)+new Vector3(0,0,5f);
				
				anim.GetComponent<ParticleSystem>().playbackSpeed=8;
				anim.GetComponent<ParticleSystem>().Play(true);
			}
		}
	}


	
	







}
