using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMethods
{
    /// <summary>
    /// Leaves currentScene for nextScene; the kind names what is being changed, e.g. "Scene".
    /// </summary>
    public static void changeScene(string currentScene, string nextScene, string kind)
    {
        Debug.Log("Change " + kind + ": " + currentScene + " -> " + nextScene);
        SceneManager.LoadScene(nextScene);
    }
}
