/// <summary>
/// Sends purchases and restores to IAPAndroid only when it reports billing support; otherwise both
/// calls do nothing and raise no event. Readiness comes straight from that billing check. Awake and
/// OnDestroy only defer to the base singleton handling, and this class raises no success events
/// itself.
/// </summary>
public class IDInAppManagerAndroid : IDInAppManager
{
	/**********************************************************************/
	protected override void Awake()
	{
		base.Awake();
		if (this == IDInAppManager.singleton)
		{
		}
	}
	
	/**********************************************************************/
	protected override void OnDestroy()
	{
		if (this == IDInAppManager.singleton)
		{
		}
		base.OnDestroy();	
	}
	
	/**********************************************************************/
	public override void PurchaseProduct(string strProductID)
	{
		if (IsShopReady())
		{
            IAPAndroid.instance.purchase(strProductID);
		}
	}
	
	/**********************************************************************/
	public override bool IsShopReady()
	{
        return IAPAndroid.instance.isBillingSupported();
    }
	
	/**********************************************************************/
	public override void RestoreCompletedTransactions()
	{
		if (IsShopReady())
		{
            IAPAndroid.instance.restorePurchases();
        }
	}
}
