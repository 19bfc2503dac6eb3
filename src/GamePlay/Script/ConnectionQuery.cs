/*
 * Shows a retry panel while the device has no internet access, and runs a stored callback once
 * access is available. The panel is shown and hidden by scaling this object's transform to one or
 * to zero. Retry runs the check again with the last stored callback, and Close only hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ConnectionQuery : MonoBehaviour {

    [SerializeField]
    private GameObject networkPanel;
    [SerializeField]
    private Button btnRetry;
    [SerializeField]
    private Button btnClose;

    private Action callback;
    
    public static ConnectionQuery instance = null;

    void Awake()
    {
        // The static instance is overwritten by whichever object awakens last, and
        // DontDestroyOnLoad keeps that object alive across scene loads.
        instance = this;
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        // The lambda reads callback when the button is clicked, so Retry uses whatever callback
        // the last failed check stored.
        btnRetry.onClick.AddListener(() => CheckConnection(callback));
        btnClose.onClick.AddListener(() => { transform.localScale = Vector3.zero; });
    }
    
    /// <summary>
    ///     Check for internet connectivity and call callback to continue connection.
    /// </summary>
    /// <param name="c">callback</param>
    public void CheckConnection(Action c=null)
    {
        callback = c;
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            transform.localScale = Vector3.zero;    // hide panel
            if (callback != null)
            {
                callback();
                // The callback is cleared after it runs, so a later Retry without a new request
                // only hides the panel and logs.
                callback = null;
            }
            else
                Debug.Log("calback is null");
        }
        else   // no internet connection 
        {
            transform.localScale = Vector3.one;     // show panle
        }
    }
}
