/*
 * Breaks an amount into chip denominations and shows them as a pile that tweens to the table.
 * SetTokenForAmount counts chips per denomination in tokenList. CreateToken then builds one head
 * object with a labelled child per denomination, and MoveTokenToTable tweens that head to
 * endPoint. Each pile's tween is kept so that MovePileOfToken can later send all piles to one
 * spot.
 */
using UnityEngine;
using System.Collections.Generic;

public class TokenManager : MonoBehaviour 
{

	private const float ZINCREMENT = 0.002f;
	public GameObject tokenHead;
	public GameObject tokenPreafab;
	
	/// <summary>
	/// Denominations in ascending order; the index is the token type, which also picks the colour
	/// and the slot in the two arrays below.
	/// </summary>
	private int[] tokenRange = new int[]{2,10,50,100,500,1000}; 
	private Color[] tokenColor = new Color[]{Color.white, Color.red, Color.yellow, Color.green, Color.blue, Color.cyan}; 
	private Vector3[] tokenPosition = new Vector3[]{new Vector3(-0.5f,0f,0f),new Vector3(0f,0f,0f),new Vector3(0.5f,0f,0f), 
								 new Vector3(-0.5f,0.5f,0f), new Vector3(0f,0.5f,0f), new Vector3(0.5f,0.5f,0f)};
	
	/// <summary>
	/// Maps token type to the count of that chip; it is filled by AddTokenToList and emptied after
	/// each pile is built.
	/// </summary>
	private Dictionary<int,int> tokenList = new Dictionary<int,int>();
	
	private GameObject tokenObject;
	private Vector3 startingPoint ;
	public Vector3 endPoint;
	private float currentZ;
	
	private List<TokenTween> tokensheadList = new List<TokenTween>();
	
	public static TokenManager _instance;
	
	void Start()
	{
		if(_instance == null)
			_instance = this;
	}
	public void SetTokenForAmount(int amount,Vector3 position)
	{
		int tempAmount = amount;
		startingPoint = new Vector3(position.x,position.y,0f);
		// Greedy split: for example, 165 gives 100, 50, 10, 2, 2, and the remaining 1, which is
		// below the smallest chip, is dropped.
		while(tempAmount >= tokenRange[0])
		{
			int type = GetMaxValueToken(tempAmount);
			tempAmount = tempAmount - tokenRange[type];
			AddTokenToList(type);
		}
		CreateToken();
	}
	void AddTokenToList(int tokenType)
	{
		if(tokenList.ContainsKey(tokenType))
		{
			tokenList[tokenType]++;
		}
		else
		{
			tokenList.Add(tokenType, 1);
		}
	}
	int GetMaxValueToken(int amount)
	{
		int i = 0;
		if(amount > tokenRange[tokenRange.Length-1])
		{
			return  tokenRange.Length-1;
		}
		// Finds the band from tokenRange[i] up to tokenRange[i+1]; if no band matches, as for
		// exactly 1000, i ends at the last index.
		for(i = 0 ; i < tokenRange.Length-1 ; i++)
		{
			if(amount >= tokenRange[i] && amount < tokenRange[i+1])
			{
				break;
			}
		}
		return i;
	}
	void CreateToken()
	{
		tokenObject = Instantiate(tokenHead, startingPoint, Quaternion.identity) as GameObject;
		
		foreach(KeyValuePair<int,int> pair in tokenList)
		{
			GameObject obj = Instantiate(tokenPreafab,new Vector3(0,0,currentZ),Quaternion.identity) as GameObject;
			obj.GetComponent<SpriteRenderer>().color = tokenColor[pair.Key];
			obj.transform.GetChild(0).GetComponent<TextMesh>().text = pair.Value.ToString();
			obj.transform.parent = tokenObject.transform;
			obj.transform.localPosition = tokenPosition[pair.Key];
		}
		// Each pile gets a larger z than the previous one, so stacked piles keep a fixed order.
		currentZ += ZINCREMENT;
		tokenList.Clear();
		MoveTokenToTable();
	}
	
	void MoveTokenToTable()
	{
		Vector3 emPoint = new Vector3(endPoint.x, endPoint.y, currentZ);
		tokensheadList.Add(tokenObject.GetComponent<TokenTween>());
		tokenObject.GetComponent<TokenTween>().StartTween(startingPoint, emPoint,new Vector3(3f,3f,3f),new Vector3(0f,0f,0f), 0.5f, null);
		tokenObject = null;
	}
	public void MovePileOfToken(Vector2 position)
	{
		foreach(TokenTween tween in tokensheadList)
		{
			tween.gameObject.SetActive(true);
			tween.StartTween(tween.transform.position, new Vector3(position.x, position.y, currentZ), new Vector3(1f,1f,1f), new Vector3(1f,1f,1f),0.5f,null);
		}
		currentZ = 0;
	}
	public void ClearTokenList()
	{
		tokensheadList.Clear();
	}
	
}
