/*
 * Collects a nickname and an avatar index for registration. When the register button is pressed,
 * it passes them to onFormFill and hides the window, but it does nothing until a nickname has
 * passed validation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class SignUp : MonoBehaviour {

    public System.Action<string, int> onFormFill;

    [SerializeField]
    private Image imgAvatar;

    [SerializeField]
    private Text txtError;

	private string nickName;
    /// <summary>
    /// Stays 0 unless BtnOnChangeAvater is called, so registering without picking an avatar sends
    /// avatar 0.
    /// </summary>
    private int avatarIndex;

    public void OnEndEditNickname(Text txtName)
    {
        string nick = txtName.text;
        
        if (!string.IsNullOrEmpty(nick) && nick.Length >= 3 && !IsFirstCharNumber(nick))
        {
            nickName = nick;
        }
        else
        {
            // A rejected edit leaves any earlier valid nickname in place, so registering still
            // sends that one.
            txtError.text = nick.Length < 3 ? "Nickname should be above 2 characters." : IsFirstCharNumber(nick) ?
                              "Nickname can't start with number.": "Nickname is not valid.";
        }
		
    }

    public void BtnOnCancelRegistration()
    {
        BackButtonManager.instance.HideWindow();
    }

    public void BtnRegistation()
    {
        if(!string.IsNullOrEmpty(nickName))
        {
            if(onFormFill != null)
            {
                onFormFill(nickName, avatarIndex);
            }
            BackButtonManager.instance.HideWindow();
        }
    }

    public void BtnOnChangeAvater(int newAvatarIndex)
    {
        avatarIndex = newAvatarIndex;
        // The preview updates immediately; the index is only sent on registration.
        imgAvatar.sprite = AvatarManager.GetNormalSprite(newAvatarIndex);
    }

    private bool IsFirstCharNumber(string text)
    {
        MatchCollection mCol = Regex.Matches(text, @"^\d");
        return mCol.Count > 0 ? true:false;
    } 

    private bool IsContainOnlyAlphaNum(string text)
    {
        MatchCollection mCol = Regex.Matches(text, @"^[A-Za-z0-9\[\]]*$");
        return mCol.Count > 0 ? true : false;
    }

}
