/*
 * Registers the signed-in Google player with the online API. registerUser posts the player's id,
 * name and avatar URL from RALVENIXGameConstants as a form to registerUrl, and blocks until the
 * answer comes. It then logs the answer, or the message of any failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;

/// <summary>
/// Talks to the game's online API.
/// </summary>
public class OnlineAPIHelper : MonoBehaviour
{
    public static OnlineAPIHelper instance;

    public string registerUrl = "http://127.0.0.1:8087/register";

    static readonly HttpClient client = new HttpClient();

    void Awake()
    {
        instance = this;
    }

    public void registerUser()
    {
        try
        {
            FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "playerId", RALVENIXGameConstants.googlePlayerId },
                { "name", RALVENIXGameConstants.googlePlayerName },
                { "avatarUrl", RALVENIXGameConstants.googlePlayerAvatarUrl },
            });
            HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Post, registerUrl) { Content = form });
            string answer = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
            // The body is read before this status check, so for a failing status only the
            // exception's message is logged and the body is lost.
            response.EnsureSuccessStatusCode();
            Debug.Log("Register User: " + answer);
        }
        catch (Exception e)
        {
            Debug.LogError("Register User Failed: " + e.Message);
        }
    }
}
