/// <summary>
/// The player's progress through the chapters and the online contest.
/// </summary>
public class GameDatas
{
    public static GameDatas instance = new GameDatas();

    public bool onlineContest;

    public string EventCount = "0";

    public int contestId;
}
