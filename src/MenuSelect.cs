/*
 * Switches between menus held in menuList, indexed by the Menus enum value. The shown menu is
 * activated and moved to the origin, while the others are parked at x 20 and deactivated. One
 * previous menu is remembered so Back can swap the two. Music toggles on entering or leaving the
 * HUD, and analytics events are logged on certain transitions. While enabled, it listens for
 * ScoreManagers game-over and win events and opens the death or win menu two seconds later; shown
 * menus are sent "init" and "DisableClicks" through SendMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuSelect : MonoBehaviour {
    public Transform[] menuList;
    public Transform PopUpMenu;
    public Controller controller;
    public MusicManager musicManager;

	/// <summary>
	/// menuList must be ordered to match the Menus enum, since (int)m indexes it directly.
	/// </summary>
	private Menus CurrentMenu = Menus.none;
	private Menus PrivousMenu = Menus.none;

    /// <summary>
    /// Counts entries into the HUD since start and is reported once in OnDisable.
    /// </summary>
    private int gamesPlayedPerSession =0;
    
    private void Start()
    {
        controller = GameObject.Find("Controller").GetComponent<Controller>();
        musicManager = GameObject.Find("MusicManager").GetComponent<MusicManager>();
        ChangeMenu(Menus.initial);
    }

    private void OnEnable()
    {
        // These are static events, so the matching removal in OnDisable keeps them from calling
        // into a disabled instance.
        ScoreManagers.gameOver += GameOver;
        ScoreManagers.gameWin += win;
    }

    void OnDisable()
    {
        ScoreManagers.gameOver -= GameOver;
        ScoreManagers.gameWin -= win;

        Dictionary<string,string> d = new Dictionary<string,string>();
        
        d.Add ("Session Count", gamesPlayedPerSession.ToString());
        Analytics.logEventWithParameters("GamesPlayedPerSession",d, false);

        Debug.Log("OnDisable");
    }

    void OnDestroy()
    {
        Debug.Log("OnDistroy");
    }

	void GameOver(){
		StartCoroutine(setUpDeathMenu());
	}

	void win(){
		StartCoroutine(setUpWinMenu());
	}
	
	IEnumerator setUpDeathMenu(){
		// The switch waits two seconds so the end of the round stays visible first.
		yield return new WaitForSeconds(2);
		ChangeMenu(Menus.death);
	}

	IEnumerator setUpWinMenu(){
		yield return new WaitForSeconds(2);
		ChangeMenu(Menus.win);
	}

	public void ChangeMenu(Menus m){
		// Reselecting the current menu does nothing, so init is not resent and the music is not
		// toggled.
		if(CurrentMenu==m){return;}
		for (int i = 0; i < menuList.Length; i++) {
				menuList[i].localPosition = new Vector3(20,0,0);
				menuList[i].gameObject.SetActive(false);
		}
		// Music toggles only on transitions into or out of the HUD, for example start to hud or
		// hud to death, never between two non-HUD menus.
		if(CurrentMenu == Menus.hud || m==Menus.hud){
			musicManager.ChangeMusic();
		}
        if (m == Menus.hud)
        {
            gamesPlayedPerSession += 1;
            Analytics.logEvent("GamesPlayed", false);
        }
        if (m == Menus.iap)
        {
            Analytics.logEvent("InAppMenuOpen", false);
        }
        if (m == Menus.initial)
        {
            Analytics.logEvent("GameLaunched", false);
        }
		// Only one level of history is kept: after start, hud, death, Back from death returns to
		// hud and start is forgotten.
		PrivousMenu =CurrentMenu;
		CurrentMenu = m;
		menuList[(int)m].gameObject.SetActive(true);
		menuList[(int)m].localPosition = new Vector3(0,0,0);
        // Clicks are re-enabled before init, so a menu left disabled by a pop-up responds again.
        EnableCurrentMenuClicks();
		menuList[(int)m].gameObject.SendMessage("init");
	}

    public void Back()
    {
        if(PrivousMenu== Menus.none) { return; }
        for (int i = 0; i < menuList.Length; i++)
        {
            menuList[i].localPosition = new Vector3(20, 0, 0);
            // The IAP menu stays active behind the restored menu and is only moved off-screen.
            if(i != (int)Menus.iap)
            {
                menuList[i].gameObject.SetActive(false);
            }
        }

        if (PrivousMenu == Menus.hud || CurrentMenu == Menus.hud)
            musicManager.ChangeMusic();

        menuList[(int)PrivousMenu].gameObject.SetActive(true);
        menuList[(int)PrivousMenu].localPosition = new Vector3(0, 0, 0);
        menuList[(int)PrivousMenu].gameObject.SendMessage("init");
        // Swapping means a second Back returns to the menu the first one left.
        Menus temp = PrivousMenu;
        PrivousMenu = CurrentMenu;
        CurrentMenu = temp;
    }

    public void ShowPopUp(bool show, PopUp.popUpFuntions f = PopUp.popUpFuntions.exit)
    {
        if (show)
        {
            print(CurrentMenu.ToString());
            // The menu underneath stops handling clicks while the pop-up shows; the function enum
            // is sent as its int in string form, which PopUp.setFunciton parses back.
            menuList[(int)CurrentMenu].gameObject.SendMessage("DisableClicks", true);
            PopUpMenu.localPosition = new Vector3(0, 0, 0);
            PopUpMenu.gameObject.SetActive(true);
            PopUpMenu.gameObject.SendMessage("setFunciton", ((int) f).ToString());
        }
        else
        {
            menuList[(int)CurrentMenu].gameObject.SendMessage("DisableClicks", false);
            PopUpMenu.localPosition = new Vector3(20, 0, 0);
            PopUpMenu.gameObject.SetActive(false);
        }
    }

    public void EnableCurrentMenuClicks()
    {
        menuList[(int)CurrentMenu].gameObject.SendMessage("DisableClicks", false);
    }
}
