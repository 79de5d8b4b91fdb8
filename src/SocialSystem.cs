/*
 * Wraps Google Play Games sign-in and leaderboards through Unity's Social API, tracking sign-in in
 * Var.loggedIn. ShowLeaderboard starts SocialLogIn when the player is not signed in, and the
 * sign-in callback calls it again once sign-in succeeds. Score reports are sent only while signed
 * in.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SocialSystem : MonoBehaviour
{

    static System.Action<bool> loginSuccess;

    public static void ShowLeaderboard ()
    {
        if (!Var.loggedIn) {
            SocialLogIn(true);
        }
        else {
            // Closes the loading overlay if it is showing before the leaderboard opens.
            if (MenuScreen.GetByName("IntegrationLoading").open) {
                MenuScreen.GetByName("IntegrationLoading").Close(true);
            }
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(Var.leaderboardAndroid);
        }

    }


    public static void OnAddScoreToLeaderborad(long score){
        if (Var.loggedIn) {
            
            // Both the saved flag and the live authentication must hold before a score is sent.
            if (Social.localUser.authenticated == true) {
                
                string leaderboardID = Var.leaderboardIOS;
                
                leaderboardID = Var.leaderboardAndroid;
                Social.ReportScore (score, leaderboardID,
                (success) => {
                    
                    if (success == true) {
                        Debug.Log ("LEADERBOARD: successfully added score");
                    } else {
                        Debug.Log ("LEADERBOARD: couldnt add score");
                    }
                });
            }
            
            
        }
    }

    public static bool SocialLogIn (bool openLeaderBoard = false)
    {
        Debug.Log ("LEADERBOARD: starting to log in");

        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate ();
        Social.localUser.Authenticate((success) => {
            if (success == true) {
                // Var.loggedIn is set before ShowLeaderboard runs, so the second call takes its
                // signed-in branch instead of starting another sign-in.
                if(openLeaderBoard && !Var.loggedIn){
                    Var.loggedIn = true;
                    ShowLeaderboard ();
                }
            Var.loggedIn = true;
            Var.hadSuccessfulLogin = true;
            Var.Save();
            Debug.Log ("LEADERBOARD: user logged in");
            } else {
                Var.loggedIn = false;
                Debug.Log ("LEADERBOARD: login failed");
            }


        
        });
        // Authenticate reports through its callback, so this returns Var.loggedIn as it stands
        // when the method returns, which may be before the result arrives.
        return Var.loggedIn;
    }




    public void OnLogOut ()
    {
        ((PlayGamesPlatform)Social.Active).SignOut ();
        Var.loggedIn = false;
    }






}
