/*
 * Collects a suggestion and a name in a feedback window and hands them to
 * CustomUnityActivity.SendEmail. Start wires the show, close and send buttons, and a successful
 * send reuses the close handler, so the fields are cleared and the window is hidden through
 * BackButtonManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class FeedbackPanel : MonoBehaviour {

    private const int suggestion_min_length = 5;

    [SerializeField]
    private InputField inputField_Name;

    [SerializeField]
    private InputField inputField_EMail;

    [SerializeField]
    private InputField inputField_Suggestion;

    [SerializeField]
    private Button btnSend;

    [SerializeField]
    private Button btnClose;

    [SerializeField]
    private Button btnShow;

    private void Start()
    {

        btnSend.onClick.AddListener(() =>
        {
            EventHandler_Send();
        });

        btnClose.onClick.AddListener(() =>
        {
            EveneHandler_Close();
        });

        btnShow.onClick.AddListener(() =>
        {
            EventHandler_Show();
        });
    }

    private void EventHandler_Show()
    {
        BackButtonManager.instance.ShowWindow(this.gameObject);
    }

    /// <summary>
    /// Clears all three fields before hiding, so the window opens empty next time.
    /// </summary>
    private void EveneHandler_Close()
    {
        inputField_Name.text = string.Empty;
        inputField_EMail.text = string.Empty;
        inputField_Suggestion.text = string.Empty;
        BackButtonManager.instance.HideWindow();
    }

    private void EventHandler_Send()
    {
        // The check is strictly greater than suggestion_min_length: a 5-character suggestion is
        // rejected and a 6-character one is sent.
        if (inputField_Suggestion.text.Length > suggestion_min_length)
        {
            // The body is the suggestion, then the name, then PlayerProfile.UniqueId, each on its
            // own tab-indented line; the e-mail field is not part of it.
            CustomUnityActivity.SendEmail("Feedback", inputField_Suggestion.text + "\n\t"+inputField_Name.text +"\n\t" + PlayerProfile.UniqueId);

            EveneHandler_Close();
        }
        else
        {
            MessageBox._instance.Show("Minimum 5 characters for suggesstion.");
        }
    }

    private bool IsEmailFormatCorrect()
    {
        // Requires local-part characters, an @, a domain of letters, digits, dots or hyphens, then
        // a dot and a final part of 2 to 4 letters.
        return Regex.IsMatch(inputField_EMail.text, @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4}$", RegexOptions.IgnoreCase);
    }

}
