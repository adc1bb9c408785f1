/*
 * A button that starts an in-app purchase of its configured sku through OpenIAB.
 */
using UnityEngine;

public class ShopBuyItem : ButtonBase {
    public string sku;

    protected override void ExecuteButtonAction()
    {
        OnePF.OpenIAB.purchaseProduct(sku, string.Empty);
    }
}
