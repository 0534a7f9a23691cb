/*
 * First screen at launch: Start caches MenuSelect and a ButtonActions over buttonTlist, and each
 * frame, unless DisableClicks has set the flag, button index 0 switches to the start menu.
 */
using UnityEngine;

public class InitialMenu : MonoBehaviour {
    public Transform[] buttonTlist;

    public Camera cam;
    private ButtonActions buttonActions;

    private MenuSelect menuSelect;

    private ScoreManagers scoreManagers;
    private TextMesh MainScoreBoard;

    private bool clicksDisabled;

    private void Start()
    {
        menuSelect = transform.parent.GetComponent<MenuSelect>();
        scoreManagers = GameObject.Find("Controller").GetComponent<ScoreManagers>(); 
        buttonActions = new ButtonActions(buttonTlist, cam);

        init();
    }
    public void DisableClicks(object flag)
    {
        clicksDisabled = (bool)flag;
    }

    /// <summary>
    /// Kept though empty because MenuSelect sends "init" to each menu it shows, and SendMessage
    /// logs an error by default when nothing receives it.
    /// </summary>
    public void init()
    {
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
            print("start");
            menuSelect.ChangeMenu(Menus.start);
        }
    }
}
