/*
 * Opens and closes a panel by playing its Open and Close animator states, with guards that make a
 * repeated open or close do nothing.
 */
using UnityEngine;

public class PopUp : MonoBehaviour {

    public Animator anim;

    public bool IsOpen
    {
        get
        {
            return isOpen;
        }
    }

    private bool isOpen;

    /// <summary>
    /// This is only a flag: it is set when a BackButtonManager exists at open time and checked on
    /// close. Neither helper registers anything with the manager itself.
    /// </summary>
    private bool isAddToQueue;

    public void Awake()
    {
        isOpen = false;
    }

    public void OpenPanel(bool addToQueue = true)
    {
        // A repeated open returns early, so the Open animation is not replayed.
        if (isOpen) return;

        isOpen = true;
        if(addToQueue)
        {
            AddToBackButtonQueue();
        }
        anim.Play("Open");
    }

    public void ClosePanel()
    {
        if (!isOpen) return;

        if(isAddToQueue)
        {
            RemoveFromBackButtonQueue();
        }
        isOpen = false;
        anim.Play("Close");
    }

    public void TogglePanel()
    {        
        if (isOpen)
        {
            ClosePanel();
        }
        else
        {
            OpenPanel();
        }
    }

    private void AddToBackButtonQueue()
    {
        if (BackButtonManager.instance != null)
        {
            isAddToQueue = true;
        }
    }

    private void RemoveFromBackButtonQueue()
    {
        if (BackButtonManager.instance != null)
        {
            isAddToQueue = false;
        }
    }
}
