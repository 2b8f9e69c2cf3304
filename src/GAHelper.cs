/*
 * Sends analytics to Google Analytics, Firebase and Unity Analytics through static methods. Every
 * Firebase call sits in a try/catch that discards any exception, so a Firebase failure never
 * reaches the caller. The three-argument LogFireBaseEvent overloads share one pending batch held
 * in static fields, building a single event out of successive key and value calls.
 * spendVirtualCurrency feeds that batch six parameters per purchase and also takes the cost out of
 * the bought or earned coin total. LogFireBaseDirectly sends an event at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class GAHelper
{
    public static void StartSession()
    {
        GoogleAnalyticsV4.instance.StartSession();
    }

    public static void LogRichEvent(string eventName, params string[] properties)
    {
        // Arguments are read as alternating key and value, so ("a", "1", "b", "2") gives a=1 and
        // b=2.
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        if (properties.Length > 0)
        {
            for (int i = 0; i < properties.Length; i += 2)
            {
                dictionary.Add(properties[i], properties[i + 1]);
            }
        }
    }

    public static void UserProperty(string name, string property)
    {
        try
        {
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty(name, property);
        }
        catch
        {
        }
    }

    public static void UserProperty(string name, int property)
    {
        try
        {
            // The int is sent as its decimal string, so 42 becomes "42".
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty(name, property.ToString());
        }
        catch
        {
        }
    }

    public static void LogEvent()
    {
        try
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("login");
        }
        catch
        {
        }
    }

    public static void LogFireBaseEvent(string eventCategory)
    {
        try
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(eventCategory);
        }
        catch
        {
        }
    }

    public static void spendVirtualCurrency(int coinToUnlock, string itemName)
    {
        try
        {
            // Chooses which coin pool pays. With a cost of 100, the spend counts as bought when
            // BoughtCoin is at least 80 and as earned otherwise. The full cost is then subtracted
            // from the chosen pool.
            if (RALVENIXGameConstants.BoughtCoin >= coinToUnlock * 0.8f)
            {
                // This goes through the batching overload, so coin_source and the five parameters
                // after it gather into one pending spend_virtual_currency event.
                LogFireBaseEvent("spend_virtual_currency", "coin_source", "bought");
                LogEvent("Spend Coins", itemName.ToString() + " - Bought", coinToUnlock.ToString(), 1L);
                RALVENIXGameConstants.BoughtCoin -= coinToUnlock;
            }
            else
            {
                LogFireBaseEvent("spend_virtual_currency", "coin_source", "earned");
                LogEvent("Spend Coins", itemName.ToString() + " - Earned", coinToUnlock.ToString(), 1L);
                RALVENIXGameConstants.EarnedCoin -= coinToUnlock;
            }
            LogFireBaseEvent("spend_virtual_currency", "virtual_currency_name", "coin");
            // The int overload shares the same pending batch, so value joins the same event as the
            // string parameters.
            LogFireBaseEvent("spend_virtual_currency", "value", coinToUnlock);
            LogFireBaseEvent("spend_virtual_currency", "item_name", itemName);
            // The level is one past the event count or the contest id, so an EventCount of "4"
            // gives level 5. If int.Parse throws on a non-numeric string, the catch discards the
            // exception after the coins have already been subtracted.
            if (GameDatas.instance.onlineContest)
            {
                LogFireBaseEvent("spend_virtual_currency", "chapter_name", "style_events");
                LogFireBaseEvent("spend_virtual_currency", "level", int.Parse(GameDatas.instance.EventCount) + 1);
            }
            else
            {
                LogFireBaseEvent("spend_virtual_currency", "chapter_name", "style_diary");
                LogFireBaseEvent("spend_virtual_currency", "level", GameDatas.instance.contestId + 1);
            }
        }
        catch
        {
        }
    }

    public static void LogFireBaseEvent(string eventCategory, string eventAction, string eventLabel)
    {
        try
        {
            // Parameters are batched per event name: calls with the same category add to the
            // pending set, and the first call with a different category, or with a key that the
            // pending set already has (the next event of the same name), sends the pending event
            // and starts a new batch with this parameter.
            if ((currentEvent == string.Empty || currentEvent == eventCategory) && !dictionaryOfParams.ContainsKey(eventAction))
            {
                // The first parameter of a batch fixes its event name.
                currentEvent = eventCategory;
                listOfParams.Add(new Firebase.Analytics.Parameter(eventAction, eventLabel));
                dictionaryOfParams.Add(eventAction, eventLabel);
            }
            else
            {
                // The batch is sent to Firebase and Unity Analytics only when the next batch
                // starts, so the last batch stays pending until some later event is logged.
                Firebase.Analytics.FirebaseAnalytics.LogEvent(currentEvent, listOfParams.ToArray());
                UnityEngine.Analytics.AnalyticsEvent.Custom(currentEvent, dictionaryOfParams);
                // Both stores are cleared and reseeded with the current parameter, which opens the
                // next batch rather than being dropped.
                dictionaryOfParams.Clear();
                dictionaryOfParams.Add(eventAction, eventLabel);
                currentEvent = eventCategory;
                listOfParams.Clear();
                listOfParams.Add(new Firebase.Analytics.Parameter(eventAction, eventLabel));
            }
        }
        catch
        {
        }
    }

    public static void LogFireBaseDirectly(string currentEvent, List<Firebase.Analytics.Parameter> dictionaryOfFirebaseParam, Dictionary<string, object> dictionaryOfAnalyticsParam)
    {
        try
        {
            // Sends immediately and leaves the pending batch in the static fields untouched.
            Firebase.Analytics.FirebaseAnalytics.LogEvent(currentEvent, dictionaryOfFirebaseParam.ToArray());
            UnityEngine.Analytics.AnalyticsEvent.Custom(currentEvent, dictionaryOfAnalyticsParam);
        }
        catch
        {
        }
    }

    /// <summary>
    /// An empty value means no batch is pending; otherwise this is the event name that the pending
    /// parameters belong to.
    /// </summary>
    private static string currentEvent = string.Empty;

    /// <summary>
    /// Holds the pending parameters in Firebase form, kept in step with dictionaryOfParams. That
    /// dictionary holds the same keys for Unity Analytics, and because its keys are unique, a
    /// repeated key starts a new batch.
    /// </summary>
    private static List<Firebase.Analytics.Parameter> listOfParams = new List<Firebase.Analytics.Parameter>();

    private static Dictionary<string, object> dictionaryOfParams = new Dictionary<string, object>();

    public static void LogFireBaseEvent(string eventCategory, string eventAction, int eventLabel)
    {
        try
        {
            if ((currentEvent == string.Empty || currentEvent == eventCategory) && !dictionaryOfParams.ContainsKey(eventAction))
            {
                currentEvent = eventCategory;
                // The label is widened to long for the Firebase parameter, while the dictionary
                // stores the int itself.
                listOfParams.Add(new Firebase.Analytics.Parameter(eventAction, (long)eventLabel));
                dictionaryOfParams.Add(eventAction, eventLabel);
            }
            else
            {
                Firebase.Analytics.FirebaseAnalytics.LogEvent(currentEvent, listOfParams.ToArray());
                UnityEngine.Analytics.AnalyticsEvent.Custom(currentEvent, dictionaryOfParams);
                dictionaryOfParams.Clear();
                dictionaryOfParams.Add(eventAction, eventLabel);
                currentEvent = eventCategory;
                listOfParams.Clear();
                listOfParams.Add(new Firebase.Analytics.Parameter(eventAction, (long)eventLabel));
            }
        }
        catch
        {
        }
    }

    public static void LogEvent(string eventCategory, string eventAction = "")
    {
        // Only the "Start Game" category reaches Google Analytics; any other category returns
        // without logging.
        if (eventCategory == "Start Game")
        {
            GoogleAnalyticsV4.instance.LogEvent(new EventHitBuilder().SetEventCategory(eventCategory).SetEventAction(eventAction));
        }
    }

    public static void LogEvent(string eventCategory, string eventAction, string eventLabel, long eventValue)
    {
    }

    public static void LogScreen(string screenTitle)
    {
    }
}
