using System;
using UnityEngine.UI;

//an in-app product on the market page
[Serializable]
public class Product
{
    public string productId;
    public MarketManager.ItemTypes itemType;
    public int moneyToAdd;
    public Text priceText;
    public Button buyButton;
}
