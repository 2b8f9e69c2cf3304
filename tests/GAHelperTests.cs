/*
 * Checks how GAHelper batches analytics events. Parameters logged under one event name are held
 * and sent to Firebase and Unity Analytics only when a different event name arrives. Spends split
 * the price between bought and earned coins, and only Start Game events reach Google Analytics. A
 * "flush" event is logged before and after a step, so that whatever is pending from earlier is
 * sent and the event under test is pushed out.
 */
using System.Linq;
using Xunit;

public class GAHelperTests : GameTest
{
    [Fact]
    public void ParametersOfOneEventAreSentWhenAnotherEventComes()
    {
        GAHelper.LogFireBaseEvent("flush", "a", "b");
        GAHelper.LogFireBaseEvent("level_end", "level", 3);
        GAHelper.LogFireBaseEvent("level_end", "result", "won");
        // Both level_end calls are still held, since no other event name has arrived yet.
        Assert.DoesNotContain("level_end", log.ToString());

        GAHelper.LogFireBaseEvent("level_start", "level", 4);

        Assert.Contains("Firebase event level_end: level=3, result=won", log.ToString());
        Assert.Contains("Unity Analytics event level_end: level=3, result=won", log.ToString());
        // level_start is now the pending event, so it has not been sent.
        Assert.DoesNotContain("level_start", log.ToString());
    }

    [Theory]
    [InlineData(80, true, "bought", -20, 50, "style_events", 4)]
    [InlineData(79, false, "earned", 79, -50, "style_diary", 8)]
    public void SpendTakesThePriceFromBoughtCoinsWhenTheyCoverEightyPercent(int bought, bool onlineContest, string source, int boughtAfter, int earnedAfter, string chapter, int level)
    {
        // With a price of 100, 80 bought coins cover 80%, so bought pays it all: 80 - 100 = -20,
        // and earned stays 50. With 79 bought coins, earned pays: 50 - 100 = -50. The expected
        // chapter and level depend on onlineContest.
        RALVENIXGameConstants.BoughtCoin = bought;
        RALVENIXGameConstants.EarnedCoin = 50;
        GameDatas.instance.onlineContest = onlineContest;
        GameDatas.instance.EventCount = "3";
        GameDatas.instance.contestId = 7;
        GAHelper.LogFireBaseEvent("flush", "a", "b");

        GAHelper.spendVirtualCurrency(100, "dress");
        GAHelper.LogFireBaseEvent("flush", "a", "b");

        Assert.Equal(boughtAfter, RALVENIXGameConstants.BoughtCoin);
        Assert.Equal(earnedAfter, RALVENIXGameConstants.EarnedCoin);
        Assert.Contains($"Firebase event spend_virtual_currency: coin_source={source}, virtual_currency_name=coin, value=100, item_name=dress, chapter_name={chapter}, level={level}", log.ToString());
    }

    [Fact]
    public void TwoSpendsInARowAreSentAsTwoEvents()
    {
        GAHelper.LogFireBaseEvent("flush", "a", "b");
        GAHelper.spendVirtualCurrency(10, "hat");
        // Two spends in a row share an event name but are expected to go out as separate events,
        // with spends[1] being the later one.
        GAHelper.spendVirtualCurrency(20, "shoes");
        GAHelper.LogFireBaseEvent("flush", "a", "b");

        string[] spends = log.ToString().Split('\n').Where(line => line.StartsWith("Unity Analytics event spend_virtual_currency")).ToArray();
        Assert.Equal(2, spends.Length);
        Assert.Contains("value=20, item_name=shoes", spends[1]);
    }

    [Fact]
    public void SessionAndStartGameReachGoogleAnalytics()
    {
        GAHelper.StartSession();
        GAHelper.LogEvent("Start Game", "Play");
        GAHelper.LogEvent("Other");
        Assert.Contains("Google Analytics session started", log.ToString());
        Assert.Contains("Google Analytics event: Start Game / Play", log.ToString());
        // "Other" must not appear anywhere in the log, so only the Start Game event is forwarded.
        Assert.DoesNotContain("Other", log.ToString());
    }
}
