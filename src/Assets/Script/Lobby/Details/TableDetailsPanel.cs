/*
 * Shows this panel by activating its GameObject if it is inactive.
 */
using UnityEngine;

public class TableDetailsPanel : MonoBehaviour 
{
	public PopUp popUp;

	public void ShowTableDetails()
	{
		if(!(gameObject.activeSelf))
			gameObject.SetActive(true);
	}
}
