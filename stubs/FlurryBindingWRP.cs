// Stand-in for the Flurry analytics binding: each call writes one Debug.Log line.
using UnityEngine;

public static class FlurryBindingWRP
{
    /// <summary>
    /// Only logs a line; the Flurry SDK would start an analytics session.
    /// </summary>
    public static void startSession()
    {
        Debug.Log("Flurry startSession");
    }

    public static void logEvent(string eventName, bool isTimed)
    {
        Debug.Log("Flurry logEvent " + eventName + " {} timed=" + isTimed);
    }

    public static void logEventWithDictionary(string eventName, string[] keys, string[] values, bool isTimed)
    {
        string pairs = "";
        for (int i = 0; i < keys.Length; i++)
        {
            if (i > 0)
                pairs += ", ";
            pairs += keys[i] + "=" + (i < values.Length ? values[i] : "");
        }
        Debug.Log("Flurry logEvent " + eventName + " {" + pairs + "} timed=" + isTimed);
    }
}
