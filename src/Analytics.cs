/*
 * Static pass-throughs that send game events and the session start to the analytics binding, so
 * callers never call the binding directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class Analytics : MonoBehaviour
{
    public static void logEvent(string s, bool timed)
    {
        FlurryBindingWRP.logEvent (s, timed);
    }

    public static void startSession(string id)
    {
        FlurryBindingWRP.startSession ();
    }

    public static void logEventWithParameters(string s, Dictionary<string,string> parm, bool timed)
    {
        // A dictionary's Keys and Values enumerate in matching order, so index i in both arrays
        // forms one key-value pair.
        string[] paramsValue=new string[parm.Keys.Count];
        string[] ParamsData=new string[parm.Values.Count];
        parm.Keys.CopyTo(paramsValue,0);
        parm.Values.CopyTo(ParamsData,0);
        
        FlurryBindingWRP.logEventWithDictionary (s, paramsValue, ParamsData, timed);
    }
}
