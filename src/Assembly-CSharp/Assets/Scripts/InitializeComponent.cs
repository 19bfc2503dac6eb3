/*
 * Runs startup on its scene: it initializes the AppsFlyer and Facebook wrappers, spawns the store
 * object, applies the saved music setting as global volume, schedules a local notification, keeps
 * the screen awake and the app running in the background, and then loads Authentication after 2
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InitializeComponent : MonoBehaviour {

    public GameObject storeInterface;
    

    void Start()
    {
        AppsFlyerManager.Initialize();

        GameObject go = Instantiate(storeInterface, Vector3.zero, Quaternion.identity) as GameObject;
        // Replaces the "(Clone)" suffix that Unity adds to instantiated objects.
        go.name = "TeenPattiStoreInterface";

        AudioListener.volume = PlayerPrefsManager.GetMusicStatus() ? 1 : 0;

        NotificationManager._instance.SetNextLocalNotification();

        FBManager.Init();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = true;

        StartCoroutine(DelayLevelLoad());
    }

    private IEnumerator DelayLevelLoad()
    {
        yield return new WaitForSeconds(2);
        LevelManager.LoadLevel("Authentication");
    }

}
