using UnityEngine;

//Logs only inside the Unity editor.
public static class EditorDebug
{
	public static void Log( object message )
	{
#if UNITY_EDITOR
		Debug.Log( message );
#endif
	}
}
