/*
 * Initialize hands the static dev key, app ID and debug flag to the AppsFlyer SDK, then asks it to
 * load conversion data through named callbacks.
 */
using UnityEngine;

public class AppsFlyerManager {

    public static bool isDebug = true;
    public static string devKey = "YOUR_APPSFLYER_DEV_KEY";
    public static string package_nama = "YOUR_APP_ID";

    public static void Initialize()
    {
        AppsFlyer.init(devKey);
        AppsFlyer.setAppID(package_nama);
        AppsFlyer.setIsDebug(isDebug);
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
    }
}
