/*
 * Fills the settings panel from PlayerPrefsManager and PlayerProfile each time it opens. The music
 * toggle takes effect at once through the global audio volume, but all three toggles are written
 * back only on save. The panel is registered with BackButtonManager when it opens, and closing
 * goes through that manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    [SerializeField]
    private Toggle musicToggle;

    [SerializeField]
    private Toggle vibrationToggle;

    [SerializeField]
    private Toggle notificationToggle;

    [SerializeField]
    private Text nicknameInputField;

    [SerializeField]
    private Image avatarImage;

    [SerializeField]
    private Text idLabel;

    void Awake()
    {
    }

    public void OpenSettingPanel()
    {
        // The toggles are reset from stored values on every opening, so changes closed without
        // saving do not show the next time.
        musicToggle.SetToggleStatus(PlayerPrefsManager.GetMusicStatus());
        vibrationToggle.SetToggleStatus(PlayerPrefsManager.GetVibrationStatus());
        notificationToggle.SetToggleStatus(PlayerPrefsManager.GetNotificationStatus());
        nicknameInputField.text = "Nickname: " + PlayerProfile.Nickname;
        idLabel.text = "Id: " + PlayerProfile.UniqueId;
        avatarImage.sprite = AvatarManager.GetMaskedSprite(PlayerProfile.profileTexture2D, 64);
        BackButtonManager.instance.ShowWindow(gameObject);
    }

    public void OnMusicStatusChange()
    {
        // This takes effect immediately but is not stored; BtnSaveChanges persists it.
        AudioListener.volume = musicToggle.IsOn ? 1f : 0f;
    }

    public void OnVibrationStatusChange()
    {
    }

    public void OnNotificationStatusChange()
    {
    }

    public void BtnCloseSettingWindow()
    {
        BackButtonManager.instance.HideWindow();
    }

    public void BtnLogout()
    {
        // The profile is cleared before the Authentication scene loads.
        PlayerProfile.LogOut();
        LevelManager.LoadLevel("Authentication");
    }

	public void BtnSaveChanges()
    {
        PlayerPrefsManager.SetMusicStatus(musicToggle.IsOn);
        PlayerPrefsManager.SetVibrationStatus(vibrationToggle.IsOn);
        PlayerPrefsManager.SetNotificationStatus(notificationToggle.IsOn);
        BtnCloseSettingWindow();
    }

    public void BtnPrivacy()
    {
        Application.OpenURL("http://www.game-studio.example/terms.html");
    }
}
