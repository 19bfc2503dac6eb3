using UnityEngine;
using UnityEngine.UI;

//The chaal amount and its raise (+) / call (-) buttons; Game and Tournament send it messages.
public class BetManager : MonoBehaviour
{
	public static BetManager instance;

	[SerializeField]
	private Text txtAmount;
	[SerializeField]
	private Button btnRaise;
	[SerializeField]
	private Button btnCall;

	/// <summary>
	/// int.MaxValue leaves the shown amount uncapped until SetMaxStake is called.
	/// </summary>
	private int maxStake = int.MaxValue;

	void Awake()
	{
		instance = this;
	}

	public void SetMaxStake(int stake)
	{
		maxStake = stake;
	}

	void Raise()
	{
		btnRaise.interactable = false;
		btnCall.interactable = true;
	}

	void Call()
	{
		btnRaise.interactable = true;
		btnCall.interactable = false;
	}

	void SetAmount(int amount)
	{
		// Shows at most maxStake: with maxStake 5000, an amount of 8000 is displayed as 5000.
		txtAmount.text = Constants.ShortCurrencyString(Mathf.Min(amount, maxStake));
	}

	//stake is at its maximum: no raise
	void MaxStake()
	{
		btnRaise.interactable = false;
	}

	//not enough money to raise
	void DisableRaise()
	{
		btnRaise.interactable = false;
	}
}
