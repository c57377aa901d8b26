/*
 * Lets the player browse saved heroes by profile id. Each one is loaded into Profile.Instance to
 * show its dummy and level, and Load opens the map with whichever hero is loaded. Initialize must
 * run before the window opens, with a non-empty list.
 */
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;

namespace Assets.Scripts.Interface
{
  public class LoadHero: BaseInterface<LoadHero>
  {
    public UILabel HeroLevel;
    
    public HeroDummy Dummy;
    public GameButton PreviousButton;
    public GameButton NextButton;

    private System.Collections.Generic.List<int> _profileIds;
    private int _index;
    
    public void Initialize(System.Collections.Generic.List<int> profileIds)
    {
      _profileIds = profileIds;
      _index = 0;
    }

    public override void OnOpen()
    {
      OpenProfile(_index);
    }

    public void ShowPrevious()
    {
      OpenProfile(--_index);
    }

    public void ShowNext()
    {
      OpenProfile(++_index);
    }

    public void Load()
    {
      UI.Navigator.OpenMap();
    }

    private void OpenProfile(int index)
    {
      Profile.Load(_profileIds[index]);
      
      Dummy.Initialize();

      HeroLevel.SetLocalizedText("%LoadHero.HeroLevel%", Profile.Instance.Level);
      
      // These flags keep ShowPrevious and ShowNext within the bounds of the list.
      PreviousButton.Enabled = index > 0;
      NextButton.Enabled = index < _profileIds.Count - 1;
    }
  }
}
