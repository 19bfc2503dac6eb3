/*
 * Toggles a help panel between its open and close animator states, tracking which one played last
 * in a flag that starts false, so the first toggle opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpPanel : MonoBehaviour {
    public Animator animController;
    private bool open;
    private void OpenPanel()
    {
        animController.Play("OpenHelpPanel");
        open = true;
    }

    private void ClosePanel()
    {
        animController.Play("CloseHelpPanel");
        open = false;
    }

    private void ToggelHelpPanel()
    {
        if (open)
        {
            ClosePanel();
        }
        else
        {
            OpenPanel();
        }
    }

}
