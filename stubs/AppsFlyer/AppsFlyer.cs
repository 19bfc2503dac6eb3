// Stand-in for the AppsFlyer analytics SDK: records and prints what it is given.
using System;
using System.Collections.Generic;

public class AppsFlyer
{
    public static readonly List<string> Calls = new List<string>();

    static void Record(string call)
    {
        Calls.Add(call);
        Console.WriteLine("AppsFlyer: " + call);
    }

    public static void init(string devKey)
    {
        Record("init " + devKey);
    }

    public static void setAppID(string appId)
    {
        Record("setAppID " + appId);
    }

    public static void setIsDebug(bool isDebug)
    {
        Record("setIsDebug " + isDebug);
    }

    public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
    {
        Record("loadConversionData " + callbackObject + " " + callbackMethod + " " + callbackFailedMethod);
    }
}
