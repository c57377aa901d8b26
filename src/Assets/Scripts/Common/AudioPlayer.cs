/*
 * Singleton that plays music and sound effects through two AudioSources, with volumes taken from
 * Settings. Start applies the volumes and starts looping menu music. PlayEffect can refuse to
 * restart a clip that is still playing, tracking when each clip last started.
 */
using System.Collections.Generic;
using Assets.Scripts.Interface;
using UnityEngine;

namespace Assets.Scripts.Common
{
	public class AudioPlayer : SingleScript<AudioPlayer>
	{
		#region Fields

		public AudioSource EffectsSource;
		public AudioSource MusicSource;

		[Header("Music")]
		public AudioClip MenuMusic;
		public AudioClip BattleMusic;

		[Header("Effects")]
		public AudioClip MeleeHit;
		public AudioClip MeleeCriticalHit;
		public AudioClip ArrowShot;
		public AudioClip ArrowHit;
		public AudioClip ArrowCriticalHit;
		public AudioClip FrosenArrowHit;
		public AudioClip ShieldBlock;
		public AudioClip Miss;
		public AudioClip PowerSkills;
		public AudioClip UseSkillCommon;
		public AudioClip CollectCoins;
		public AudioClip DropCoins;
		public AudioClip LevelUp;
		public AudioClip LocationCompleted;
		public AudioClip LocationFailed;
		public AudioClip TrialPassed;
		public AudioClip IncCharacteristics;
		public AudioClip InventoryActions;
		public AudioClip ShopActions;
		public AudioClip LearnSkill;

		/// <summary>
		/// Unscaled start time of each clip's last play, checked by PlayEffect when single is set.
		/// </summary>
		private readonly Dictionary<AudioClip, float> _played = new Dictionary<AudioClip, float>();

		#endregion

		#region Public Methods and Operators

		public void Start()
		{
			SetVolume();
			PlayMusic(GameMusic.Menu);
		}

		public void PlayEffect(AudioClip clip, bool single = false)
		{
			float time;

			// With single set, a clip 2 seconds long that started 1.5 seconds ago is skipped, and
			// changes to time scale do not affect this check.
			if (single && _played.TryGetValue(clip, out time) && Time.unscaledTime - time < clip.length)
			{
				return;
			}

			_played[clip] = Time.unscaledTime;
			EffectsSource.PlayOneShot(clip);
		}

		public void PlayMusic(GameMusic music)
		{
			MusicSource.clip = music == GameMusic.Menu ? MenuMusic : BattleMusic;
			MusicSource.loop = true;
			MusicSource.Play();
		}

		public void StopMusic()
		{
			MusicSource.Stop();
		}

		public void SetVolume()
		{
			// Settings values are divided by 10, so a setting of 7 gives volume 0.7.
			EffectsSource.volume = SingleScript<Settings>.Instance.EffectsVolume / 10f;
			MusicSource.volume = SingleScript<Settings>.Instance.MusicVolume / 10f;
		}

		#endregion
	}
}
