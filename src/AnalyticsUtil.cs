/*
 * Static wrappers that report game, ad, Trove and achievement events to Unity Analytics. Each
 * method makes one AnalyticsEvent call with mostly fixed arguments.
 */
using UnityEngine;
using UnityEngine.Analytics;

public static class AnalyticsUtil
{
    public static void GameOpened()
    {
        AnalyticsEvent.Custom("Game Opened");
    }

    public static void GameStarted()
    {
        AnalyticsEvent.GameStart();
    }

    public static void AdCompleted()
    {
        // The false argument marks the ad as not rewarded, and the network is always Unity Ads;
        // AdSkipped below reports the same way.
        AnalyticsEvent.AdComplete(false, AdvertisingNetwork.StandardUnityAds);
    }

    public static void AdSkipped()
    {
        AnalyticsEvent.AdSkip(false, AdvertisingNetwork.StandardUnityAds);
    }

    public static void TroveOpened()
    {
        AnalyticsEvent.StoreOpened(StoreType.Soft);
    }

    public static void ItemPurchased(ItemData _data)
    {
        // Logs a soft-currency acquisition of one unit from the Trove, with the item's name and
        // its type as text.
        AnalyticsEvent.ItemAcquired(AcquisitionType.Soft, "Trove", 1, _data.itemName, _data.itemType.ToString());
    }

    public static void AchievementsOpened()
    {
        AnalyticsEvent.Custom("Achievement Menu Opened");
    }

    public static void AchievementAcquired(AchievementData _data)
    {
        AnalyticsEvent.AchievementUnlocked(_data.achievementName);
    }
}
