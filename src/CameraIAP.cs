/*
 * Turns a store purchase into fun points. BuyProduct hands the product id to Store.Purchase with
 * OnPurchaseDone as the callback. OnPurchaseDone adds the pack's reward from RewardOf to
 * StaticRepository.FunPoints, but only when the purchase was paid and the id is one of the four
 * points packs.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Buys fun points through the store: a paid purchase of a points pack adds its reward to the
/// balance.
/// </summary>
public class CameraIAP : MonoSingleton<CameraIAP>
{
    public void BuyProduct(string productId)
    {
        Store.Purchase(productId, OnPurchaseDone);
    }

    private static void OnPurchaseDone(string productId, bool paid)
    {
        if (!paid)
        {
            Debug.Log("Purchase of " + productId + " was not paid; no points added.");
            return;
        }

        // RewardOf gives 0 for any id outside the four packs, so 0 means the product is not a
        // points pack. For example, IAPProducts.Pay3 adds 35 points.
        int reward = RewardOf(productId);
        if (reward == 0)
        {
            Debug.Log("Purchase of " + productId + " is not a points pack; no points added.");
            return;
        }

        StaticRepository.FunPoints += reward;
        Debug.Log("Purchase of " + productId + " paid: " + reward + " points added.");
    }

    private static int RewardOf(string productId)
    {
        switch (productId)
        {
            case IAPProducts.Pay1:
                return StaticRepository.rewardPay1;
            case IAPProducts.Pay3:
                return StaticRepository.rewardPay3;
            case IAPProducts.Pay5:
                return StaticRepository.rewardPay5;
            case IAPProducts.Pay9:
                return StaticRepository.rewardPay9;
            default:
                return 0;
        }
    }
}
