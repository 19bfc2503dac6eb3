/*
 * Animates an integer amount shown in either a UI Text or a TextMesh, chosen by isGUI. The current
 * value is parsed from the text after stripping the rupee sign and commas. Tween records the
 * start, target and time, and Update lerps between them each frame, writing values through
 * Constants.CurrencyString until the duration elapses.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmoothText : MonoBehaviour
{
	public bool isGUI; // to handle text mesh and ui itext
	private TextMesh textMesh;
	private Text uiText;

	private int currentValue;
	private int targetedValue;
	private float duration;
	private float startTime;
	private bool isTweening;

	string txtString
	{
		get
		{
			return isGUI ? uiText.text : textMesh.text;
		}
		set
		{
			if(isGUI)
			{
				uiText.text = value;
			}
			else
			{
				textMesh.text = value;
			}
		}
	}
	void Awake()
	{
		if (isGUI)
		{
			uiText = GetComponent<Text>();
		}
		else
		{
			textMesh = GetComponent<TextMesh>();
		}

		if(txtString != null)
		{
			string curAmt = txtString.Replace("₹", string.Empty);
			curAmt = curAmt.Replace(",", string.Empty);
			int.TryParse(curAmt,out currentValue);
		}
	}

	void Update()
	{
		if (isTweening)
		{
			// Clamping t to duration makes the equality check below succeed on the final frame.
			float t = Mathf.Min (Time.time - startTime, duration);
			txtString = Constants.CurrencyString((int)Mathf.Lerp (currentValue, targetedValue, t / duration));
			if (t == duration)
			{
				txtString = Constants.CurrencyString(targetedValue);
				currentValue =  targetedValue;;
				isTweening = false;
			}
		}
	}
	public void TweenAmount(int amount,float time=1f)
	{
		if (isGUI && uiText == null)
			return;

		if (!isGUI && textMesh == null)
			return;

		string curAmt = txtString.Replace("₹", string.Empty);
		curAmt = curAmt.Replace(",", string.Empty);
		int.TryParse(curAmt,out currentValue);

		if ( currentValue == amount)
			return;

		// Amounts above 2,000,000,000 are shown at that cap at once, with no tween.
		if( amount > 2000000000)
		{
			txtString = Constants.CurrencyString(2000000000);
			return;
		}
		Tween(currentValue, amount, time);
	}

	public void TweenAmountBy(int amount,float time=1f)
	{
		// Starts from the cached currentValue rather than re-reading the text.
		Tween(currentValue, currentValue + amount, time);
	}

	public void SetAmount(int amount)
	{
		// Writes plain digits without currency formatting; currentValue is not changed here.
		txtString = amount.ToString();
	}

	public int GetAmount()
	{
		int amount = 0;
		if (int.TryParse (txtString.Replace("₹", string.Empty).Replace(",", string.Empty), out amount))
			return amount;
		return 0;
	}
	void Tween( int curAmt,int targetAmt , float duration)
	{
		currentValue = curAmt;
		targetedValue =  targetAmt; ;
		this.duration = duration;
		
		startTime = Time.time;
		isTweening = true;
	}
}
