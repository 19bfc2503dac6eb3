/*
 * Store scene screen: on start it joins the purchase room and fills nine price labels. Purchases
 * and navigation go through TeenPattiStoreInterface.
 */
using UnityEngine;
using UnityEngine.UI;

public class Store : MonoBehaviour
{
    public Text[] itemPriceLabels;

    void Awake()
    {
    }

    void Start()
    {
        TeenPattiStoreInterface._instance.JoinPurchaseRoom(null);
        SetItemsPrice();
    }

    public void BtnBack()
    {
        if (TeenPattiStoreInterface._instance.isPurchasing) return;

        LevelManager.LoadLevel("MainMenu");
    }

    public void BtnPurchaseProduct(int itemIndex)
    {
        TeenPattiStoreInterface._instance.PurchaseProduct(itemIndex);
    }

    private void SetItemsPrice()
    {
        // Indices 1 to 9 match StoreManager.GetItemId, so itemPriceLabels needs at least nine
        // entries.
        for (int i = 0; i < 9; i++)
        {
            itemPriceLabels[i].text = TeenPattiStoreInterface._instance.GetItemPrice(StoreManager.GetItemId(i + 1));
        }
    }
}
