/*
 * Displays a text message that fades in, stays visible for half a second and then fades out. Two
 * chained coroutines drive this by lerping the panel and text colors over time. Show stops any
 * running fade, blanks both colors and restarts the sequence, so a new message cuts off the one
 * being shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
    public static Toast _instance;
    [SerializeField]
    private Image panelBack;
    [SerializeField]
    private Text panelText;
    [SerializeField]
    private Color invisibleColor;
    [SerializeField]
    private Color visibleColorPanelBack;
    [SerializeField]
    private Color visibleColorText;
    [SerializeField]
    private float duration;
    [SerializeField]
    private float hideDuration;

    // Tweening
    private float startTime;
    private bool isTweening;

    private void Start()
    {
        // The static instance is only assigned in Start, so it stays null until this component has
        // started.
        _instance = this;
    }

    public void Show(string message, bool isLong)
    {
        // This also stops a pending _Hide, because _Show starts _Hide from this same component.
        StopAllCoroutines();
        SetAlphaToZero();
        panelText.text = message;
        StartCoroutine(_Show());
    }

    // Stops any tween and sets color alpha to 0.
    private void SetAlphaToZero()
    {
        isTweening = false;
        // The colors are set to black with zero alpha, whatever invisibleColor is, so nothing
        // shows before the fade-in starts from invisibleColor.
        panelBack.color = new Color(0, 0, 0, 0);  // alpha set to 0;
        panelText.color = new Color(0, 0, 0, 0);  // alpha set to 0;
    }

    #region Show panel
    private IEnumerator _Show()
    {
        // Start ui show tween
        isTweening = true;
        startTime = Time.time;
        while (isTweening)
        {
            var diff = Time.time - startTime;
            // Clamping t lets the equality check below end the tween on the first frame past the
            // duration. For example, with duration 0.3 and diff 0.35, t is 0.3 and the lerp
            // progress is exactly 1.
            var t = Mathf.Min(diff, duration);
            panelBack.color = Color.Lerp(invisibleColor, visibleColorPanelBack, t / duration);
            panelText.color = Color.Lerp(invisibleColor, visibleColorText, t / duration);
            if (t == duration)
            {
                panelBack.color = visibleColorPanelBack;
                panelText.color = visibleColorText;
                isTweening = false;
                break;
            }
            yield return null;
        }

        // Keep panel visible for a while
        yield return new WaitForSeconds(0.5f);   // Wait for 0.5 second

        // Hide panel
        StartCoroutine(_Hide());
    }

    #endregion

    #region Hide panel
    private IEnumerator _Hide()
    {
        // Start ui hide tween
        isTweening = true;
        startTime = Time.time;
        while (isTweening)
        {
            var diff = Time.time - startTime;
            // The hide tween uses the same clamping, so with hideDuration 0.5 and diff 0.6 the
            // colors land exactly on invisibleColor.
            var t = Mathf.Min(diff, hideDuration);
            panelBack.color = Color.Lerp(visibleColorPanelBack, invisibleColor, t / hideDuration);
            panelText.color = Color.Lerp(visibleColorText, invisibleColor, t / hideDuration);
            if (t == hideDuration)
            {
                panelBack.color = invisibleColor;
                panelText.color = invisibleColor;
                isTweening = false;
                break;
            }
            yield return null;
        }

        // Resetting alpha 
        SetAlphaToZero();
    }
    #endregion
}
