using UnityEngine;

public class Handtest : MonoBehaviour {
	[SerializeField]
	private Texture2D texture;
	// Use this for initialization
	void Start () {
		
		string fileName = Application.persistentDataPath + "/" + "profilepic.png";
		
		if(System.IO.File.Exists(fileName))
		{
			byte[] bytes = System.IO.File.ReadAllBytes(fileName);
			texture = new Texture2D(128,128);
			texture.LoadImage(bytes);
		}
		else
		{
			System.IO.File.WriteAllBytes(fileName, texture.EncodeToPNG());
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
