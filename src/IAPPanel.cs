using UnityEngine;

public class IAPPanel : MonoBehaviour {

    public GameObject unlockButton;
    public UILabel currencyLabel;
    public UILabel priceLabel;
    public string productId;

	// Use this for initialization
	void Start () {
        //only display if we are aware of the item
        if (GoogleIABListener.items.ContainsKey(productId))
        {
            // The unlock button stays hidden unless the store listing for productId has loaded.
            // Price and currency are shown as the store reports them.
            GoogleIABItem item = GoogleIABListener.items[productId];
            priceLabel.text = item.price.ToString();
            currencyLabel.text = item.currency;
            unlockButton.SetActive(true);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
