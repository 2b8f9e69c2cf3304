/// <summary>
/// Game-wide values shared between scenes.
/// </summary>
public static class RALVENIXGameConstants
{
    public static int BoughtCoin;

    public static int EarnedCoin;

    /// <summary>
    /// Sent with googlePlayerName and googlePlayerAvatarUrl as the playerId, name and avatarUrl
    /// fields of OnlineAPIHelper.registerUser.
    /// </summary>
    public static string googlePlayerId;

    public static string googlePlayerName;

    public static string googlePlayerAvatarUrl;

    public static bool allowContinue;

    public static bool shouldLoadCloud;

    public static bool directCloudLoad;

    /// <summary>
    /// The Intro screen line prints it.
    /// </summary>
    public static bool isPhoneX;
}
