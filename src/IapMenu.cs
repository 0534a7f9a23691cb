/*
 * Runs the purchase screen for one in-app product, with a busy overlay that shows store progress.
 * init starts a store connection until one succeeds. The public methods from purchaseSuccess
 * onward report store results, record any unlock and show a closing message. While storeBusy is
 * set, Update reads only the overlay's buttons. Buy and restore work only after StoreInfo has
 * marked the store ready.
 */
using UnityEngine;
using System.Collections;

public class IapMenu : MonoBehaviour {

	public Transform[] buttonTlist;
	public Transform[] busyButtonTlist;
	public Camera cam;
	ButtonActions buttonActions;
	ButtonActions busyButtonActions;
	MenuSelect menuSelect;
	ScoreManagers scoreManagers;
	Controller controller;
	/// <summary>
	/// Decides what follows an end message: showMassageAndCancle only closes the overlay, while
	/// showMassageAndQuit also leaves the menu through menuSelect.Back.
	/// </summary>
	public enum MassageBehaviour{

		showMassageAndCancle,
		showMassageAndQuit
		
	}

	/// <summary>
	/// Each value's int doubles as an index into storeMsgList, so the enum and that array must stay
	/// in the same order.
	/// </summary>
	public enum MassageList{

		none,
		Connecting,
		CouldNotConnect,
		Processing,
		PurchaseSuccessful,
		PurchaseFailed,
		RestoreSuccessful,
		RestoreFailed,
		NoPurchaseToRestore,
		ConnectedSuccessfully
	}

	
	TextMesh MainScoreBoard;
	string[] ButtonTextList;
	Transform BusyGroup;
	bool storeReady;
	bool storeBusy;
	string[] storeMsgList;
	IapManager iapManager;
	Transform busyCancleButton;
	bool clicksDisabled;
	
	int displayMsgIndex;
	void Start () {
		
		
		menuSelect = transform.parent.GetComponent<MenuSelect> ();
		scoreManagers=GameObject.Find("Controller").GetComponent<ScoreManagers>();
		controller=GameObject.Find("Controller").GetComponent<Controller>();
		iapManager = GameObject.Find ("Controller").GetComponent<IapManager> ();
		buttonActions = new ButtonActions(buttonTlist,cam);
		busyButtonActions = new ButtonActions(busyButtonTlist,cam);
		BusyGroup = this.transform.Find ("Busy");
		BusyGroup.transform.localPosition = Vector3.zero;
		BusyGroup.gameObject.SetActive (false);
		busyCancleButton = this.transform.Find("Busy/Buttons/Quit");
		
		storeReady = false;

		// Ten entries, one for each MassageList value in enum order.
		storeMsgList = new string [10];
		storeMsgList [0] = string.Empty;
		storeMsgList [1] = "Connecting to \nthe store";
		storeMsgList [2] = "Couldn’t \nconnect to the\nstore";
		storeMsgList [3] = "Processing \nyour \nrequest";
		storeMsgList [4] = "Purchase \nSuccessful";
		storeMsgList [5] = "Purchase \nFailed";
		storeMsgList [6] = "Restore \nPurchase \nSuccessful";
		storeMsgList [7] = "Restore \nPurchase \nFailed";
		storeMsgList [8] = "No Purchase \nto Restore";
		storeMsgList [9] = "Connection \nSuccessful";






		
		
	}

	public void init(){


		transform.Find("Buttons/Quit").localPosition=new Vector3(Mathf.Lerp(-1.07f,-1.45f,menuSelect.controller.resLerp),1.88f,-1);
		busyCancleButton.localPosition = new Vector3 (Mathf.Lerp (-1.07f, -1.45f, menuSelect.controller.resLerp), 1.88f, -1);
		
		storeBusy=false;
		ButtonTextList=new string[4];		
		
		ButtonTextList[0]="go";
		ButtonTextList[1]="buy";
		ButtonTextList[2]="upgrade";
		ButtonTextList[3]="unlock";
	

		
		// Each init picks the Buy button's label at random from four words.
		transform.Find("Buttons/Buy/text").GetComponent<TextMesh>().text=ButtonTextList[Random.Range(0,ButtonTextList.Length)];
		
		
		// The cancel button stays hidden for the first 3 seconds of connecting, until
		// bringCancleButton shows it.
		if( !storeReady){
		iapManager.ConnectToStore();
			busyCancleButton.gameObject.SetActive(false);
		StartCoroutine(bringCancleButton());
		ShowStartingMassage(MassageList.Connecting);
		}
		



	
	}
	
	
	public void DisableClicks(object flag){
		clicksDisabled=(bool)flag;
		
	}
	
	void Update(){
		if(clicksDisabled)
			return;
		if (!storeBusy) {
		
			doButtonAction (this.buttonActions.getButtonClicks ());

		} else {

			doBusyButtonActions(busyButtonActions.getButtonClicks());
		}
	

	}
	
