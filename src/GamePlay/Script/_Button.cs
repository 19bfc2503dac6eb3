using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Custom button.
/// </summary>
public class _Button : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Button.ButtonClickedEvent m_OnClick = new UnityEngine.UI.Button.ButtonClickedEvent();
    [SerializeField]
    private Color normalColor = Color.white;
    [SerializeField]
    private Color highlightColor = Color.gray;
    [SerializeField]
    private Color pressedColor = Color.gray;
    // Component.
    private SpriteRenderer spriteRenderer;

    //Create SpriteRendere Cache.
    void Awake()
    {
        // Needs a SpriteRenderer on this object; every colour change uses it.
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    #region MonoBehaviors
    void OnMouseDown()
    {
        // OnMouse events come from colliders and ignore uGUI, so every handler returns early while
        // the pointer is over a UI element.
        if (IsOverUI()) return;
        spriteRenderer.color = pressedColor; //Change color when pressed.
    }

    void OnMouseUp()
    {
        if (IsOverUI()) return;
        spriteRenderer.color = normalColor; // Reture to origional color when up.
    }

    void OnMouseUpAsButton()
    {
        if (IsOverUI()) return;
        m_OnClick.Invoke(); // Invoke function if user upclick.
    }

    void OnMouseEnter()
    {
        if (IsOverUI()) return;
        spriteRenderer.color = highlightColor; // Change color if user is using pc.
    }

    void OnMouseExit()
    {
        if (IsOverUI()) return;
        spriteRenderer.color = normalColor; // Return to normal color .
    }
    #endregion

    // Fix click for uGUI.
    private bool IsOverUI()
    {
        // The second call checks touch 0; without an EventSystem in the scene this throws.
        return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() || UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0);
    }
}
