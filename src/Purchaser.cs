using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchase of the ad removal, one non-consumable product. A purchase or a restore of it
/// calls purchasedRemoveAds on the manager; a failed or cancelled purchase changes nothing.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    public BakingCatManager _gM;
    public string removeAdsId = "removeads"; // 광고 제거 상품 아이디

    IStoreController storeController;
    IExtensionProvider storeExtensions;

    void Start() // 스토어 초기화
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(removeAdsId, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        storeExtensions = extensions;
    }

    public void BuyNonConsumable() // 광고 제거 구매
    {
        storeController.InitiatePurchase(removeAdsId);
    }

    public void RestorePurchases() // 구매 복원
    {
        storeExtensions.GetExtension<IAppleExtensions>().RestoreTransactions((bool result) =>
        {
            Debug.Log("RestorePurchases finished: " + result);
        });
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) // 구매 성공 (복원 포함)
    {
        if (args.purchasedProduct.definition.id == removeAdsId)
        {
            _gM.purchasedRemoveAds();
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) // 구매 실패, 취소
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
    }
}
