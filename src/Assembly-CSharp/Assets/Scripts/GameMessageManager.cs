/*
 * Shows one text message on a notice panel that can hide itself after a delay or switch to a
 * second message. All timing runs as coroutines on this component, and each DisplayMessage call
 * stops any pending switch or hide before drawing the new text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMessageManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static GameMessageManager _instance;
    public Image noticePanel;
    public Text msgText;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    public void DisplayMessage(string msg, bool autoHide = false, float seconds = 2)
    {
        StopAllCoroutines();
        msgText.text = msg;
        noticePanel.enabled = true;
        if (autoHide)
        {
            StartCoroutine(AutoHide(seconds));
        }
    }

    public void ShowDualMessage(string msg, string msg2, bool autoHide = false)
    {
        DisplayMessage(msg);
        // After 2 seconds the second message replaces the first; if autoHide is set, it hides
        // after DisplayMessage's default of 2 seconds.
        StartCoroutine(ChangeMessage(msg2, autoHide));
    }


    public void HideMessage()
    {
        msgText.text = string.Empty;
        noticePanel.enabled = false;
    }

    private IEnumerator ChangeMessage(string msg, bool autoHide)
    {
        yield return new WaitForSeconds(2);
        DisplayMessage(msg, autoHide);
    }

    private IEnumerator AutoHide(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        HideMessage();
    }

}
