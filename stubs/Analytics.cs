// Stand-ins for the Firebase Analytics SDK and the Google Analytics V4 plugin: they print what
// they are sent to standard output.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    /// <summary>
    /// The value here may be any object; Firebase's Parameter takes typed values through its
    /// constructors, such as a string, long or double.
    /// </summary>
    public record Parameter(string name, object value);

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("Firebase event " + name + ": " + string.Join(", ", parameters.Select(p => p.name + "=" + p.value)));
        }

        public static void SetUserProperty(string name, string property)
        {
            Debug.Log("Firebase user property " + name + "=" + property);
        }
    }
}

public class EventHitBuilder
{
    string category;
    string action;

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        category = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        action = eventAction;
        return this;
    }

    public override string ToString() => category + " / " + action;
}

public class GoogleAnalyticsV4
{
    public static GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public void StartSession() => Debug.Log("Google Analytics session started");

    public void LogEvent(EventHitBuilder builder) => Debug.Log("Google Analytics event: " + builder);
}
