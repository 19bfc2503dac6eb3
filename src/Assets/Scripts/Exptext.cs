/*
 * On start, parses the serialized json string with MiniJSON and logs each entry of its "data"
 * array: the nested user's name and id, then the entry's score read as an int.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Exptext : MonoBehaviour {
	[SerializeField]
	private float exp;
	[SerializeField]
	private int level;
	[SerializeField]
	private float expForNextLevel;
	[SerializeField]
	private float expReqForNextLevel;
	[SerializeField]
	private int nextLevel;
	[SerializeField]
	private RectTransform expFill;
	[SerializeField]
	private string json;

	void Start() 
	{
		Hashtable returnData = MiniJSON.jsonDecode(json) as Hashtable;
		ArrayList array = returnData["data"] as ArrayList;
		foreach (Hashtable child in array)
		{
			Debug.Log(((Hashtable)child["user"])["name"].ToString());
			Debug.Log(((Hashtable)child["user"])["id"].ToString());
			// int.Parse throws when the score's text is not a whole number.
			Debug.Log((int.Parse(child["score"].ToString())));
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
