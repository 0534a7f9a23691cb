/*
 * Plays sound effects through a small pool of extra AudioSources and switches music tracks in
 * MusicList by changing their volumes. Start loads the sound and music flags from PlayerPrefs and
 * records each track's starting volume. It then starts track 0, mutes tracks 1 and 2, and builds a
 * table from each Sounds value to candidate voiceList indices. playSound picks a random clip from
 * that table, and toggleVolume cross-fades between track 0 and defaultMusic. Settings changes are
 * written back through save, and static events from ScoreManagers and Controller drive game over
 * and re-init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour {

	public List<AudioClip> voiceList;

	private AudioSource[] voiceSource;

	/// <summary>
	/// Row (int)Sounds holds the voiceList indices that sound may use; Start fills rows 0 to 10.
	/// </summary>
	private int[][] voiceindexList;

	

	
	public AudioSource[] SfxList;
	public AudioSource[] MusicList;


	float volume;

	/// <summary>
	/// Captured in Start before any track is muted; these are the full-volume targets for restoring
	/// and fading.
	/// </summary>
	private float[] initialVolumList;
	private bool gameOver = false;

	bool enableSound = true;
	bool enableMusic = true;

	bool inMenu = true;
	bool MenuMusicPlaying = true;
	/// <summary>
	/// MusicList index of the gameplay track; ChangeDefaultTrack sets it to state+1, so state 0
	/// gives 1 and state 1 gives 2.
	/// </summary>
	int defaultMusic =2;



	/// <summary>
	/// Unsubscribing in OnDisable stops the static events from calling this component while it is
	/// disabled.
	/// </summary>
	void OnEnable(){
		ScoreManagers.gameOver 		+= GameOver;
		ScoreManagers.ChangeZone	+= ZoneChanged;
		Controller._reInit			+= reInit;
		
	}
	void OnDisable(){
		ScoreManagers.gameOver 		-= GameOver;
		ScoreManagers.ChangeZone	-= ZoneChanged;
		Controller._reInit			-= reInit;
		
	}

	/// <summary>
	/// Flags are stored as the strings bool.ToString produces, which Read turns back with
	/// bool.Parse.
	/// </summary>
	private void  save(){
		PlayerPrefs.SetString("enableSound",enableSound.ToString());
		PlayerPrefs.SetString("enableMusic",enableMusic.ToString());
		PlayerPrefs.Save();
	}
	private void Read(){
		
		// Only one key is checked because save always writes both; on first run the default true
		// values are saved.
		if(PlayerPrefs.HasKey("enableSound"))
		{
			   enableSound = bool.Parse(PlayerPrefs.GetString("enableSound"));
			   enableMusic = bool.Parse(PlayerPrefs.GetString("enableMusic"));
		}
		else
		{
			   save();
		}
	}

	void Start () {

		Read();
		int i=0;

		// This must come before the volumes below are zeroed, or the recorded targets would be 0.
		initialVolumList = new float[MusicList.Length];

		for (i = 0; i < initialVolumList.Length; i++)
		{
			initialVolumList[i] = MusicList[i].volume;
		}

		if(!enableMusic)
		{
			// Track 0 still plays while muted, so ChangeDefaultTrack can bring it back by volume
			// alone.
			MusicList[0].volume=0;
		}
		
		MusicList[0].Play();
		MusicList[1].volume=0;
		MusicList[2].volume=0;
		

		int length = System.Enum.GetNames(typeof(Sounds)).Length;

		// Three sources allow up to three overlapping sounds; a request while all are busy is
		// dropped by PlayVoice.
		voiceSource = new AudioSource[3];
		for (i = 0; i < voiceSource.Length; i++)
		{
			voiceSource[i] = gameObject.AddComponent<AudioSource>();
			voiceSource[i].playOnAwake = false;
		}

		// Example: Sounds value 2 plays voiceList[3], [15] or [16] at random.
		voiceindexList= new int[length][];
		voiceindexList[0]= new int[]{18};
		voiceindexList[1]= new int[]{2,13};
		voiceindexList[2]= new int[]{3,15,16};

		voiceindexList[3]= new int[]{19};
		voiceindexList[4]= new int[]{8};
		voiceindexList[5]= new int[]{20};

		voiceindexList[6]= new int[]{17};
		voiceindexList[7]= new int[]{1};
		voiceindexList[8]= new int[]{4,5,6,7};

		voiceindexList[9]= new int[]{11,12};
		voiceindexList[10]= new int[]{14};
	}

	public void playSound(Sounds s)
	{
		if(enableSound)
		{
			PlayVoice(s);

			if(enableMusic && s == Sounds.gameOver)
			{
				MusicList[defaultMusic].volume=0.2f;
			}
		}
	}

	void PlayVoice( Sounds s)
	{

		for( int activeAgent = 0; activeAgent < voiceSource.Length; ++activeAgent ) 
		{
			//if it is not playing, play a random clip of this sound
			if( !voiceSource[activeAgent].isPlaying ) 
			{
				// Integer Random.Range excludes its upper bound, so the pick covers 0 to Length-1
				// of the row.
				voiceSource[activeAgent].clip  = voiceList[voiceindexList[(int)s][Random.Range(0,voiceindexList[(int)s].Length)]];
				voiceSource[activeAgent].Play();
				break;
			}
		}
	}

	/// <summary>
	/// State 2 turns music off by muting track 0; any other state turns it on and restores track
	/// 0's recorded volume.
	/// </summary>
	public void ChangeDefaultTrack(int state)
	{
		if(state==2)
		{
			enableMusic=false;
			MusicList[0].volume=0;
		}
		else
		{
			enableMusic=true;
			defaultMusic = state+1;
			MusicList[0].volume=initialVolumList[0];
		}
		save();
	


	}

	public void setSfxState(bool val)
	{
		enableSound = val;
		save();
	}

	void ZoneChanged(int i)
	{
		
	

	}
	void reInit()
	{
		if(enableMusic)
		{
			MusicList[defaultMusic].Play();
		}
	}

	/// <summary>
	/// The death and game-over sounds each take their own idle source. The gameOver flag changes
	/// how toggleVolume fades out.
	/// </summary>
	void GameOver()
	{
		playSound(Sounds.death);
		 playSound(Sounds.gameOver);
		gameOver=true;
	}

	public void ChangeMusic()
	{
		StartCoroutine("toggleVolume");
	}

	/// <summary>
	/// Each call flips MenuMusicPlaying. It fades the chosen track up from 0 toward its recorded
	/// volume and fades the other one down. lerp grows by four times deltaTime, so it takes about a
	/// quarter second of accumulated time.
	/// </summary>
	IEnumerator toggleVolume()
	{
		float manuMusicVolume =MusicList[defaultMusic].volume;
		float lerp=0;
		int notPlaying=0;
		int Playing=0;

		if(MenuMusicPlaying)
		{
			Playing= defaultMusic;
			notPlaying=0;
			MenuMusicPlaying=false;
			if(enableMusic){
			MusicList[defaultMusic].Pause();
			}
		}	
		else
		{
			Playing= 0;
			notPlaying=defaultMusic;
			MenuMusicPlaying=true;
		}

		while(true)
		{
			yield return new WaitForFixedUpdate();
			lerp+= Time.deltaTime*4;

			if(enableMusic){

			MusicList[Playing].volume = Mathf.Lerp(0,initialVolumList[Playing],lerp);

			if(!gameOver)
			{
				MusicList[notPlaying].volume = Mathf.Lerp(initialVolumList[notPlaying],0,lerp);
			}
			else
			{
				// After game over the fade starts from the current volume, such as the 0.2 set by
				// playSound, instead of the recorded one.
				MusicList[notPlaying].volume = Mathf.Lerp(MusicList[notPlaying].volume,0,lerp);
			}
			}
			// Mathf.Lerp clamps t, so the last step lands exactly on the target volumes.
			if(lerp >= 1)
			{
				break;
			}
		}
	}
}
