/*
 * Test harness whose immediate-mode buttons set the byte buffer's size, allocate it, and build
 * sprites from the sample PNG files. Set Buffer size must be pressed before Init Buffer, since
 * SetSize is ignored once the buffer exists. After each sprite, the current buffer usage is
 * logged.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;

public class ByteBufferTest:MonoBehaviour
{
    

    /// <summary>
    /// Buffer size in megabytes, passed to ByteBuffer.SetSize.
    /// </summary>
    public int bufferSize=100;

    void OnGUI()
    {
        if (GUI.Button(GUIControls.GetButtonRect(1), "Set Buffer size"))
        {
            ByteBuffer.SetSize(bufferSize);
        }

        if (GUI.Button(GUIControls.GetButtonRect(2), "Init Buffer"))
        {
            ByteBuffer.Initialize();
        }

        if (GUI.Button(GUIControls.GetButtonRect(3), "Create Sprites"))
        {
            CreateSprites();
        }
    }

    void CreateSprites()
    {
        GameObject sprites = GameObject.Find("Sprites");
        if (sprites == null)
        {
            sprites = new GameObject() { name = "Sprites" };
        }

        List<string> fileNames = Directory.GetFiles(Application.dataPath + "/AssetPacks/ByteBuffer/Samples").ToList();

        fileNames.RemoveAll(x => x.EndsWith(".meta"));
        fileNames.RemoveAll(x => !x.Contains(".png"));

        foreach (string fileName in fileNames)
        {
            // The object name is the file name after the last slash with .png removed, so
            // .../Samples/hero.png becomes hero. An existing object or SpriteRenderer with that
            // name is reused rather than duplicated.
            string objName = fileName.Substring(fileName.LastIndexOf("/") + 1).Replace(".png", string.Empty);
            Debug.Log(objName);

            GameObject instance = GameObject.Find(objName);
            if (instance == null)
            {
                instance = new GameObject() { name = objName };
                instance.transform.parent = sprites.transform;
            }

            SpriteRenderer sprite = instance.GetComponent<SpriteRenderer>();
            if (sprite == null)
            {
                sprite = instance.AddComponent<SpriteRenderer>();
            }

            sprite.sprite = SpriteXT.CreateSprite(fileName, TextureFormat.ARGB32, false, TextureWrapMode.Clamp);
            Debug.Log("Buffer usage is now " + ByteBuffer.UsedPercent.ToString("G4") + "%");
            }
        }
}
