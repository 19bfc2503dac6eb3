/*
 * Shows a chat message in a bubble that scales in through the attached _TweenScale and scales back
 * out after five seconds, unless a new message arrives first. Start must cache the tween before
 * the first show.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SpriteChatBubble : MonoBehaviour
{
    [SerializeField]
    private Text chatTextObj;

    private const float seconds = 5f;
    private bool isVisible = false;
    private const int maxCharInLine = 11;

    private _TweenScale tweenScale;

    void Start()
    {
        tweenScale = this.GetComponent<_TweenScale>();
    }

    public void ShowChatBubble(string text)
    {
        // Cancels any pending AutoHide so that each new message restarts the five-second timer.
        StopAllCoroutines();
        chatTextObj.text = text;
        isVisible = true;

        tweenScale.StartTween(delegate()
        {
            isVisible = true;
        });

        StartCoroutine(AutoHide());
    }

    public void HideChatBubble()
    {
        if (!isVisible) return;

        tweenScale.ReverseTween(delegate()
        {
            isVisible = false;
        });
    }

    private IEnumerator AutoHide()
    {
        yield return new WaitForSeconds(seconds);
        HideChatBubble();
    }
}
