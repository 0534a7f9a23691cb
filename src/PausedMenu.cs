/*
 * Pause screen: init writes the current score into the Titles/Score text, and each frame, unless
 * clicks are disabled, button 0 resumes, 1 restarts and resumes, and 2 returns to the start menu
 * and restarts the level.
 */
using UnityEngine;

public class PausedMenu : MonoBehaviour {
    public Transform[] buttonTlist;

    public Camera cam;

    private ButtonActions buttonActions;

    private MenuSelect menuSelect;

    private ScoreManagers scoreManagers;

    private bool clicksDisabled;

    private void Start()
    {
        menuSelect = transform.parent.GetComponent<MenuSelect>(); 
        scoreManagers = GameObject.Find("Controller").GetComponent<ScoreManagers>();
        buttonActions = new ButtonActions(buttonTlist, cam);
    }

    public void init()
    {
        // Because MenuSelect sends init on each showing, the score is refreshed every time the
        // game is paused.
        TextMesh temp = transform.Find("Titles/Score/text").GetComponent<TextMesh>();
        temp.text = scoreManagers.score + string.Empty;
    }
    public void DisableClicks(object flag)
    {
        clicksDisabled = (bool)flag;
    }


    private void Update()
    {
        if (!clicksDisabled)
            doButtonAction(buttonActions.getButtonClicks());
    }

    private void doButtonAction(int index)
    {
        if (index == 0)
        {
            print("resume");
            // Switching to the HUD toggles the music back before the controller is unpaused.
            menuSelect.ChangeMenu(Menus.hud);
            menuSelect.controller.UnpauseGame();
        }
        if (index == 1)
        {
            print("restart");
            menuSelect.ChangeMenu(Menus.hud);
            menuSelect.controller.RestartLevel();
            menuSelect.controller.UnpauseGame();
        }
        if (index == 2)
        {
            print("quit");
            menuSelect.ChangeMenu(Menus.start);
            // Quit restarts the level but, unlike resume and restart, does not call UnpauseGame.
            menuSelect.controller.RestartLevel();
        }
    }
}
