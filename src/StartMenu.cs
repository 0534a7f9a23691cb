/*
 * Runs the start menu: its buttons and a scrollable map of checkpoints. Start looks up child
 * transforms, builds click handlers for the main and map buttons, reads the saved checkpoint and
 * creates the scroller at a matching offset. init must run after Start because it uses those
 * objects. It reads progress from PlayerPrefs, locks or unlocks checkpoint markers, animates the
 * gray overlay, places the best-score pointer and sets the scroll position. Update routes clicks
 * unless they are disabled. Map taps go through setCP, which saves the selection and sets the
 * controller's starting checkpoint, index and zone.
 */
using UnityEngine;
using System.Collections;
using ChartboostSDK;

public class StartMenu : MonoBehaviour {

	public Transform[] buttonTlist;
	public Transform[] MapButtonTlist;
	public Transform[] CheckPointList;
	public Camera cam;
	public Transform scrollClickArea;
	public Transform ScrollGO;

	
	public AnimationCurve StarttingScrollCurve;
	public AnimationCurve StarttingOverlayCurve;

	[Range(0.1f,1)]
	public float startingScrollSpeed=0.1f;

	private ButtonActions buttonActions;
	private ButtonActions MapButtonActions;
	private ButtonScrollActions scrollActions;


	private MenuSelect menuSelect;
	private PatchGenerator patchGenerator;
	private Transform BestPointer;
	private Transform CoveredPath;
	private Transform startButtonT;
	private Transform MapOverlay; 
	private TextMesh BestScoreTextMesh;
	private Material MapOverlayMat;

	/// <summary>
	/// Highest checkpoint index reached, loaded from "CpPassed" in init; map taps above it are
	/// ignored.
	/// </summary>
	private int storedlastCp;
	private int StoredSelectedCP;

	/// <summary>
	/// Starts true so the first init toggles it to false, which plays the dropdown animation in
	/// reverse.
	/// </summary>
	private bool isDropDownOpen=true;

	/// <summary>
	/// While the game is locked, only map index 0 and this index can be selected.
	/// </summary>
	public int Zone2Index=4;
	private Animation DropDownAnimaion;

	private bool clicksDisabled;

	void Start () {
		patchGenerator = GameObject.Find("PatchesGroup").GetComponent<PatchGenerator>();
		menuSelect = transform.parent.GetComponent<MenuSelect>();

		buttonActions = new ButtonActions(buttonTlist,cam);
		MapButtonActions = new ButtonActions(MapButtonTlist,cam);


		BestPointer = transform.Find("Scroll/Map/Visual/Best");
		CoveredPath = transform.Find("Scroll/Map/Visual/Path/Path2");
		MapOverlay = transform.Find("Scroll/Map/Visual/MapGrayOverlay");
		MapOverlayMat = MapOverlay.GetChild(0).renderer.material;
		BestScoreTextMesh = transform.Find("Scroll/Map/Visual/Best/BestScore").GetComponent<TextMesh>();

		DropDownAnimaion = transform.Find("Buttons/Achivements/Visual").GetComponent<Animation>();

		if(PlayerPrefs.HasKey("StoredSelectedCP"))
		{
			StoredSelectedCP = PlayerPrefs.GetInt("StoredSelectedCP");
		}
		else
		{
			// On first run the selection defaults to storedlastCp, which is still 0 here unless
			// init has already run.
			PlayerPrefs.SetInt("StoredSelectedCP",storedlastCp);
			StoredSelectedCP = storedlastCp;
		}

		startButtonT = transform.Find("Scroll/Map/Visual/Start");
		
		PlayerPrefs.Save();

		// Initial scroll offset: selections 0 to 2 give 0, 3 to 5 give -1.4, and 6 or more give
		// -3.18.
		if(StoredSelectedCP<3)
		{
			 scrollActions = new ButtonScrollActions(scrollClickArea,ScrollGO,cam,0,0.2f,MapButtonTlist,-7,StarttingScrollCurve,startingScrollSpeed);
		}
		else if(StoredSelectedCP>=3 && StoredSelectedCP<6)
		{
			 scrollActions = new ButtonScrollActions(scrollClickArea,ScrollGO,cam,-1.4f,0.2f,MapButtonTlist,-7,StarttingScrollCurve,startingScrollSpeed);
		}
		else
		{
			 scrollActions = new ButtonScrollActions(scrollClickArea,ScrollGO,cam,-3.18f,0.2f,MapButtonTlist,-7,StarttingScrollCurve,startingScrollSpeed);
		}

		Chartboost.cacheMoreApps(CBLocation.MainMenu);
	}

