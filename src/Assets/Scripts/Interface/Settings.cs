/*
 * Keeps two sound volumes in PlayerPrefs, each from 0 to 10 and read as 5 when unset. Each toggle
 * steps its volume up by one and wraps from 10 back to 0. Refresh relabels both buttons and tells
 * AudioPlayer to reapply volume. Apply writes the prefs to disk and navigates back.
 */
using System;
using Assets.Scripts.Common;

namespace Assets.Scripts.Interface
{
	public class Settings : BaseInterface<Settings>
	{
		public GameButton EffectsButton;
		public GameButton MusicButton;
		
		private const string EffectsKey = "SoundSettings.Effects";
		private const string MusicKey = "SoundSettings.Music";

		public int EffectsVolume
		{
			get { return UnityEngine.PlayerPrefs.HasKey(EffectsKey) ? UnityEngine.PlayerPrefs.GetInt(EffectsKey) : 5; }
		}

		public int MusicVolume
		{
			get { return UnityEngine.PlayerPrefs.HasKey(MusicKey) ? UnityEngine.PlayerPrefs.GetInt(MusicKey) : 5; }
		}

		public override void OnOpen()
		{
			Refresh();
		}

		public void TweenEffects()
		{
			// For example 4 becomes 5, and 10 becomes 0, which shows as Off.
			UnityEngine.PlayerPrefs.SetInt(EffectsKey, EffectsVolume < 10 ? EffectsVolume + 1 : 0);
			Refresh();
		}
		
		public void TweenMusic()
		{
			UnityEngine.PlayerPrefs.SetInt(MusicKey, MusicVolume < 10 ? MusicVolume + 1 : 0);
			Refresh();
		}
		
		public void Apply()
		{
			// SetInt values are already readable before this call; Save writes them to storage.
			UnityEngine.PlayerPrefs.Save();
			UI.Navigator.Back();
		}
		
		private void Refresh()
		{
			// A zero volume shows the Off text instead of the number.
			EffectsButton.Text.SetLocalizedText(string.Format("%SoundSettings.Effects%: {0}", EffectsVolume == 0 ? "%SoundSettings.Off%" : Convert.ToString(EffectsVolume)));
			MusicButton.Text.SetLocalizedText(string.Format("%SoundSettings.Music%: {0}", MusicVolume == 0 ? "%SoundSettings.Off%" : Convert.ToString(MusicVolume)));
			
			AudioPlayer.Instance.SetVolume();
		}
	}
}
