/*
 * Stand-in for the in-app billing plugin's listener interface (IPurchaseEventListener).
 * PurchaseManager answers through these callbacks on the scripts of the registered GameObject.
 */
public interface IPurchaseEventListener
{
	void onPurchaseSetupFailed();
	void onPurchaseFailed(string _sku);
	void onConsumeFailed(string _sku);
	void onPurchaseSuccessful(string _sku);
	void onRestoreSuccessful(string _skus);
	void onRestoreFailed();
}