	public void init(){

		if(PlayerPrefs.HasKey("CpPassed"))
		{
			storedlastCp = PlayerPrefs.GetInt("CpPassed");
		}

		if(PlayerPrefs.HasKey("StoredSelectedCP"))
		{
			StoredSelectedCP = PlayerPrefs.GetInt("StoredSelectedCP");
		}

		// The last checkpoint cannot be a start point, so the selection is moved back one; setCP
		// clamps the same way.
		if(StoredSelectedCP == patchGenerator.CheckPointsPositionList.Length-1)
		{
			StoredSelectedCP--;
			PlayerPrefs.SetInt("StoredSelectedCP",StoredSelectedCP);
		}
		setCP(StoredSelectedCP);


		// Global shader value is 1 when the game is unlocked and 0 otherwise.
		float val = 1;

		if(menuSelect.controller.GameUnlocked)
		{
			val = 1;
		}
		else
		{
			val =0;
		}
		Shader.SetGlobalFloat("_ColorStrenth",val);

		float bestPoint=0;
		Vector3 cpOpos;
		float tempValforOverlay =0;
		for (int i = 0; i < CheckPointList.Length; i++)
		{
			cpOpos = CheckPointList[i].localPosition;
			bestPoint = patchGenerator.CheckPointsPositionList[i];
			// Maps a checkpoint position from 0 to 2999 onto y from -1.178711 to 8.5; for example
			// 1500 gives about 3.66.
			cpOpos.y = Mathf.Lerp(-1.178711f,8.5f,bestPoint/2999f);
			CheckPointList[i].localPosition  = cpOpos;

			// Markers up to storedlastCp show as unlocked, and the overlay target follows the last
			// unlocked marker.
			if(i<=storedlastCp)
			{
				CheckPointList[i].Find("Locked").GetComponent<MeshRenderer>().enabled=false;
				CheckPointList[i].Find("Unlocked").GetComponent<MeshRenderer>().enabled=true;
				tempValforOverlay = bestPoint;

				if(CheckPointList[i].Find("ShineTest"))
					CheckPointList[i].Find("ShineTest").renderer.enabled =true;
			}
			else
			{
				CheckPointList[i].Find("Locked").GetComponent<MeshRenderer>().enabled=true;
				CheckPointList[i].Find("Unlocked").GetComponent<MeshRenderer>().enabled=false;

				if(CheckPointList[i].Find("ShineTest"))
					CheckPointList[i].Find("ShineTest").renderer.enabled =false;
			}

			// Checkpoint 0 is always shown unlocked, whatever the stored progress.
			CheckPointList[0].Find("Locked").GetComponent<MeshRenderer>().enabled=false;
			CheckPointList[0].Find("Unlocked").GetComponent<MeshRenderer>().enabled=true;
		}

		cpOpos = MapOverlay.localScale;
		// Overlay height shrinks from 0.885 at position 0 to 0.08 at 2999, uncovering the map up
		// to the furthest unlocked checkpoint.
		cpOpos.y = Mathf.Lerp(0.885f,0.08f,tempValforOverlay/2999f);

		StartCoroutine("MoveOverlay",cpOpos);
		if(PlayerPrefs.HasKey("BestScore"))
		{
			float BestScore = PlayerPrefs.GetInt("BestScore");
			// Vector3.Lerp clamps, so a score above 2999 puts the pointer at the top (y 9.5) and
			// the path at full scale.
			BestPointer.localPosition =  Vector3.Lerp(new Vector3(0,0,0),new Vector3(0,9.5f,0),BestScore/2999f);
			CoveredPath.localScale =  Vector3.Lerp(new Vector3(1,0,1),new Vector3(1,9.65f,1),BestScore/2999f);
			BestScoreTextMesh.text = BestScore.ToString();
		}
		else
		{
			// With no best score, the pointer is parked at y 50 and the covered path is hidden.
			BestPointer.localPosition = new Vector3(0,50,0);
			CoveredPath.localScale =  Vector3.zero;
		}

		// The key is written before the popup shows, so the sale popup appears only once.
		if(!menuSelect.controller.GameUnlocked && !PlayerPrefs.HasKey("SaleBanner"))
		{
			PlayerPrefs.SetString("SaleBanner", "true");
			menuSelect.ShowPopUp(true,PopUp.popUpFuntions.sale);
		}

		PlayerPrefs.Save();

		// The scroll start uses different bands from Start: 0 to 3 give 0, 4 to 7 give -3.18, and
		// 8 or more give -7.
		if(StoredSelectedCP<4)
		{
			scrollActions.setStartingPos(0);
		}
		else if(StoredSelectedCP>=4 && StoredSelectedCP<8)
		{
			scrollActions.setStartingPos(-3.18f);
		}
		else
		{
			scrollActions.setStartingPos(-7f);
		}

		if(menuSelect.controller.GameUnlocked)
		{
			transform.Find("Buttons/Upgrade").transform.localPosition = new Vector3(20,-50,0);

			transform.Find("Buttons/MoreGames").transform.localPosition = new Vector3(0,-1.92f,-1);
		} 

		if(isDropDownOpen)
		{
			setDropDownMenu();
		}

		setStartbuttonPos(StoredSelectedCP);

		// resLerp moves these buttons between x ±1.14 and ±1.5.
		transform.Find("Buttons/Achivements").localPosition =new Vector3(Mathf.Lerp(1.14f,1.5f,menuSelect.controller.resLerp),2f,-1);
		transform.Find("Buttons/Info").localPosition =new Vector3(Mathf.Lerp(-1.14f,-1.5f,menuSelect.controller.resLerp),2f,-1);
	}

