/*
 * Drives an info screen with buttons and a scrolling text area. Start caches the parent MenuSelect
 * and builds a ButtonActions for button hits and a ScrollActions for a vertical scroll region.
 * init then positions the Quit button from the controller's resLerp and resets the scroll to -0.7.
 * Each frame, Update turns a clicked button index into going back to the start menu or opening a
 * legal page in the browser, unless DisableClicks has set the flag. The scroll keeps
 * auto-scrolling either way.
 */
using UnityEngine;

public class InfoMenu : MonoBehaviour {
	public Transform[] buttonTlist;

	public Camera cam;
	private ButtonActions buttonActions;

	public Transform scrollClickArea;
	public Transform ScrollGO;

	private MenuSelect menuSelect;

	private ScoreManagers scoreManagers;
	private TextMesh MainScoreBoard;
	private ScrollActions scrollActions;

    /// <summary>
    /// Set through SendMessage("DisableClicks") from MenuSelect while a pop-up is open; it gates
    /// only button handling, not scrolling.
    /// </summary>
    private bool clicksDisabled;

	private void Start (){
		menuSelect= transform.parent.GetComponent<MenuSelect>();
		scoreManagers = GameObject.Find("Controller").GetComponent<ScoreManagers>(); 
		buttonActions= new ButtonActions(buttonTlist,cam);
		scrollActions= new ScrollActions(scrollClickArea, ScrollGO, cam, -0.7f, 0.2f);

		// A resLerp of 0 puts Quit at x 1.14 and 1 puts it at 1.5; for example, 0.5 gives 1.32.
		transform.Find("Buttons/Quit").localPosition = new Vector3(Mathf.Lerp(1.14f,1.5f,menuSelect.controller.resLerp),1.95f,-1f);

		init ();
	}
	public void DisableClicks(object flag){
		clicksDisabled = (bool)flag;
	}
		
	public void init(){
		transform.Find("Buttons/Quit").localPosition = new Vector3(Mathf.Lerp(1.14f,1.5f,menuSelect.controller.resLerp),1.95f,-1f);

		// init is sent again by MenuSelect each time this menu is shown, so the scroll restarts at
		// -0.7.
		scrollActions.setStartingPos (-0.7f);
	}

	
	private void Update (){
		if(!clicksDisabled)
			doButtonAction(buttonActions.getButtonClicks ());
		// Bounds are -0.7 and 9, and the upward drift applies until the first mouse press.
		scrollActions.VerticalAutoScroll (-0.7f, 9);
	}

	private void doButtonAction(int index){
		// Escape also goes back with no button hit, but only while clicks are enabled, because
		// this method is called behind the flag.
		if(index ==0||Input.GetKeyUp(KeyCode.Escape)){
			print("back");
			menuSelect.ChangeMenu(Menus.start);
		}
		if(index ==1){
			print ("Privacy policy");
			Application.OpenURL("http://www.studio.example/legal/privacy");
		}
		if(index ==2){
			print ("EULA");
			Application.OpenURL("http://www.studio.example/legal/eula");
		}
		if(index ==3){
			print ("Term of services ");
			Application.OpenURL("http://www.studio.example/legal/tos");
		}
	}
}
