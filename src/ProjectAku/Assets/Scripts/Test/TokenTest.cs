/*
 * Logs Start, Try, Finally and Start2 in that order, since finally runs even when the try block
 * returns.
 */
using UnityEngine;

public class TokenTest : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		Debug.Log ("Start");
		Test ();
		Debug.Log ("Start2");
	}

	void Test ()
	{
		try {
			Debug.Log ("Try");
			return;
		} catch (System.Exception ex) {
			Debug.Log (ex.Message);
		} finally {
			Debug.Log ("Finally");
		}
		Debug.Log ("Test");
	}

}
