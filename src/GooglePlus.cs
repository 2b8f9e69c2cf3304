/*
 * Keeps one instance across scene loads and offers static helpers for Google Play Games sign-in
 * and achievements through the Prime31 plugin. Each request starts the plugin call and then
 * subscribes handlers to its success and failure events. Whichever handler runs removes both, so
 * the pair stays attached only while a result is awaited. A successful sign-in stores the player's
 * id, name and avatar URL in RALVENIXGameConstants and asks OnlineAPIHelper to register the user.
 */
using System;
using Prime31;
using UnityEngine;

public class GooglePlus : MonoBehaviour
{
    public static GooglePlus insScript = null;

    private void Awake()
    {
        // The first instance survives scene changes and becomes insScript. Any later copy destroys
        // its own GameObject, so only one remains.
        if (insScript == null)
        {
            DontDestroyOnLoad(gameObject);
            insScript = this;
        }
        else if (insScript != this)
        {
            Destroy(gameObject);
        }
    }

    public static bool IsSignedIn()
    {
        return PlayGameServices.isSignedIn();
    }

    public static void AchievementDashboard()
    {
        // With no network a toast is shown. When the user is signed out, this starts sign-in
        // instead of opening the dashboard, so the dashboard needs another call after sign-in.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            EtceteraAndroid.showToast("No Internet Connection", false);
        }
        else if (IsSignedIn())
        {
            Debug.Log("Show Achievements");
            PlayGameServices.showAchievements();
        }
        else
        {
            SignIn();
        }
    }

    public static void Achievement(string id)
    {
        PlayGameServices.unlockAchievement(id, true);
        // Handlers are added after the unlock request. Each call adds another pair, and each
        // result handler removes one pair.
        GPGManager.unlockAchievementFailedEvent += handleUnlockAchievementFailed;
        GPGManager.unlockAchievementSucceededEvent += handleUnlockAchievementSucceed;
    }

    public static void SignIn()
    {
        PlayGameServices.authenticate();
        GPGManager.authenticationSucceededEvent += authenticationSuccess;
        GPGManager.authenticationFailedEvent += authenticationFail;
    }

    private static void authenticationSuccess(string obj)
    {
        Debug.Log("Sign In Success PlayGameServices.getLocalPlayerInfo().avatarUri:" + PlayGameServices.getLocalPlayerInfo().avatarUri);
        Debug.Log("Sign In Success PlayGameServices.getLocalPlayerInfo().avatarUrl:" + PlayGameServices.getLocalPlayerInfo().avatarUrl);
        Debug.Log("Sign In SuccessPlayGameServices.getLocalPlayerInfo().avatarUriHires:" + PlayGameServices.getLocalPlayerInfo().avatarUriHiRes);
        Debug.Log("Sign In Success PlayGameServices.getLocalPlayerInfo().avatarUrlHires:" + PlayGameServices.getLocalPlayerInfo().avatarUrlHiRes);
        Debug.Log("Sign In Success PlayGameServices.getLocalPlayerInfo().title:" + PlayGameServices.getLocalPlayerInfo().title);
        // The id, name and avatar URL are stored before registerUser runs. That call is skipped
        // when no OnlineAPIHelper instance exists.
        RALVENIXGameConstants.googlePlayerId = PlayGameServices.getLocalPlayerInfo().playerId;
        RALVENIXGameConstants.googlePlayerName = PlayGameServices.getLocalPlayerInfo().name;
        RALVENIXGameConstants.googlePlayerAvatarUrl = PlayGameServices.getLocalPlayerInfo().avatarUrl;
        if (OnlineAPIHelper.instance != null)
        {
            OnlineAPIHelper.instance.registerUser();
        }
        GPGManager.authenticationSucceededEvent -= authenticationSuccess;
        GPGManager.authenticationFailedEvent -= authenticationFail;
    }

    private static void authenticationFail(string obj)
    {
        Debug.Log("Sign In Failed: " + obj);
        GPGManager.authenticationSucceededEvent -= authenticationSuccess;
        GPGManager.authenticationFailedEvent -= authenticationFail;
    }

    private static void handleUnlockAchievementFailed(string achievementId, string error)
    {
        Debug.Log("Achievement Failed: " + achievementId + ", " + error);
        GPGManager.unlockAchievementFailedEvent -= handleUnlockAchievementFailed;
        GPGManager.unlockAchievementSucceededEvent -= handleUnlockAchievementSucceed;
    }

    private static void handleUnlockAchievementSucceed(string achievementId, bool newlyUnlocked)
    {
        Debug.Log("Achievement Success: " + achievementId + ", " + newlyUnlocked);
        GPGManager.unlockAchievementFailedEvent -= handleUnlockAchievementFailed;
        GPGManager.unlockAchievementSucceededEvent -= handleUnlockAchievementSucceed;
    }
}
