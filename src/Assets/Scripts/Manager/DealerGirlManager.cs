using UnityEngine;
using UnityEngine.UI;

public class DealerGirlManager : MonoBehaviour
{
    [SerializeField]
    DealerGirl[] dealerGirls;//List of dealer girls.

    [SerializeField]
    GameObject uiWindow;//UI window to display button.

    [SerializeField]
    SpriteRenderer dealerGirlSpriteRenderer;//Current used dealer girl sprite renderer.

    [SerializeField]
    GameObject itemPrefab;//Dealer girl item prefab.

    [SerializeField]
    Transform dealerGirlPanel;//Dealer girl panel parent reference.

    public static DealerGirlManager instance;//Static reference.

    void Awake()
    {
        // Only the first instance is kept. Later ones never replace it.
        if (instance == null)
            instance = this;
    }

    void Start () 
    {
        SetupDealerGirlPanel();//To setup dealer girl panel.
	}
   
    public void BtnChangeDealerGirl()//Event handler called when change dealer girl button is clicked.
    {
        // This child path is tied to the window's hierarchy. Reordering its children breaks the
        // lookup.
        uiWindow.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text = Constants.CurrencyString(Game._instance.GetLocalPlayer().money);
        BackButtonManager.instance.ShowWindow(uiWindow);//To show window.
    }

    public void UpdateDealerGirl(string dealerGirlId)//To update dealerGirl.
    {
        dealerGirlSpriteRenderer.sprite = GetDealerGirl(dealerGirlId).sprite;//Update dealer girl.      
    }

    public DealerGirl GetDealerGirl(string id)
    {
        // An unknown id gives the first girl, not null. An empty array throws here.
        DealerGirl dealerGirl = dealerGirls[0];
        for(int i = 0; i < dealerGirls.Length; i++)
            if(dealerGirls[i].id == id)
            {
                dealerGirl = dealerGirls[i];
                break;
            }
        return dealerGirl;
    }

    void ChangeDealerGirl(int index)
    {
        Game._instance.BtnChangeDealerGirl(dealerGirls[index].id, dealerGirls[index].price);
    }

    void SetupDealerGirlPanel()
    {
        for(int i = 0; i < dealerGirls.Length; i++)//Iterate all dealer girls.
        {
            GameObject item = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity) as GameObject;//Instantiate item prefab.
            item.transform.SetParent(dealerGirlPanel, false);//Parent to dealer girl panel.

            item.transform.GetChild(0).GetComponent<Image>().sprite = dealerGirls[i].sprite;//Set avatar image.
            // The shown price is price times the gift grid, while ChangeDealerGirl passes the
            // unmultiplied price.
            item.transform.GetChild(1).GetComponent<Text>().text = (Grid.GetGiftGrid()*dealerGirls[i].price).ToString();

            item.GetComponent<Button>().onClick.AddListener(() => { 
				// The sibling index is read at click time. It matches dealerGirls only while the
				// panel holds nothing but these items, in creation order.
				ChangeDealerGirl(item.transform.GetSiblingIndex());
			});//Attach event handler on item's btn.
            // Reset after parenting, because the item's scale may change under the panel's scale.
            item.transform.localScale = Vector3.one;
        }
    }
}