	/// <summary>
	/// Animates the overlay from its current scale to the target along StarttingOverlayCurve. The
	/// texture scale and offset track the height, so a height of 0.4 samples v from 0.6 to 1.
	/// </summary>
	IEnumerator MoveOverlay(object moveto)
	{
		Vector3 v3 = (Vector3)moveto;

		float t =0;
		Vector3 statingScale = MapOverlay.localScale;
		while(true)
		{
			yield return new WaitForEndOfFrame();
			// With startingScrollSpeed at 0.1, t reaches 1 after about ten seconds.
			t+=Time.deltaTime*startingScrollSpeed;

			MapOverlay.localScale = Vector3.Lerp(statingScale,v3,StarttingOverlayCurve.Evaluate(t));

			Vector2 scaleV2 = new Vector2(1,MapOverlay.localScale.y);
			MapOverlayMat.SetTextureScale("_MainTex",scaleV2);
			MapOverlayMat.SetTextureOffset("_MainTex",new Vector2(0,1-scaleV2.y));

			if(t>=1)
				break;
		}
	}

	public void DisableClicks(object flag)
	{
		// The argument must be a boxed bool, or the cast throws.
		clicksDisabled = (bool)flag;
	}

	void Update () {
		if(!clicksDisabled)
		{
			doButtonAction(buttonActions.getButtonClicks());

			if(scrollActions!=null)
			{
				// doMapButtonAction ignores an index of -1.
				doMapButtonAction(scrollActions.VerticalScroll(0,-7));
			}
		}
	}

