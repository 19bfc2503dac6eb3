// Stand-in for the AppsFlyer analytics SDK: prints what it is given.
using System;

public class AppsFlyer
{
    static void Record(string call)
    {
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

    /// <summary>
    /// Never calls back, unlike the SDK, which calls callbackMethod on callbackObject.
    /// </summary>
    public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
    {
        Record("loadConversionData " + callbackObject + " " + callbackMethod + " " + callbackFailedMethod);
    }
}