	void doButtonAction(int index){

		// Escape is read directly, so it leaves the menu on any frame when the store is not busy.
		if (index == 0 || Input.GetKeyUp(KeyCode.Escape)) {
			print("back");
			menuSelect.ChangeMenu(Menus.start);
		} 

		if(storeReady){

		if (index == 1) {
				print ("buy");
			Purchase();
		} 
		if (index == 2) {
			print ("restore");
			Restore();
		} 

		}


	}


	void doBusyButtonActions(int index){
		
		// && binds tighter than ||, so the cancel button always closes the overlay but Escape does
		// so only once that button is visible. The overlay is moved to x 20 rather than
		// deactivated.
		if (index == 0 || Input.GetKeyUp(KeyCode.Escape) && busyCancleButton.gameObject.activeSelf) {
			print("Busyback");
			this.BusyGroup.transform.setLocalPosX(20);
			storeBusy=false;
		} 
	}



	void Purchase () {
		
		iapManager.Purchase(0);
		ShowStartingMassage(MassageList.Processing);
	



		
	}





	void Restore(){

		iapManager.restore();

		ShowStartingMassage(MassageList.Processing);
	}




	public void purchaseSuccess () {

		controller.GameUnlocked=true;
		PlayerPrefs.SetString("GameUnlocked",controller.GameUnlocked.ToString());

		ShowEndMassage(MassageBehaviour.showMassageAndQuit,MassageList.PurchaseSuccessful);

	
	}

	public void Failed (string msg) {

		ShowEndMassage(MassageBehaviour.showMassageAndCancle,MassageList.PurchaseFailed);
	
	
	}


	/// <summary>
	/// Puts the price on the page and marks the store ready, which enables buy and restore.
	/// </summary>
	public void StoreInfo (string price) {

		this.transform.Find("Titles/Price/text").GetComponent<TextMesh>().text=price;
		storeReady=true;
		busyCancleButton.gameObject.SetActive(false);
		ShowEndMassage(MassageBehaviour.showMassageAndCancle,MassageList.ConnectedSuccessfully);
	
	
	}

	public void ConnectingFailed(string itunesMsg){

		busyCancleButton.gameObject.SetActive(false);
		ShowEndMassage(MassageBehaviour.showMassageAndCancle,MassageList.CouldNotConnect);
	
	
	}


	public void restoreFailed(string itunesMsg){
		
		
		ShowEndMassage(MassageBehaviour.showMassageAndCancle,MassageList.RestoreFailed);
		
	}
	
	public void restoreSuccessful(){

		controller.GameUnlocked=true;
		PlayerPrefs.SetString("GameUnlocked",controller.GameUnlocked.ToString());
		ShowEndMassage(MassageBehaviour.showMassageAndQuit,MassageList.RestoreSuccessful);
		
	}
 
	public void NoRestoreAvaliable(){
		
		ShowEndMassage(MassageBehaviour.showMassageAndCancle,MassageList.NoPurchaseToRestore);
		
	}


	/// <summary>
	/// Marks the store busy, so Update switches to the overlay buttons, then plays the logo intro
	/// followed by its loop.
	/// </summary>
	void ShowStartingMassage(MassageList ml){
		
		int msgIndex=(int)ml;
		storeBusy=true;
		this.BusyGroup.transform.localPosition = Vector3.zero;
		this.BusyGroup.gameObject.SetActive (true);
		
		TextMesh m = this.transform.Find("Busy/Massage/text").GetComponent<TextMesh>();
		
		m.text = storeMsgList[msgIndex];


		
	

		Animation LogoAnim=this.transform.Find("Busy/Icon").GetComponent<Animation>();

		LogoAnim.Play("BusyLogoIn");

		LogoAnim.PlayQueued("BusyLogo");

	
		
	}

	public void ShowEndMassage(MassageBehaviour mb,MassageList msg){

		
		// Kept in a field because the coroutine receives only the behaviour. StartCoroutine runs
		// the coroutine up to its first yield immediately, so the text is set before a later call
		// can overwrite the field.
		displayMsgIndex=(int)msg;

		// Started by name, which allows one argument, so the enum is passed as an int and cast
		// back.
		StartCoroutine ("showMassage", (int)mb);
	}

	IEnumerator showMassage(object ob){
		
		
		MassageBehaviour mb = (MassageBehaviour)((int)ob);
		
		this.transform.Find("Busy/Massage/text").GetComponent<TextMesh>().text = storeMsgList[displayMsgIndex];
		Animation LogoAnim=this.transform.Find("Busy/Icon").GetComponent<Animation>();
		LogoAnim.Play("BusyLogoOut");

		// The message stays for 3 seconds before the overlay closes and storeBusy clears.
		yield return new WaitForSeconds (3);

		
		if (mb == MassageBehaviour.showMassageAndCancle) {
			
			BusyGroup.gameObject.SetActive(false);
	
				
			
		} else {
			
			BusyGroup.gameObject.SetActive(false);
			menuSelect.Back();
			
		}	
		
		storeBusy=false;
		


		
	}

	IEnumerator bringCancleButton () {
		yield return new WaitForSeconds (3);

		busyCancleButton.gameObject.SetActive(true);
		
	}



}
