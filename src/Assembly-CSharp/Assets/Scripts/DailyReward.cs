/*
 * Runs a once-a-day coin reward panel. Its state is the PlayerProfile.RewardRecieved flag plus a
 * next-reset time kept through PlayerPrefsManager. Before the reward is claimed, BtnOk tells the
 * server, plays the coin animation and stores the next IST midnight. After that, the panel shows a
 * countdown from the UpdateTimer coroutine. Once the reset time has passed, opening the panel asks
 * the server to check the bonus instead of showing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyReward : MonoBehaviour {

    [SerializeField]
    private Text txtRewardMsg;

    [SerializeField]
    private Text txtTimeRemaining;

    [SerializeField]
    private CoinStackAnimation coinStackAnimation;

    [HideInInspector]
    public int rewardAmount;

    void Start ()
    {
        Debug.Log("reward Recieved: " + PlayerProfile.RewardRecieved);
        // A claimed reward whose reset time is still ahead gets a live countdown; otherwise the
        // label just reads Ready.
        if (PlayerProfile.RewardRecieved)
        {
            if (GetRemainingSeconds() <= 0)
            {
                txtTimeRemaining.text = "Ready";
            }
            else
            {
                StartCoroutine(UpdateTimer());
            }
        }
        else
        {
            txtTimeRemaining.text = "Ready";
        }
    }

    public void ShowDailyRewardPanel()
    {
        if (PlayerProfile.RewardRecieved)
        {
            if (GetRemainingSeconds() <= 0)
            {
                // The wait is over, so the panel is not opened here and the server is asked to
                // check the daily bonus.
                Lobby.instance.SendMessageToServer("CheckDailyBonus");
            }
            else
            {
                coinStackAnimation.ResetCoinStack();
                BackButtonManager.instance.ShowWindow(gameObject);
            }
        }
        else
        {
            rewardAmount = PlayerPrefs.GetInt("RewardAmount", 10000);
            SetRewardWindow(rewardAmount);
            BackButtonManager.instance.ShowWindow(gameObject);
        }
    }

    public void HideDailyRewardPanel()
    {
        BackButtonManager.instance.HideWindow();
    }

    public void BtnOk()
    {
        if (PlayerProfile.RewardRecieved)
        {
            HideDailyRewardPanel();
            if (PlayerProfile.RewardRecieved)
            {
                StartCoroutine(UpdateTimer());
            }
        }
        else
        {
            Lobby.instance.SendMessageToServer("RewardRecieved");
            ShowRewardRecievedAnimation();
            // Stores the next IST midnight as the reset time that GetRemainingSeconds and
            // UpdateTimer count down to.
            PlayerPrefsManager.SetRewardReceivedAt(ISTDateTime.Tomorrow12AM.ToString());
        }
    }

    public void ShowRewardRecievedAnimation()
    {
        // Set before SetPlayerDetails is sent, so the refreshed details and later calls to this
        // class see the reward as claimed.
        PlayerProfile.RewardRecieved = true;
        GameObject.Find("Main Camera").SendMessage("SetPlayerDetails");
        coinStackAnimation.StartAnimation();
    }

    private void SetRewardWindow(int rewardAmount)
    {
        if (!PlayerProfile.RewardRecieved)
        {
            txtRewardMsg.text = "<size=80><b>" + Constants.CurrencyString(rewardAmount) + "</b></size>";
        }
    }

    private int GetRemainingSeconds()
    {
        DateTime nextDayResetTime = PlayerPrefsManager.GetRewardRecievedTime();
        TimeSpan interval = nextDayResetTime - ISTDateTime.Now;
        // Positive while waiting, and zero or negative once the reset time has passed; a reset at
        // 12AM with the time now 9PM gives 10800.
        return (int)interval.TotalSeconds;
    }

    private IEnumerator UpdateTimer()
    {
        DateTime timeNextDay = PlayerPrefsManager.GetRewardRecievedTime();
        TimeSpan remainingTime = timeNextDay - ISTDateTime.Now;

        while (remainingTime.TotalSeconds > 0)
        {
            remainingTime = timeNextDay - ISTDateTime.Now;
            txtRewardMsg.text = string.Format("<size=44>Ready in:</size>\n\n\n<size=64><b>{0}Hr : {1}Min: {2}Sec</b></size>", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);

            // Counts are truncated, so anything under two hours falls to minutes: with 1h30m left,
            // (int)TotalHours is 1, which fails this test, and the label shows 90 mins.
            if ((int)remainingTime.TotalHours > 1)
            {
                txtTimeRemaining.text = ((int)remainingTime.TotalHours) + " hrs";
            }
            else if ((int)remainingTime.TotalMinutes > 1)
            {
                txtTimeRemaining.text = ((int)remainingTime.TotalMinutes) + " mins";
            }
            else if ((int)remainingTime.TotalSeconds > 0)
            {
                txtTimeRemaining.text = ((int)remainingTime.TotalSeconds) + " secs";
            }
            else
            {
                txtTimeRemaining.text = "Ready";
            }

            yield return new WaitForSeconds(1f);
        }
    }

}