	void doButtonAction(int index)
	{


		// Starts a run: switch to the HUD, restart, unpause, and cache a game-over ad.
		if(index==0)
		{
			print("TapToSelect");
			menuSelect.ChangeMenu(Menus.hud);
			menuSelect.controller.RestartLevel();
			menuSelect.controller.UnpauseGame();

			AdMenager.cacheAd(CBLocation.GameOver);
		}
		if(index == 1)
		{
			print("InfoMenu");
			menuSelect.ChangeMenu(Menus.info);
		}
		if(index == 2)
		{
			print("DropDown");
			// Outside the editor, tapping while signed out starts sign-in instead of toggling the
			// dropdown.
			if(AchScript.IsSignedIn() || Application.isEditor)
			{
				setDropDownMenu();
			}
			else
			{
				AchScript.inits();
			}
		}
		if(index == 3)
		{
			print("Upgrade");
			menuSelect.ChangeMenu(Menus.iap);
		}
		if(index ==4)
		{
			print("Achivements");
			AchScript.showAchievements();
		}
		if(index == 5)
		{
			print("LeaderBoard");
			AchScript.showLeaderBoards();
		}

		if(index == 6)
		{
			print("SignOut");
			setDropDownMenu();
			AchScript.GPGS_SignOut();
		}

		if (index == 7)
		{
			print("GameCenter Achivements");
			AchScript.showAchievements();
		}

		else if (index == 8)
		{
			if(Chartboost.hasMoreApps(CBLocation.MainMenu))
			{
				Chartboost.showMoreApps(CBLocation.MainMenu);
			}

			print("MoreGames");
		}





		// Escape is checked on every call regardless of index, so the back key opens the exit
		// popup whenever clicks are enabled.
		if(Input.GetKeyUp(KeyCode.Escape))
		{  
			print("Show pop Up");
			menuSelect.ShowPopUp(true, PopUp.popUpFuntions.exit);  
		}
	}

	/// <summary>
	/// One clip plays forward or backward depending on the speed sign, so closing reverses the
	/// opening.
	/// </summary>
	void  setDropDownMenu()
	{
		isDropDownOpen = !isDropDownOpen;
		if(isDropDownOpen){
			DropDownAnimaion["DropDownOn"].speed = 1;
			DropDownAnimaion.Play("DropDownOn");
		}
		else{
			DropDownAnimaion["DropDownOn"].speed = -1;
			DropDownAnimaion.Play("DropDownOn");
		}
	}

	void doMapButtonAction(int index)
	{

		if(index!=-1)
		{

			// When locked, other map taps play the upgrade sound and open the purchase menu,
			// whether or not they were reached.
			if(!menuSelect.controller.GameUnlocked)
			{
				if(index == Zone2Index || index == 0 )
				{
					if(index<=storedlastCp)
					{
						setCP(index);
					}
				}
				else
				{
					menuSelect.musicManager.playSound(Sounds.Upgrade);
					menuSelect.ChangeMenu(Menus.iap);
				}
			}
			else
			{
				if(index<=storedlastCp)
				{
					setCP(index);
				}
			}
		}
	}

	private void setCP(int index)
	{
		// The clamp excludes the last checkpoint; for example, with 10 positions a tap on 9
		// selects 8.
		StoredSelectedCP = Mathf.Clamp(index, 0, patchGenerator.CheckPointsPositionList.Length-2);
		PlayerPrefs.SetInt("StoredSelectedCP",StoredSelectedCP);

		menuSelect.controller.startingCp =  patchGenerator.CheckPointsPositionList[StoredSelectedCP];
		menuSelect.controller.startingCpindex = StoredSelectedCP;
		setStartbuttonPos(menuSelect.controller.startingCpindex);
		// Zone follows the start position: 1999 or more gives 2, 999 or more gives 1, and anything
		// lower gives 0; for example 1500 gives 1.
		if(menuSelect.controller.startingCp >= 1999)
		{
			menuSelect.controller.startingZone = 2;
		}
		else if(menuSelect.controller.startingCp >= 999)
		{
			menuSelect.controller.startingZone = 1;
		}
		else
		{
			menuSelect.controller.startingZone = 0;
		}
		print(menuSelect.controller.startingZone);
		PlayerPrefs.Save();
	}

	private void setStartbuttonPos(int index)
	{
		// Moves the start button to the selected marker's "StartButtonPos" child, so index must be
		// within CheckPointList.
		startButtonT.position = CheckPointList[index].Find("StartButtonPos").position;
	}

}
