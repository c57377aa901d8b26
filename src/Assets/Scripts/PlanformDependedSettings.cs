/*
 * Compile-time constants holding the Unity Ads game id and the store page address.
 */
namespace Assets.Scripts
{
    public static class PlanformDependedSettings
    {
        public const string UnityAdsId = "YOUR_UNITY_ADS_GAME_ID";

        public const string StoreLink = "https://play.google.com/store/apps/details?id=com.TapHeroes";
    }
}
