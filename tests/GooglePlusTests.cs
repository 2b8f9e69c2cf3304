/*
 * Checks the GooglePlus wrapper around Play Games sign-in, achievements and the dashboard, using
 * OFFLINE to simulate a lost connection. One test starts a local OnlineApiServer and points
 * OnlineAPIHelper's register URL at it, to confirm the signed-in player gets registered.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Prime31;
using UnityEngine;
using Xunit;

public class GooglePlusTests : GameTest
{
    [Fact]
    public void OfflineTheDashboardShowsTheToast()
    {
        Environment.SetEnvironmentVariable("OFFLINE", "1");
        // Offline, opening the dashboard only shows a toast and leaves the player signed out.
        GooglePlus.AchievementDashboard();
        Player.Settle();
        Assert.Contains("Toast: No Internet Connection", log.ToString());
        Assert.False(GooglePlus.IsSignedIn());
    }

    [Fact]
    public void SignedOutTheDashboardSignsIn()
    {
        // Signed out, the dashboard call signs in instead of showing achievements.
        GooglePlus.AchievementDashboard();
        Player.Settle();
        Assert.True(GooglePlus.IsSignedIn());
        Assert.DoesNotContain("Show Achievements", log.ToString());
    }

    [Fact]
    public void SignInStoresThePlayerAndRegistersThem()
    {
        // Binding port 0 lets the system pick a free port. The listener is stopped right away so
        // that the HTTP server can take that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string prefix = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        HttpListener server = OnlineApiServer.Start(prefix);
        try
        {
            GameObject helper = new GameObject("OnlineAPIHelper");
            helper.AddComponent<OnlineAPIHelper>().registerUrl = prefix + "register";
            // Awake is sent after registerUrl is assigned, so its setup sees the local URL.
            helper.SendMessage("Awake");

            GooglePlus.SignIn();
            Player.Settle();

            string id = PlayGameServices.getLocalPlayerInfo().playerId;
            Assert.Equal(id, RALVENIXGameConstants.googlePlayerId);
            Assert.Equal("Test Player", RALVENIXGameConstants.googlePlayerName);
            Assert.Equal("Test Player", OnlineApiServer.players[id]);
            Assert.Contains("Register User: new", log.ToString());
        }
        finally
        {
            // Stopping in finally frees the port even when an assertion fails.
            server.Stop();
        }
    }

    [Fact]
    public void AchievementResultReachesItsHandler()
    {
        GooglePlus.Achievement("first_dress");
        Player.Settle();
        // Before sign-in, the achievement fails with the no-player message.
        Assert.Contains("Achievement Failed: first_dress, No player is signed in", log.ToString());

        GooglePlus.SignIn();
        Player.Settle();
        GooglePlus.Achievement("first_dress");
        Player.Settle();
        GooglePlus.AchievementDashboard();
        // After sign-in, the same achievement succeeds and the dashboard lists it as unlocked.
        Assert.Contains("Achievement Success: first_dress, True", log.ToString());
        Assert.Contains("Achievements unlocked: first_dress", log.ToString());
    }
}
