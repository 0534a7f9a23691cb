/*
 * Wraps Google Play Games sign-in, achievement unlocks, leaderboard submission and the platform's
 * built-in screens, and keeps a per-player record of unlocked achievements in PlayerPrefs. inits
 * must run first: it builds the ID table and the done flags, then signs in. A successful sign-in,
 * whether right away or later through the listener event hooked up in OnEnable, sets the player
 * key and loads that player's flags through ReadAch. achievementDone marks and unlocks each
 * achievement once, then writes all flags back under the current key.
 */
using UnityEngine;

public class AchScript : MonoBehaviour
{


    private static string[] IdList;
    private static bool[] AchDoneList;

    private static string name = "Default";

    public static void inits()
    {
        name = "Default";


        IdList = new string[]{"ACHIEVEMENT_ID_0","ACHIEVEMENT_ID_1","ACHIEVEMENT_ID_2","ACHIEVEMENT_ID_3",
            "ACHIEVEMENT_ID_4","ACHIEVEMENT_ID_5","ACHIEVEMENT_ID_6","ACHIEVEMENT_ID_7",
            "ACHIEVEMENT_ID_8","ACHIEVEMENT_ID_9",
            "ACHIEVEMENT_ID_6","ACHIEVEMENT_ID_7","ACHIEVEMENT_ID_8","ACHIEVEMENT_ID_9"
        };
        // The flags run parallel to IdList, and achievementDone uses the enum value as an index
        // into both arrays, so that value must be below IdList.Length.
        AchDoneList = new bool[IdList.Length];



        
        GooglePlayServicesBinding.signIn();

        if (GooglePlayServicesBinding.isSignedIn())
        {
            name = GooglePlayServicesBinding.getPlayerId();
            if (name == string.Empty)
            {
                name = "Default";
            }
            Debug.Log(name + " logged in");
            ReadAch();
        }

    }

    void OnEnable()
    {
        print("OnEnable AchScript");

        // This catches sign-ins that finish after inits returns. OnDisable removes the handler
        // again.
        GooglePlayServicesListener.onSignInSucceededEvent += userSignedIn;

    }

    void OnDisable()
    {

        GooglePlayServicesListener.onSignInSucceededEvent -= userSignedIn;
    }
    void userSignedIn()
    {

        name = GooglePlayServicesBinding.getPlayerId();
        if (name == string.Empty)
        {
            name = "Default";
        }
        Debug.Log(name + " logged in");
        ReadAch();
    }

    public static void achievementDone(AchList ach)
    {
        int id = (int)ach;
        // The check means repeated calls unlock an achievement only once. The save below still
        // runs on every call.
        if (!AchDoneList[id])
        {
            AchDoneList[id] = true;
            // When signed out, the flag is still set and saved, but nothing here sends the
            // platform unlock afterwards.
            if (GooglePlayServicesBinding.isSignedIn())
            {
                GooglePlayServicesBinding.unlockAchievement(IdList[id]);
            }
            Debug.Log(ach.ToString() + " unlocked");
        }

        SaveAch();


    }

    public static void leaderboardDone(int score)
    {
        GooglePlayServicesBinding.submitScore("LEADERBOARD_ID", score);
    }

    public static void showAchievements()
    {
        GooglePlayServicesBinding.displayAllAchievements();
    }

    public static void showLeaderBoards()
    {

        GooglePlayServicesBinding.displayAllLeaderborads();
    }

    public static void GPGS_SignOut()
    {
        GooglePlayServicesBinding.signOut();
    }

    public static bool IsSignedIn()
    {
        return GooglePlayServicesBinding.isSignedIn();
    }



    private static void ReadAch()
    {

        // The index-0 key shows that this player has saved before. If it is missing, the flags
        // already in memory, such as those earned under "Default", are written out as the new
        // player's first record.
        if (PlayerPrefs.HasKey(name + "AchDoneList[0]"))
        {

            for (int i = 0; i < AchDoneList.Length; i++)
            {
                if (PlayerPrefs.HasKey(name + "AchDoneList[" + i + "]"))
                {
                    AchDoneList[i] = bool.Parse(PlayerPrefs.GetString(name + "AchDoneList[" + i + "]"));
                }
                else
                {
                    AchDoneList[i] = false;
                }
            }
        }
        else
        {
            SaveAch();
        }

    }
    private static void SaveAch()
    {
        for (int i = 0; i < AchDoneList.Length; i++)
        {
            // For example, the key is "DefaultAchDoneList[3]" with the value "True", which ReadAch
            // reads back with bool.Parse.
            PlayerPrefs.SetString(name + "AchDoneList[" + i + "]", AchDoneList[i].ToString());
        }
    }


}
