using UnityEngine.SceneManagement;

public class LevelManager
{
	private static string previousLevelName = string.Empty;

	public static string PreviousLevelName//Scene that was active before the last load.
	{
		get { return previousLevelName; }
	}

	public static void LoadLevel( string scene )
	{
		previousLevelName = SceneManager.GetActiveScene().name;
		SceneManager.LoadScene( scene );
	}
}
