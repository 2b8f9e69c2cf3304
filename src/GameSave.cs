/*
 * Keeps a key/value table of game data mirrored in PlayerPrefs and moves it to and from a Play
 * Games saved-game snapshot named GameSave. The first instance becomes the static instance,
 * persists across scenes and listens to GPGManager sign-in and snapshot events. SetValue fills the
 * table and records keys. SaveAll refills recorded keys missing from the table from PlayerPrefs,
 * then serializes and uploads it. Unless directCloudLoad is already set, loading takes two round
 * trips: the first result only shows a warning, and ConfirmCloudLoad reloads so the second result
 * goes through LoadValues.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using System.Collections.Generic;
using System;

using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Prime31;

public class GameSave : MonoBehaviour
{

    public const string SaveGameSnapShotName = "GameSave";
    public GameObject loadAcknowledgementPopup;
    public GameObject loadWarning;

    /// <summary>
    /// Set by the first Awake; other scripts reach the table and the cloud calls through it.
    /// </summary>
    public static GameSave instance;
    GameSaveData gameSaveData = new GameSaveData();
    // Use this for initialization
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this);
        

        GPGManager.authenticationSucceededEvent += GPGManager_authenticationSucceededEvent;
        GPGManager.authenticationFailedEvent += GPGManager_authenticationFailedEvent;
        GPGManager.saveSnapshotSucceededEvent += GPGManager_saveSnapshotSucceededEvent;
        GPGManager.saveSnapshotFailedEvent += GPGManager_saveSnapshotFailedEvent;
        GPGManager.loadSnapshotSucceededEvent += GPGManager_loadSnapshotSucceededEvent;
        GPGManager.loadSnapshotFailedEvent += GPGManager_loadSnapshotFailedEvent;
        
        // The authentication result arrives later through the subscribed events, not as a return
        // value.
        if (!PlayGameServices.isSignedIn())
        {
            PlayGameServices.authenticate();
        }
        Debug.Log("Authenticating...");

    }
    
    void OnDestroy()
    {
        GPGManager.authenticationSucceededEvent -= GPGManager_authenticationSucceededEvent;
        GPGManager.authenticationFailedEvent -= GPGManager_authenticationFailedEvent;
        GPGManager.saveSnapshotSucceededEvent -= GPGManager_saveSnapshotSucceededEvent;
        GPGManager.saveSnapshotFailedEvent -= GPGManager_saveSnapshotFailedEvent;
        GPGManager.loadSnapshotSucceededEvent -= GPGManager_loadSnapshotSucceededEvent;
        GPGManager.loadSnapshotFailedEvent -= GPGManager_loadSnapshotFailedEvent;

    }

    void GPGManager_authenticationFailedEvent(string obj)
    {
        Debug.Log("Auth Failed: " + obj);
        // Lets the flow continue without sign-in. Load failure and load success set the same flag.
        RALVENIXGameConstants.allowContinue = true;
    }

    void GPGManager_loadSnapshotFailedEvent(string obj)
    {
        Debug.Log("Loading Snapshot Failed. " + obj);
        RALVENIXGameConstants.allowContinue = true;
    }

	void GPGManager_authenticationSucceededEvent (string obj)
	{
		Debug.Log ("Auth Succeed: " + obj);
		PlayerPrefs.SetInt ("googlesingout", 1);
		Debug.Log ("Sign In Success PlayGameServices.getLocalPlayerInfo().avatarUri:" + PlayGameServices.getLocalPlayerInfo ().avatarUri);
		Debug.Log ("Sign In Success PlayGameServices.getLocalPlayerInfo().avatarUrl:" + PlayGameServices.getLocalPlayerInfo ().avatarUrl);
		Debug.Log ("Sign In SuccessPlayGameServices.getLocalPlayerInfo().avatarUriHires:" + PlayGameServices.getLocalPlayerInfo ().avatarUriHiRes);
		Debug.Log ("Sign In Success PlayGameServices.getLocalPlayerInfo().avatarUrlHires:" + PlayGameServices.getLocalPlayerInfo ().avatarUrlHiRes);
		Debug.Log ("Sign In Success PlayGameServices.getLocalPlayerInfo().title:" + PlayGameServices.getLocalPlayerInfo ().title);

        RALVENIXGameConstants.googlePlayerId = PlayGameServices.getLocalPlayerInfo().playerId;
        RALVENIXGameConstants.googlePlayerName = PlayGameServices.getLocalPlayerInfo().name;
        RALVENIXGameConstants.googlePlayerAvatarUrl= PlayGameServices.getLocalPlayerInfo().avatarUrl;
        
        // User registration runs only when sign-in completes in the Intro scene, but the snapshot
        // load is requested in every case.
        if (SceneManager.GetActiveScene().name.Equals("Intro"))
        {
            OnlineAPIHelper.instance.registerUser();
        }

		LoadAll ();
    }

    void GPGManager_loadSnapshotSucceededEvent(GPGSnapshot obj)
    {
        Debug.Log("Load Snapshot Succeed:"+obj.hasDataAvailable+":"+ RALVENIXGameConstants.directCloudLoad);
        // While directCloudLoad is unset, the warning is shown and nothing is applied. After
        // ConfirmCloudLoad sets the flag, the next arrival clears it and applies the data.
        if (obj.hasDataAvailable)
        {

            if (!RALVENIXGameConstants.directCloudLoad)
            {
                RALVENIXGameConstants.shouldLoadCloud = true;
                loadWarning.SetActive(true);
            }
            else
            {
                RALVENIXGameConstants.directCloudLoad = false;
                LoadValues(obj.snapshotData);
            }
        }
        else
        {
            EtceteraAndroid.showAlert("Oops!", "No cloud data found to be loaded.", "OK");
        }
        RALVENIXGameConstants.allowContinue = true;
       
    }

    void GPGManager_saveSnapshotFailedEvent(string obj)
    {
        Debug.Log("Save Snapshot Failed. " + obj);
    }

    void GPGManager_saveSnapshotSucceededEvent()
    {
        Debug.Log("Save Snapshot Succeeded");
    }

    /// <summary>
    /// Replaces or adds the value in memory and records the key in the persisted key list, so
    /// SaveAll can refill it from PlayerPrefs later. Nothing is uploaded until SaveAll runs.
    /// </summary>
    public void SetValue<T>(string key,T val)
    {
        if (gameSaveData.gameValues.Count > 0 && gameSaveData.gameValues.ContainsKey(key))
        {
            gameSaveData.gameValues[key] = val;
        }
        else
        {
            gameSaveData.gameValues.Add(key, val);
        }
        gameSaveData.SaveKey(key);
    }

    public Dictionary<string, object> GetGameValueTable()
    {
        return gameSaveData.gameValues;
    }

    /// <summary>
    /// Looks first in the in-memory table, then in PlayerPrefs, trying int, then float, then
    /// string. Any failed conversion returns default(T).
    /// </summary>
    public T GetValue<T>(string key) where T: IConvertible
    {
        try
        {
            if (gameSaveData.gameValues.ContainsKey(key))
            {
                return (T)System.Convert.ChangeType(gameSaveData.gameValues[key], typeof(T));
            }
            else if (PlayerPrefs.HasKey(key))
            {
                try
                {
                    // Example: a key holding 2.5f fails the int probe and is read by the float
                    // branch, while an int key holding 5 asked for as string gives "5" from the
                    // int branch.
                    return (T)System.Convert.ChangeType(PrefOfType(key, d => PlayerPrefs.GetInt(key, d), 1), typeof(T));
                }
                catch (Exception ee1)
                {
                    try
                    {
                        return (T)System.Convert.ChangeType(PrefOfType(key, d => PlayerPrefs.GetFloat(key, d), 1f), typeof(T));
                    }
                    catch (Exception ee2)
                    {
                        try
                        {
                            return (T)System.Convert.ChangeType(PlayerPrefs.GetString(key), typeof(T));
                        }
                        catch (Exception ee3)
                        {
                            return default(T);
                        }
                    }
                }


            }
            else
            {
                return default(T);
            }
        }
        catch (Exception e)
        {
            return default(T);
        }

    }

    // PlayerPrefs answers a key that holds another type with the default asked for, so such a key
    // gives back both of two defaults; then this throws, and the caller tries the next type.
    static T PrefOfType<T>(string key, Func<T, T> read, T otherDefault)
    {
        T value = read(default(T));
        if (PlayerPrefs.HasKey(key) && !value.Equals(read(otherDefault)))
            throw new InvalidCastException(key + " holds no " + typeof(T).Name);
        return value;
    }

    /// <summary>
    /// Only keys recorded by SaveKey are refilled from PlayerPrefs; values already in the table are
    /// kept as they are.
    /// </summary>
    public void SaveAll()
    {
        BinaryFormatter bf = new BinaryFormatter();
        for (int i = 0; i < gameSaveData.keys.Length; i++)
        {
            if (!gameSaveData.gameValues.ContainsKey(gameSaveData.keys[i]))
            {
                object value = null;
                string key = gameSaveData.keys[i];
                try
                {
                    value = PrefOfType(key, d => PlayerPrefs.GetInt(key, d), 1);
                }
                catch (Exception e1)
                {
                    try
                    {
                        value = PrefOfType(key, d => PlayerPrefs.GetFloat(key, d), 1f);
                    }
                    catch (Exception e2)
                    {

						try
						{
							// Reached only when the key exists but holds neither an int nor a
							// float. A key missing from PlayerPrefs has already stopped at the int
							// probe with 0.
							value = PlayerPrefs.GetString(key, string.Empty);
						}
						catch(Exception e3)
						{

						}
                    }
                }

                gameSaveData.gameValues.Add(key, value);

            }
        }
        for (int i = 0; i < gameSaveData.gameValues.Keys.Count; i++)
        {
            Debug.Log("Saved Key: " + gameSaveData.gameValues.Keys.ElementAt(i));
        }
        // BinaryFormatter writes fields only, so the uploaded blob holds the gameValues table. The
        // key list is a property backed by PlayerPrefsX and is not included.
        using (var memoryStream = new MemoryStream())
        {
            bf.Serialize(memoryStream, gameSaveData);
            var buffer = memoryStream.ToArray();
            // Conflicting cloud copies resolve to the most recently modified one.
            PlayGameServices.saveSnapshot(SaveGameSnapShotName, true, buffer, "Game Save Cloud Data", GPGSnapshotConflictPolicy.MostRecentlyModified);
        }
    }

    public void LoadAll()
    {
        // The result comes back through the load snapshot events. Auth success and
        // ConfirmCloudLoad both call this.
        PlayGameServices.loadSnapshot(SaveGameSnapShotName);
    }

    // The load warning's confirm button: loads the cloud values over the local ones.
    public void ConfirmCloudLoad()
    {
        RALVENIXGameConstants.directCloudLoad = true;
        LoadAll();
    }

    public void LoadValues(byte[] bytes)
    {
        using (var memoryStream = new MemoryStream(bytes))
        {
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                // On a blob that fails to deserialize, the error is logged and nothing changes: no
                // prefs are written, no popup is shown and the scene stays.
                GameSaveData loadedData = (GameSaveData)bf.Deserialize(memoryStream);
                // The loaded table replaces the in-memory one wholesale, dropping keys the cloud
                // copy lacks.
                gameSaveData.gameValues = loadedData.gameValues;

            }
            catch (Exception e)
            {
                Debug.LogError("Problem Reading Values: " + e);
                return;
            }
        }

        Debug.Log("LoadGameString::::::::::::::\n");
        for (int i = 0; i < gameSaveData.gameValues.Count; i++)
        {
            string key = gameSaveData.gameValues.Keys.ElementAt(i);
            Debug.Log("Key: " + key + ", Value: " + gameSaveData.gameValues[key]);
            // Only values that are exactly int, float or string go back into PlayerPrefs; values
            // of other types stay in memory only.
            if (gameSaveData.gameValues[key].GetType()==typeof(int))
            {
                PlayerPrefs.SetInt(key, (int)gameSaveData.gameValues[key]);
            }
            else if (gameSaveData.gameValues[key].GetType() == typeof(float))
            {
                PlayerPrefs.SetFloat(key, (float)gameSaveData.gameValues[key]);
            }
            else if (gameSaveData.gameValues[key].GetType() == typeof(string))
            {
                PlayerPrefs.SetString(key, (string)gameSaveData.gameValues[key]);
            }

        }
        loadAcknowledgementPopup.SetActive(true);

        RALVENIXGameConstants.shouldLoadCloud = false;
        // Applying cloud data ends by switching scenes through GameMethods.changeScene.
        LoadIntro();
    }

    public void LoadIntro()
    {
        GameMethods.changeScene("MainMenu", "Intro", "Scene");
    }
    public void SyncWithCloud()
    {
        try
        {
            // Catches errors such as serialization failures, so a failed sync only logs.
            instance.SaveAll();
            
        }
        catch(Exception e)
        {
            Debug.Log("Sync Failed! ERROR: " + e);
        }
    }
}

[System.Serializable]
public class GameSaveData
{
    public Dictionary<string, object> gameValues = new Dictionary<string, object>();

    public string[] keys
    {
        // Read from PlayerPrefsX on every access, so SaveKey reads the list twice and writes it
        // once when adding a key.
        get { return PlayerPrefsX.GetStringArray("gameValues_Keys", string.Empty, 1); }
        set { PlayerPrefsX.SetStringArray("gameValues_Keys", value); }
    }

    public void SaveKey(string key)
    {
        // Appends only keys not seen before, so the stored list holds no duplicates.
        if (!keys.Contains(key))
        {
            List<string> keysList = keys.ToList();
            keysList.Add(key);
            keys = keysList.ToArray();

        }

    }
}
