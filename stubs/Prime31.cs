// Stand-in for Prime31's Play Game Services and Etcetera plugins for Android: a plain local Google
// Play Games. authenticate signs in the local player (PLAYER_NAME, else the user's login name) or
// fails when OFFLINE=1; snapshots and unlocked achievements are kept per player under PLAYER_DATA.
// Every result reaches the game through GPGManager's events on a later frame, as on a device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Prime31
{
    public enum GPGSnapshotConflictPolicy { MostRecentlyModified }

    public class GPGPlayerInfo
    {
        public string playerId;
        public string name;
        public string avatarUri;
        public string avatarUrl;
        public string avatarUriHiRes;
        public string avatarUrlHiRes;
        public string title;
    }

    public class GPGSnapshot
    {
        public bool hasDataAvailable;
        public byte[] snapshotData;
    }

    /// <summary>Raises the plugin's answers, queued by PlayGameServices, in its Update.</summary>
    public class GPGManager : MonoBehaviour
    {
        public static Action<string> authenticationSucceededEvent;
        public static Action<string> authenticationFailedEvent;
        public static Action saveSnapshotSucceededEvent;
        public static Action<string> saveSnapshotFailedEvent;
        public static Action<GPGSnapshot> loadSnapshotSucceededEvent;
        public static Action<string> loadSnapshotFailedEvent;
        public static Action<string, bool> unlockAchievementSucceededEvent;
        public static Action<string, string> unlockAchievementFailedEvent;

        static GPGManager instance;
        readonly Queue<Action> answers = new Queue<Action>();

        /// <summary>True while an answer waits for a frame.</summary>
        public static bool pending => instance != null && instance.answers.Count > 0;

        internal static void Answer(Action raise)
        {
            if (instance == null)
                instance = new GameObject("GPGManager").AddComponent<GPGManager>();
            instance.answers.Enqueue(raise);
        }

        void Update()
        {
            // Answers that a handler queues wait for the next frame.
            for (int count = answers.Count; count > 0; count--)
                answers.Dequeue()();
        }

        void OnDestroy()
        {
            instance = null;
        }
    }

    public static class PlayGameServices
    {
        const string NotSignedIn = "No player is signed in";
        static GPGPlayerInfo player;
        static bool signingIn;

        static string PlayerFolder => Path.Combine(StandInSettings.DataDir, "play-games", player.playerId);
        static string AchievementsFile => Path.Combine(PlayerFolder, "achievements.txt");

        public static void authenticate()
        {
            // A sign-in already under way answers once.
            if (signingIn)
                return;
            signingIn = true;
            GPGManager.Answer(() =>
            {
                signingIn = false;
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    GPGManager.authenticationFailedEvent?.Invoke("No internet connection");
                    return;
                }
                string name = Environment.GetEnvironmentVariable("PLAYER_NAME") ?? Environment.UserName;
                string id = "g" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(name)))[..16];
                string avatar = "content://play-games/avatars/" + id;
                player = new GPGPlayerInfo { playerId = id, name = name, avatarUri = avatar, avatarUrl = avatar + ".png", avatarUriHiRes = avatar + "/hires", avatarUrlHiRes = avatar + "/hires.png", title = "Player" };
                GPGManager.authenticationSucceededEvent?.Invoke(id);
            });
        }

        public static bool isSignedIn() => player != null;

        public static GPGPlayerInfo getLocalPlayerInfo() => player;

        public static void signOut()
        {
            player = null;
            signingIn = false;
        }

        public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
        {
            if (player == null)
            {
                GPGManager.Answer(() => GPGManager.unlockAchievementFailedEvent?.Invoke(achievementId, NotSignedIn));
                return;
            }
            bool newlyUnlocked = !Unlocked().Contains(achievementId);
            if (newlyUnlocked)
            {
                Directory.CreateDirectory(PlayerFolder);
                File.AppendAllLines(AchievementsFile, new[] { achievementId });
            }
            GPGManager.Answer(() => GPGManager.unlockAchievementSucceededEvent?.Invoke(achievementId, newlyUnlocked));
        }

        static string[] Unlocked() => File.Exists(AchievementsFile) ? File.ReadAllLines(AchievementsFile) : new string[0];

        public static void showAchievements()
        {
            Debug.Log("Achievements unlocked: " + (player == null ? "none" : string.Join(", ", Unlocked())));
        }

        public static void saveSnapshot(string snapshotName, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy conflictPolicy)
        {
            if (player == null)
            {
                GPGManager.Answer(() => GPGManager.saveSnapshotFailedEvent?.Invoke(NotSignedIn));
                return;
            }
            Directory.CreateDirectory(PlayerFolder);
            File.WriteAllBytes(Path.Combine(PlayerFolder, snapshotName + ".snapshot"), data);
            GPGManager.Answer(() => GPGManager.saveSnapshotSucceededEvent?.Invoke());
        }

        public static void loadSnapshot(string snapshotName)
        {
            if (player == null)
            {
                GPGManager.Answer(() => GPGManager.loadSnapshotFailedEvent?.Invoke(NotSignedIn));
                return;
            }
            string path = Path.Combine(PlayerFolder, snapshotName + ".snapshot");
            GPGSnapshot snapshot = File.Exists(path) ? new GPGSnapshot { hasDataAvailable = true, snapshotData = File.ReadAllBytes(path) } : new GPGSnapshot();
            GPGManager.Answer(() => GPGManager.loadSnapshotSucceededEvent?.Invoke(snapshot));
        }
    }

    public static class EtceteraAndroid
    {
        /// <summary>
        /// This only logs the text and ignores useShortDuration; the Etcetera plugin shows an
        /// Android toast, short or long by that flag.
        /// </summary>
        public static void showToast(string text, bool useShortDuration) => Debug.Log("Toast: " + text);

        /// <summary>
        /// This only logs; the plugin shows a native Android alert dialog with the given button.
        /// </summary>
        public static void showAlert(string title, string message, string positiveButton) => Debug.Log("Alert: " + title + " " + message + " [" + positiveButton + "]");
    }

    public static class P31Prefs
    {
        public static int getInt(string key, int defaultValue) => PlayerPrefs.GetInt(key, defaultValue);
        public static void setInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static string getString(string key) => PlayerPrefs.GetString(key);
        public static void setString(string key, string value) => PlayerPrefs.SetString(key, value);
    }
}
