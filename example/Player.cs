// The start: plays the Unity player's part for the game's scenes, and no more. It builds a scene's
// GameObjects as the scene's inspector would, sends Awake, OnEnable and Start, then runs one frame
// for each line of standard input (one user action) and prints what the screen shows.
//   dotnet run --project example -- SCENE [WIDTH HEIGHT DPI]      SCENE: ByteBuffer, Intro, CloudSave
using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Player
{
    /// <summary>
    /// Maps whole input lines, e.g. Save, to their action; the scene builders fill it and Load
    /// empties it.
    /// </summary>
    static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>();
    /// <summary>
    /// Maps field names to a setter that is given the rest of the line; it is matched on the first
    /// word only.
    /// </summary>
    static readonly Dictionary<string, Action<string>> fields = new Dictionary<string, Action<string>>();
    static Func<string> show = () => SceneManager.GetActiveScene().name;

    public static void Main(string[] args)
    {
        // One argument names the scene; four add the screen, e.g. 'Intro 1536 2048 264'.
        if (args.Length != 1 && args.Length != 4)
        {
            Console.WriteLine("usage: SCENE [WIDTH HEIGHT DPI]   (SCENE: ByteBuffer, Intro, CloudSave)");
            return;
        }
        if (args.Length == 4)
            Load(args[0], int.Parse(args[1]), int.Parse(args[2]), float.Parse(args[3]));
        else
            Load(args[0]);
        for (string line; (line = Console.ReadLine()) != null;)
            Frame(line);
        // Lets answers queued by the last actions reach the game, printing a screen line for each
        // round.
        Settle();
    }

    /// <summary>Makes the scene active, builds its objects and sends Awake, OnEnable and Start.</summary>
    public static void Load(string scene, int width = 1080, int height = 1920, float dpi = 420f)
    {
        // These are set before the scene is built, so whatever reads Screen from Awake or Start,
        // such as DeviceSize.isPhone, sees them. The defaults give sqrt(1080² + 1920²) / 420 ≈ 5.2
        // inches, a phone, while 1536 2048 264 give 2560 / 264 ≈ 9.7, not a phone.
        Screen.width = width;
        Screen.height = height;
        Screen.dpi = dpi;
        buttons.Clear();
        fields.Clear();
        SceneManager.LoadScene(scene);
        if (scene == "ByteBuffer")
            ByteBufferScene();
        else if (scene == "Intro")
            IntroScene();
        else if (scene == "CloudSave")
            CloudSaveScene();
        else
            throw new ArgumentException("No scene " + scene);
        // Runs after the builder has set every inspector field; each message reaches all objects
        // before the next is sent, so every Awake ends before any OnEnable.
        Send("Awake", "OnEnable", "Start");
    }

    /// <summary>Does one user action (a button's method or label, or a field's name and text), then runs a frame.</summary>
    public static void Frame(string line)
    {
        // Splits at the first space only: 'input_String01 hello world' gives the field name and
        // 'hello world'.
        string[] words = line.Split(' ', 2);
        // A whole-line button match wins over a field. Any other line, including the empty one
        // from Settle, becomes this frame's click, so during OnGUI a GUI.Button labelled with that
        // line returns true.
        if (buttons.TryGetValue(line, out Action press))
            press();
        else if (fields.TryGetValue(words[0], out Action<string> type))
            type(words.Length > 1 ? words[1] : string.Empty);
        else
            GUI.clicked = line;
        // GPGManager's Update raises its queued plugin answers here, before OnGUI.
        Send("Update", "OnGUI");
        GUI.clicked = null;
    }

    /// <summary>Sends each message to every live object in turn, then prints what the screen shows.</summary>
    static void Send(params string[] messages)
    {
        // The object list is read again for each message, so a GameObject made while one message
        // runs, such as GPGManager on its first queued answer, gets the later messages; inactive
        // objects get them too.
        foreach (string message in messages)
            foreach (GameObject gameObject in Object.FindObjectsOfType<GameObject>())
                gameObject.SendMessage(message);
        Console.WriteLine("screen: " + show());
    }

    /// <summary>Runs frames until no plugin answer waits.</summary>
    public static void Settle()
    {
        // Each empty frame raises the answers queued before it; answers that their handlers queue
        // keep the loop going for another frame.
        while (GPGManager.pending)
            Frame(string.Empty);
    }

    static void ByteBufferScene()
    {
        new GameObject("ByteBufferTest").AddComponent<ByteBufferTest>();
        // Looks up Sprites at each print, so the text reads 'no sprites' until such an object
        // exists; each child shows as its name and sprite size, e.g. 'icon 64x64'.
        show = () =>
        {
            GameObject sprites = GameObject.Find("Sprites");
            if (sprites == null)
                return "no sprites";
            return string.Join(", ", sprites.transform.Cast<Transform>().Select(child =>
            {
                Sprite sprite = child.gameObject.GetComponent<SpriteRenderer>().sprite;
                return child.gameObject.name + " " + (sprite == null ? "no sprite" : sprite.rect.width + "x" + sprite.rect.height);
            }));
        };
    }

    static void IntroScene()
    {
        // The manager's fields are set here, before Awake, as the inspector would have them.
        iOSIntroScreenManager manager = new GameObject("IntroScreenManager").AddComponent<iOSIntroScreenManager>();
        Image image = manager.introImage = new GameObject("IntroImage").AddComponent<Image>();
        // The three sets have height-to-width ratios of 1.78, 2.17 and 1.33; the printed sprite
        // name and size show which set the manager picked.
        manager.introSprites = new[] { Placeholder("intro", 1080, 1920) };
        manager.ratio2IntroSprites = new[] { Placeholder("intro_ratio2", 1125, 2436) };
        manager.tabletSprite = new[] { Placeholder("intro_tablet", 1536, 2048) };
        RectTransform tapToContinue = UIObject("TapToContinue", new Vector2(0f, -420f));
        RectTransform progressBar = UIObject("ProgressBar", new Vector2(2f, -400f));
        manager.tapToContinue = tapToContinue.gameObject;
        manager.progressBar = progressBar.gameObject;
        Func<string> popups = GameSaveObject();
        OnlineAPIHelper onlineAPI = new GameObject("OnlineAPIHelper").AddComponent<OnlineAPIHelper>();
        onlineAPI.registerUrl = Environment.GetEnvironmentVariable("ONLINE_API_URL") ?? onlineAPI.registerUrl;
        // Reads image.sprite at each print, so the manager must have set a sprite by the first
        // print after Start.
        show = () => image.sprite.name + " " + image.size + " scale " + image.transform.localScale + ", tapToContinue " + tapToContinue.anchoredPosition
            + ", progressBar " + progressBar.anchoredPosition + ", isPhoneX " + RALVENIXGameConstants.isPhoneX + popups();
    }

    static void CloudSaveScene()
    {
        Func<string> popups = GameSaveObject();
        AndroidCloudSaveDemoScript demo = new GameObject("CloudSaveDemo").AddComponent<AndroidCloudSaveDemoScript>();
        demo.input_Int01 = InputField(demo, "input_Int01", "SetInt01");
        demo.input_Int02 = InputField(demo, "input_Int02", "SetInt02");
        demo.input_String01 = InputField(demo, "input_String01", "SetString01");
        demo.input_String02 = InputField(demo, "input_String02", "SetString02");
        buttons["Save"] = () => demo.gameObject.SendMessage("Save");
        buttons["Load"] = () => demo.gameObject.SendMessage("Load");
        show = () => string.Join(", ", new[] { demo.input_Int01, demo.input_Int02, demo.input_String01, demo.input_String02 }.Select(f => f.gameObject.name + " '" + f.text + "'")) + popups();
    }

    /// <summary>GameSave with its two popups inactive; the warning's confirm button closes it and confirms.</summary>
    static Func<string> GameSaveObject()
    {
        GameSave gameSave = new GameObject("GameSave").AddComponent<GameSave>();
        GameObject[] popups = { gameSave.loadAcknowledgementPopup = new GameObject("loadAcknowledgementPopup"), gameSave.loadWarning = new GameObject("loadWarning") };
        foreach (GameObject popup in popups)
            popup.SetActive(false);
        // Hides the warning first, as its confirm button would, then runs GameSave's
        // ConfirmCloudLoad.
        buttons["ConfirmCloudLoad"] = () =>
        {
            gameSave.loadWarning.SetActive(false);
            gameSave.gameObject.SendMessage("ConfirmCloudLoad");
        };
        // Gives e.g. ', popups: loadWarning' while the warning shows, and ', popups: none' when
        // neither popup does.
        return () => ", popups: " + string.Join(" ", popups.Where(p => p.activeSelf).Select(p => p.name).DefaultIfEmpty("none"));
    }

    static InputField InputField(AndroidCloudSaveDemoScript demo, string name, string handler)
    {
        InputField field = new GameObject(name).AddComponent<InputField>();
        // Typing 'input_Int01 42' sets the text to '42' before sending the handler, so the handler
        // reads the new text; the bare name sets empty text.
        fields[name] = text =>
        {
            field.text = text;
            demo.gameObject.SendMessage(handler);
        };
        return field;
    }

    static Sprite Placeholder(string name, int width, int height)
    {
        Sprite sprite = Sprite.Create(new Texture2D(width, height), new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static RectTransform UIObject(string name, Vector2 anchoredPosition)
    {
        RectTransform rectTransform = new GameObject(name).AddComponent<RectTransform>();
        rectTransform.anchoredPosition = anchoredPosition;
        return rectTransform;
    }
}
