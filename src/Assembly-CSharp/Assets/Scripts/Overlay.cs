/*
 * Keeps a persistent overlay panel that can be shown or hidden through the static instance; the
 * first instance to wake is stored and survives scene loads.
 */
using UnityEngine;

public class Overlay : MonoBehaviour {

    public static Overlay instance = null;
    [SerializeField]
    private GameObject overlayPanel;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        DontDestroyOnLoad(this);
    }

    void OnDestroy()
    {
        instance = null;
    }

	public void Show()
    {
        overlayPanel.SetActive(true);
    }

    public void Hide()
    {
        overlayPanel.SetActive(false);
    }

}
