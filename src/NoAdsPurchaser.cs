using UnityEngine;

// 광고 지우기 구매
public class NoAdsPurchaser : MonoBehaviour
{
    private const string no_ads_product_id = "no_ads";

    // The buy button in the no-ads window calls this.
    public void BuyNoAds()
    {
        // Already owned; the window does not open then.
        if (GameManager.Instance.isNoAdsActive)
            return;

        Store.Purchase(no_ads_product_id, PurchaseCallBack);
    }

    // Private, so no button can report a purchase as paid.
    void PurchaseCallBack(bool paid)
    {
        // A cancelled or failed purchase changes nothing.
        if (!paid)
            return;

        GameManager.Instance.isNoAdsActive = true;
        ES2.Save(GameManager.Instance.isNoAdsActive, "isNoAdsActive");

        // UIController closes the no-ads window on this event.
        GameManager.Instance.PostNotification(EVENT_TYPE.NO_ADS_ACTIVATE, this);
    }
}
