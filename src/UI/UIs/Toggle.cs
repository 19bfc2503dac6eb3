using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Toggle : MonoBehaviour
{
    public Image checkMark;
    public Button button;

    private bool isOn;

    // Creating custom events in order that a function can be assigned in Inspector.
    public UnityEvent OnToggle;

    public bool IsOn
    {
        get { return isOn; }
    }

    private void Start()
    {
        if (checkMark == null)
        {
            checkMark = transform.GetChild(1).GetComponent<Image>();
        }
        if (button == null)
        {
            button = gameObject.GetComponent<Button>();
        }

        // Create click listner for button.
        button.onClick.AddListener(() => ToggleButtonOverride());
    }

    // On button press show Image that is attached on it and show event.
    private void ToggleButtonOverride()
    {
        isOn = isOn ? false : true;
        checkMark.enabled = isOn;
        // Execute call back function if it is not null.
        if (OnToggle != null)
            OnToggle.Invoke();
    }

    // Sets toggle Image present on button ON or OFF.
    public void SetToggleStatus(bool status)
    {
        isOn = status;
        checkMark.enabled = isOn;
    }
}
