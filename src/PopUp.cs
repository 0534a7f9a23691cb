/*
 * Confirmation pop-up whose text and OK action depend on the function field. MenuSelect.ShowPopUp
 * sends setFunciton with the enum value as a string; setFunciton parses it, stores it and calls
 * init to look up text references and fill the header and description. Each frame, Cancel or
 * Escape closes the pop-up through MenuSelect. OK runs the function's action, which opens a page,
 * quits, or switches to the IAP menu, and then closes it. setTextAuto is a separate setter that
 * word-wraps and sizes the description.
 */
using UnityEngine;

public class PopUp : MonoBehaviour {
	public Transform[] buttonTlist;
    /// <summary>
    /// Order matters because values travel as int positions: update 0, review 1, exit 2, sale 3.
    /// </summary>
    public enum popUpFuntions { update, review, exit, sale }
    public popUpFuntions function = popUpFuntions.exit;

    public Camera cam;

    private ButtonActions buttonActions;

    private MenuSelect menuSelect;

    private ScoreManagers scoreManagers;
	private TextMesh discriptionText;
	private TextMesh HeaderText;

    /// <summary>
    /// References are found here rather than in Start, so they exist as soon as setFunciton is
    /// first sent.
    /// </summary>
    public void init()
    {

        menuSelect = transform.parent.GetComponent<MenuSelect>();
        scoreManagers = GameObject.Find("Controller").GetComponent<ScoreManagers>();
        buttonActions = new ButtonActions(buttonTlist, cam);
        discriptionText = transform.Find("Titles/discription/text").GetComponent<TextMesh>();
        HeaderText = transform.Find("Titles/header/text").GetComponent<TextMesh>();


        if (function == popUpFuntions.exit)
        {
            setText("Quit HEX", "Giving up so soon.");
        }
        else if (function == popUpFuntions.update)
        {
            setText("New Update", "Get the update.");
        }
        else if (function == popUpFuntions.review)
        {
            setText("Lets Rate HEX", "Share your review.");
        }
        else if(function == popUpFuntions.sale)
        {
            setText("Sale", "Primum Upgrade is on sale \n\nget it while you can.");
        }

    }

    public void setFunciton(string role)
    {
        // int.Parse throws on non-numeric text; an out-of-range number still casts, matches no
        // branch in init and leaves the previous text shown.
        int temp = int.Parse(role);
        function = (popUpFuntions)temp;
        init();
    }
    
    
    private void Update()
	{
        doButtonAction(buttonActions.getButtonClicks());
	}

	public void setText(string Title, string Disc){
		HeaderText.text = Title;
		discriptionText.text = Disc;
	}

	public void setTextAuto(string Disc){
        discriptionText.characterSize = 0.4f;
		Disc = Disc.Replace ("\n", " ");
		float len = Disc.Length;
        int lineLength = 22;
        int LimitLines = 4;

        // Character size shrinks with length: 103 characters gives t 0 and size 0.4, while 203
        // gives 0.3; t is unclamped, so shorter text gets a size above 0.4.
        float CharRes = OpenFloatLerp(0.4f,0.3f, (len - 103 ) / 100f);

		string[] strings = Disc.Split(" "[0]);
		string s = string.Empty;
        int limit = lineLength;
        int lineCount =1;
        for(int i = 0; i < strings.Length; i++){
			// limit is a running budget over the whole string, including earlier lines: 22 for
			// line one, 44 after one break. A word that doesn't fit adds "\n", raises the limit,
			// and i-- retries that word.
			if(s.Length+ strings[i].Length<limit){
				s = s + strings[i] + " ";
			}else{
                lineCount++;
                limit = lineLength * lineCount;
                s += "\n";
                i--;
			}
		}
        discriptionText.characterSize = CharRes;
		discriptionText.text =s;
	}

    private void doButtonAction(int index){
		if(index ==0 || Input.GetKeyUp(KeyCode.Escape)){
			print("Cancle");
			menuSelect.ShowPopUp(false);
		}else if(index ==1){
            print("OK");
            if (function == popUpFuntions.update){
                Application.OpenURL("http://www.google.com");
            }
            else if (function == popUpFuntions.review){
                Application.OpenURL("http://www.studio.example");
            }
            else if (function == popUpFuntions.exit){
                Application.Quit();
            }
            else if (function == popUpFuntions.sale){
                menuSelect.ChangeMenu(Menus.iap);
            }
            // Runs after every OK, including the IAP switch, so ShowPopUp(false) re-enables clicks
            // on whichever menu is current by then.
            menuSelect.ShowPopUp(false);
        }
    }

    /// <summary>
    /// Linear interpolation without clamping t, unlike Mathf.Lerp.
    /// </summary>
    float OpenFloatLerp(float start, float end, float t)
    {
        return start + (end - start) * t;
    }
}
