/*
 * Demo screen that edits two ints and two strings through input fields and syncs them with the
 * cloud save. Each private property reads from P31Prefs, and its setter writes to P31Prefs and
 * into the GameSave.instance table, so the Set* input handlers feed the next Save, which uploads
 * the whole table. Authentication starts in Awake, and on success the snapshot load is requested.
 * Load only redraws the fields from P31Prefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31;

public class AndroidCloudSaveDemoScript : MonoBehaviour
{
    public InputField input_Int01;
    public InputField input_Int02;
    public InputField input_String01;
    public InputField input_String02;

	public static string SaveGameSnapShotName="GameSave";

    void OnEnable()
    {
        GPGManager.authenticationSucceededEvent += GPGManager_authenticationSucceededEvent;
        GPGManager.authenticationFailedEvent += GPGManager_authenticationFailedEvent;
    }

    void OnDisable()
    {
        GPGManager.authenticationSucceededEvent -= GPGManager_authenticationSucceededEvent;
        GPGManager.authenticationFailedEvent -= GPGManager_authenticationFailedEvent;

    }

    void GPGManager_authenticationFailedEvent(string obj)
    {
        Debug.Log("Auth Failed.: " + obj);
    }

    void GPGManager_authenticationSucceededEvent(string obj)
    {
        Debug.Log("Auth Succeeded.: " + obj);
        GameSave.instance.LoadAll();
    }

    void Awake()
    {

        PlayGameServices.authenticate();
    }

	// Use this for initialization
	void Start () {

        DisplayUI();

	}

    public void SetInt01()
    {
        // int.Parse throws FormatException on empty or non-numeric text, so in that case neither
        // the prefs nor the cloud table change.
        int01 = int.Parse(input_Int01.text);

    }

    public void SetInt02()
    {
        int02 = int.Parse(input_Int02.text);

    }

    public void SetString01()
    {
        string01 = input_String01.text;

    }

    public void SetString02()
    {
        string02 = input_String02.text;

    }

    void DisplayUI()
    {
        input_String01.text = string01;
        input_String02.text = string02;
        input_Int01.text = int01.ToString();
        input_Int02.text = int02.ToString();
    }

    /// <summary>
    /// GameSave.instance must exist before any of these setters runs, because each write also goes
    /// into its table; the auth success handler above depends on it in the same way.
    /// </summary>
    private  int int01 { get { return P31Prefs.getInt("int01",0); } set { P31Prefs.setInt("int01", value); GameSave.instance.SetValue("int01", value); } }
    private  int int02 { get { return P31Prefs.getInt("int02", 0); } set { P31Prefs.setInt("int02", value); GameSave.instance.SetValue("int02", value); } }
    private  string string01 { get { return P31Prefs.getString("string01"); } set { P31Prefs.setString("string01", value); GameSave.instance.SetValue("string01", value); } }
    private  string string02 { get { return P31Prefs.getString("string02"); } set { P31Prefs.setString("string02", value); GameSave.instance.SetValue("string02", value); } }

    public void Load()
    {
        DisplayUI();

    }

    public void Save()
    {
        GameSave.instance.SaveAll();

    }
}
