/*
 * Marks the chosen avatar by tinting its frame mid-grey and resetting all others to white; an
 * index outside the array, such as -1, leaves every frame white.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingAvatarPanel : MonoBehaviour {

    public Image[] avatarFrame;
    
	
    public void UpdateSelectedSpriteColor(int selecteddAvatar)
    {
        for (int i = 0; i < avatarFrame.Length; i++)
        {
            if (i == selecteddAvatar)
            {
                avatarFrame[i].color = new Color(0.5f, 0.5f, 0.5f, 1);
            }
            else
            {
                avatarFrame[i].color = new Color(1, 1, 1, 1);
            }
        }
    }

    public void ClosePanel()
    {
        BackButtonManager.instance.HideWindow();
    }
}
