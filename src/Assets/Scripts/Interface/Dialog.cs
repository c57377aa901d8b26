/*
 * Plays a scripted conversation between the hero and other characters over a background, one
 * localized line at a time. Initialize places the hero, spawns one character per entry in the
 * dialog parameters and shows the first line. NextMessage then advances through the keys
 * %Dialogs.{Id}.{n}% until none remain. In the dialog with Id "Bum" the last line offers a choice:
 * No shows a refusal line, while Yes opens an external page and OnApplicationPause, on return, may
 * give a one-time item. OnClose cancels scheduled tasks and destroys the spawned characters.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Assets.Scripts.Behaviour;
using Assets.Scripts.Common;
using Assets.Scripts.Data;
using Assets.Scripts.Database;
using UnityEngine;

namespace Assets.Scripts.Interface
{
  public class Dialog: BaseInterface<Dialog>
  {
    public HeroDummy Hero;
    public List<EnemyDummy> Characters;
    public Transform Ground;
    public UITexture Background;
    public GameButton NextButton, EndButton;
    public GameObject ChooseButtons;
    public UILabel Message;
    
    private DialogParams _dialogParams;
    private int _index;
    
    private bool _ranking;
    private DateTime _time;

    public void Initialize(DialogParams dialogParams)
    {
      _dialogParams = dialogParams;
      _index = 0;

      if (dialogParams.Background == null)
      {
        Background.mainTexture = UI.Battle.Background.mainTexture;
        Background.transform.position = UI.Battle.Background.transform.position;
      }
      else
      {
        Background.mainTexture = dialogParams.Background;
      }
      
      Hero.transform.localPosition = Constants.HeroPosition;
      Hero.Initialize();

      Characters = new List<EnemyDummy>();
      // CharacterPositions is indexed in step with Characters, so it needs at least as many
      // entries.
      for (var i = 0; i < dialogParams.Characters.Count; i++)
      {
        CreateCharacter(Enemies.GetParams(dialogParams.Characters[i].EnemyParams.Id, 1), dialogParams.CharacterPositions[i]);
      }
      
      NextMessage();
    }

    public override void OnClose()
    {
      TaskScheduler.Kill(Id);
      
      foreach (var character in Characters)
      {
        Destroy(character.gameObject);
      }
    }

    public void OnApplicationPause(bool pause)
    {
      // This acts only on resume (pause is false) and only after Yes has set _ranking. The flag is
      // cleared at the end, so each Yes is handled once.
      if (pause || !_ranking) return;

      // The reward is given only if at least 5 seconds passed since Yes; a shorter absence falls
      // through to the No line.
      if ((DateTime.Now - _time).TotalSeconds >= 5)
      {
        // The Feedback tag makes the TravelerRing reward one-time per profile; any later success
        // only shows the Nothing line.
        if (Profile.Instance.Tags.Contains("Feedback"))
        {
          Message.SetLocalizedText("%Dialogs.Bum.Nothing%");
        }
        else
        {
          Profile.Instance.Items.Add(new MemoItem("TravelerRing"));
          Profile.Instance.Tags.Add("Feedback");
          
          Message.SetLocalizedText("%Dialogs.Bum.Yes%");
        }
        
        NextButton.SetActive(false);
        EndButton.SetActive(true);
        ChooseButtons.SetActive(false);
      }
      else
      {
        No();
      }

      _ranking = false;
    }

    public void NextMessage()
    {
      var text = Localization.Get(string.Format("%Dialogs.{0}.{1}%", _dialogParams.Id, _index++));
      // Each line carries a speaker tag such as {2}. That tag gives speaker 2; it is stripped from
      // the text and the bubble goes above Characters[1], while {0} means the hero. A line with no
      // tag makes int.Parse throw.
      var speaker = int.Parse(new Regex(@"\{(?<speaker>\d+)\}").Match(text).Groups["speaker"].Value);
      text = text.Replace("{" + speaker + "}", null);

      Message.transform.position = speaker == 0 ? Hero.Nodes[UIWidget.Pivot.Top] : Characters[speaker - 1].Nodes[UIWidget.Pivot.Top];
      
      Message.SetText(text);

      // _index was already incremented above, so this checks whether the following line's key
      // exists.
      var nextMessage = Localization.Exists(string.Format("%Dialogs.{0}.{1}%", _dialogParams.Id, _index));
      var choose = _dialogParams.Id == "Bum";

      NextButton.SetActive(nextMessage);
      EndButton.SetActive(!nextMessage && !choose);
      ChooseButtons.SetActive(!nextMessage && choose);
    }

    public void No()
    {
      var text = Localization.Get("%Dialogs.Bum.No%");
      
      Message.SetText(text);

      NextButton.SetActive(false);
      EndButton.SetActive(true);
      ChooseButtons.SetActive(false);
    }

    public void Yes()
    {
      if (_dialogParams.Characters.Count == 1 && _dialogParams.Characters[0].EnemyParams.Id == "Bum")
      {
        _ranking = true;
        _time = DateTime.Now;
        Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
      }
    }
    
    private void CreateCharacter(EnemyParams enemyParams, Vector2 position)
    {
      var character = PrefabsHelper.Instantiate("EnemyDummy", Ground).GetComponent<EnemyDummy>();

      character.transform.localPosition = position;
      character.transform.localScale = Constants.UnitScale * Vector3.one;

      character.Initialize(enemyParams, (int) position.y);
      
      if (character.transform.position.x < 0f)
      {
        character.Animation.Parts[0].Texture.flip = UIBasicSprite.Flip.Horizontally;
      }

      Characters.Add(character);

      // The stand animation starts after a random delay of CRandom.GetRandom(0, 1000) / 1000
      // seconds, which staggers the characters. The task is tagged with Id so that OnClose can
      // kill it.
      TaskScheduler.CreateTask(() => character.Animation.PlayStand(), Id, CRandom.GetRandom(0, 1000) / 1000f);
    }
  }
}
