/*
 * Shows a caller-supplied message in a window with two choices: leave to the lobby through Game,
 * or buy. Buying joins a purchase room through TeenPattiStoreInterface and buys product 1 only
 * when the join reports true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LackCoin : MonoBehaviour {

    [SerializeField]
    private Text msgText;
  
    [SerializeField]
    private Button btnLeave;

    [SerializeField]
    private Button btnBuy;

    private void Start()
    {
        btnLeave.onClick.AddListener(() =>
        {
            Game._instance.BtnLobby();
        });

        btnBuy.onClick.AddListener(() =>
        {
            TeenPattiStoreInterface._instance.JoinPurchaseRoom(delegate (bool obj)
            {
                if (obj)
                {
                    TeenPattiStoreInterface._instance.PurchaseProduct(1);
                }
            });
        });
    }

    public void Show(string msg, bool delayed = false)
    {
        // Stopping first means a newer call cancels a pending delayed one, so only the latest
        // message is shown.
        StopAllCoroutines();
        StartCoroutine(_show(msg, delayed));
    }

    private IEnumerator _show(string msg, bool delayed = false)
    {
        yield return new WaitForSeconds(delayed ? 1.5f : 0);
        msgText.text = msg;
        BackButtonManager.instance.ShowWindow(gameObject);
    }

}
