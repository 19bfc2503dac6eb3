/*
 * Holds a name, an invite id and a URL string, all set by the constructor.
 */
using UnityEngine;

public class InvitableFriend 
{
    private string name;
    private string inviteId;
    private string stringUrl;

    public InvitableFriend(string n,string iId , string sUrl)
    {
        name = n;
        inviteId = iId;
        stringUrl = sUrl;
    }
}
