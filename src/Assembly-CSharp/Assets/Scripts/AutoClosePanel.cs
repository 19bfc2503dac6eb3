using System.Collections;
using UnityEngine;

public class AutoClosePanel : MonoBehaviour
{
    [SerializeField]
    private float autoCloseTime = 5f;

    public void ShowPanel(bool autoClose)
    {
        StopAllCoroutines();
        BackButtonManager.instance.ShowWindow(gameObject);

        if (autoClose)
            StartCoroutine(AutoClose());
    }

    private IEnumerator AutoClose()
    {
        yield return new WaitForSeconds(autoCloseTime);

        // still on screen (not closed by the user or replaced by another window)
        if (transform.localScale != Vector3.zero)
            BackButtonManager.instance.HideWindow();
    }
}
