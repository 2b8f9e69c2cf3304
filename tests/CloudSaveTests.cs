/*
 * Drives the CloudSave scene and the GameSave component through the test player. Values typed into
 * input fields are saved and then overwritten, and the saved values come back only after the
 * cloud-load warning is confirmed. GetValue falls back to PlayerPrefs by type, SaveAll picks up
 * keys registered by an earlier instance, and each failing cloud outcome still allows continuing.
 */
using System;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CloudSaveTests : GameTest
{
    static string Text(string field) => GameObject.Find(field).GetComponent<InputField>().text;

    [Fact]
    public void SavedValuesComeBackFromTheCloudAfterConfirmAndLoad()
    {
        Player.Load("CloudSave");
        Player.Frame("input_Int01 42");
        Player.Frame("input_String02 red dress");
        Player.Frame("Save");
        Player.Settle();

        // The fields are changed after saving so that the later check shows saved values, not the
        // ones still on screen.
        Player.Frame("input_Int01 7");
        Player.Frame("input_String02 blue");
        GameSave.instance.LoadAll();
        Player.Settle();
        // LoadAll is expected to raise the loadWarning panel and hold the data until
        // ConfirmCloudLoad is pressed.
        Assert.True(GameObject.Find("loadWarning").activeSelf);
        Player.Frame("ConfirmCloudLoad");
        Player.Settle();
        Player.Frame("Load");

        Assert.Equal("42", Text("input_Int01"));
        Assert.Equal("red dress", Text("input_String02"));
        Assert.True(GameObject.Find("loadAcknowledgementPopup").activeSelf);
    }

    [Fact]
    public void GetValueFallsBackToPlayerPrefsByTheValuesType()
    {
        GameSave gameSave = new GameObject().AddComponent<GameSave>();
        PlayerPrefs.SetFloat("speed", 2.5f);
        PlayerPrefs.SetString("outfit", "gown");
        Assert.Equal(2.5f, gameSave.GetValue<float>("speed"));
        Assert.Equal("gown", gameSave.GetValue<string>("outfit"));
        // A key absent from PlayerPrefs yields default(int), which is 0.
        Assert.Equal(0, gameSave.GetValue<int>("missing"));
    }

    [Fact]
    public void SaveAllPicksUpRegisteredKeysFromPlayerPrefs()
    {
        new GameObject().AddComponent<GameSave>().SetValue("coins", 5);
        PlayerPrefs.SetString("coins", "many");
        // The second instance stands for a restart. It is expected to take the current PlayerPrefs
        // string "many" for the registered key coins, not the 5 set before.
        GameSave restarted = new GameObject().AddComponent<GameSave>();

        restarted.SaveAll();

        Assert.Equal("many", restarted.GetGameValueTable()["coins"]);
        Assert.Contains("Saved Key: coins", log.ToString());
    }

    [Theory]
    [InlineData("failed sign-in")]
    [InlineData("failed load")]
    [InlineData("no data")]
    public void EachUnsuccessfulOutcomeAllowsContinuing(string outcome)
    {
        // OFFLINE=1 is set only for the sign-in case so that sign-in fails; null clears it for the
        // other cases.
        Environment.SetEnvironmentVariable("OFFLINE", outcome == "failed sign-in" ? "1" : null);
        Player.Load("CloudSave");
        if (outcome == "failed load")
        {
            Player.Settle();
            // Signing out after the scene settles and clearing allowContinue makes the next
            // LoadAll fail, so only that failure can set the flag back.
            PlayGameServices.signOut();
            RALVENIXGameConstants.allowContinue = false;
            GameSave.instance.LoadAll();
        }
        Player.Settle();
        Assert.True(RALVENIXGameConstants.allowContinue);
        Assert.Contains(outcome == "no data" ? "No cloud data found" : "Failed", log.ToString());
    }
}
