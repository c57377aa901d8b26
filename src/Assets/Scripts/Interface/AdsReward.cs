/*
 * Shows an ad; when it finishes, it grants a 50% gold or experience bonus at random, records the
 * ad time, saves the profile and opens the reward screen, otherwise it returns to the map. The
 * static bonuses are shared until RemoveBonus clears them.
 */
using System;
using Assets.Scripts.Common;
using UnityEngine.Advertisements;

namespace Assets.Scripts.Interface
{
  public class AdsReward: BaseInterface<AdsReward>
  {
    public const float Bonus = 0.5f;

    public static float GoldBonus;
    public static float ExpBonus;

    public UILabel Description;

    public void ShowAds()
    {
      Advertisement.Show(new ShowOptions { resultCallback = ShowResult });
    }

    public static void RemoveBonus()
    {
      GoldBonus = ExpBonus = 0;
    }

    private void ShowResult(ShowResult result)
    {
      if (result != UnityEngine.Advertisements.ShowResult.Finished)
      {
        UI.Navigator.OpenMap();
        return;
      }

      var gold = CRandom.Chance(50);

      GoldBonus = gold ? Bonus : 0;
      ExpBonus = gold ? 0 : Bonus;

      Profile.Instance.AdsTime = DateTime.UtcNow;
      Profile.Instance.Save();

      // The percent shown is 100 × Bonus, so 0.5 shows 50.
      Description.SetLocalizedText(gold ? "%Ads.GoldBonus%" : "%Ads.ExpBonus%", (int) (100 * Bonus));
      UI.Navigator.OpenAdsReward();
    }
  }
}
