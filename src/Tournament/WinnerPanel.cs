/*
 * Shows the won amount, and after the given delay opens the panel, plays three kiss animations
 * half a second apart, and starts the crown oscillation and the coin stack. It then closes itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WinnerPanel : MonoBehaviour
{
    private const float PANEL_SHOW_DURATION = 5f;

    [SerializeField]
    private Image imgLabel;
    [SerializeField]
    private Text amountText;
    [SerializeField]
    private CoinStackAnimation coinStackAnim;
    [SerializeField]
    private CrownOscillate crownOscillation;
    [SerializeField]
    private Animator[] kissAnims;

    public void Show(int amount, float seconds)
    {
        amountText.text = Constants.CurrencyString(amount);
        StartCoroutine(DelayShow(seconds));
    }

    private IEnumerator DelayShow(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        BackButtonManager.instance.ShowWindow(gameObject);
        // show kiss anim
        StartCoroutine(ShowKiss());
        crownOscillation.enabled = true;
        coinStackAnim.StartAnimation();
        // auto close after some sec
        StartCoroutine(AutoClose());
    }
    private IEnumerator ShowKiss ()
    {
        yield return new WaitForSeconds(0.5f);
        for(int i = 0; i < 3; i++)
        {
            // kissAnims needs at least three entries, and each must have a state named Kiss.
            kissAnims[i].Play("Kiss");
            yield return new WaitForSeconds(0.5f);
        }
    }
    private IEnumerator AutoClose()
    {
        // The panel closes 5.5 seconds after it opens, which is 0.5 plus PANEL_SHOW_DURATION. The
        // coin stack resets 4 seconds after that.
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(PANEL_SHOW_DURATION);
        crownOscillation.enabled = false;
        BackButtonManager.instance.HideWindow();
        yield return new WaitForSeconds(4f);
        coinStackAnim.ResetCoinStack();
    }
}
