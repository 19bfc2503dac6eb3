/*
 * Provides one shared dialog. Show sets the text, stores a single callback and picks a button
 * layout, then opens the window through BackButtonManager or, when there is none, through a scale
 * tween. The left and right buttons report YES or NO to that callback and then hide the dialog,
 * while the close button only hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour {

    [SerializeField]
    private Text msgText;

    [SerializeField]
    private Button btnLeft;

    [SerializeField]
    private Button btnRight;

    [SerializeField]
    private Button btnClose;

    [SerializeField]
    private GameObject buttonPanel;

    [SerializeField]
    private GameObject loadingCircle;

    /// <summary>
    /// Kept by the first instance to wake; later instances do not replace it.
    /// </summary>
    public static MessageBox _instance;

    /// <summary>
    /// Each Show call replaces this callback, including with null, so only the latest caller is
    /// notified.
    /// </summary>
    private System.Action<MessageBoxResult> onClick;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }

        btnLeft.onClick.AddListener(() =>
        {
            LeftButtonPressed();
            Hide();
        });

        btnRight.onClick.AddListener(() =>
        {
            RightButtonPressed();
            Hide();
        });

        btnClose.onClick.AddListener(() =>
        {
            Hide();
        });
    }

    public void Show(string msg = "", System.Action<MessageBoxResult> callback = null 
                            , MessageBoxType msgBoxtype = MessageBoxType.NONE
                            )
    {
        msgText.text = msg;
        onClick = callback;

        switch (msgBoxtype)
        {
            case MessageBoxType.NONE:
                buttonPanel.SetActive(true);
                // Buttons are chosen by child index: child 2 alone for NONE, and children 0 and 1
                // together for YESNO.
                buttonPanel.transform.GetChild(2).gameObject.SetActive(true);
                buttonPanel.transform.GetChild(0).gameObject.SetActive(false);
                buttonPanel.transform.GetChild(1).gameObject.SetActive(false);
                loadingCircle.SetActive(false);
                break;

            case MessageBoxType.YESNO:
                buttonPanel.SetActive(true);
                buttonPanel.transform.GetChild(0).gameObject.SetActive(true);
                buttonPanel.transform.GetChild(1).gameObject.SetActive(true);
                buttonPanel.transform.GetChild(2).gameObject.SetActive(false);
                loadingCircle.SetActive(false);
                break;

            // WAIT hides the whole button panel and leaves the children's active states as the
            // previous Show set them.
            case MessageBoxType.WAIT:
                buttonPanel.SetActive(false);
                loadingCircle.SetActive(true);
                break;
        }

        if (BackButtonManager.instance != null)
        {
            BackButtonManager.instance.ShowWindow(gameObject);
        }
        else
        {
            // Without a BackButtonManager, the dialog scales itself in through _TweenScale.
            GetComponent<_TweenScale>().StartTween(null);
        }
    }

    /// <summary>
    /// The button stays hidden across later Show calls, because Show never re-enables btnClose;
    /// only ShowCloseButton does.
    /// </summary>
    public void HideCloseButton()
    {
        btnClose.gameObject.SetActive(false);
    }

    public void Hide(bool backButtonEnabled = true)
    {
        // Uses BackButtonManager only when it reports this dialog as one of its windows; otherwise
        // it reverses the scale tween, matching how Show opens the dialog without a manager.
        if (BackButtonManager.instance != null && BackButtonManager.instance.IsWindowInStake(gameObject))
        {
            BackButtonManager.instance.HideWindow();
        }
        else
        {
            GetComponent<_TweenScale>().ReverseTween(null);
        }
    }

    void ShowCloseButton()
    {
        btnClose.gameObject.SetActive(true);
    }

    private void LeftButtonPressed()
    {
        if(onClick != null)
        {
            onClick(MessageBoxResult.YES);
        }
    }

    private void RightButtonPressed()
    {
        if (onClick != null)
        {
            onClick(MessageBoxResult.NO);
        }
    }

   

    /// <summary>
    /// Reports NO, the same result as the right button.
    /// </summary>
    private void OkButtonPressed()
    {
        if (onClick != null)
        {
            onClick(MessageBoxResult.NO);
        }
    }

}
