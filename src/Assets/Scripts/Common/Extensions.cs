/*
 * Extension helpers for strings, transforms, labels and components, plus rounding to a power of
 * ten.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Common
{
	public static class Extensions
	{
		#region Public Methods and Operators

		public static bool IsNull(this string value)
		{
			// Empty strings count as null here.
			return string.IsNullOrEmpty(value);
		}

		public static T ToEnum<T>(this string value)
		{
			// Throws when the text doesn't match a member of T.
			return (T) Enum.Parse(typeof(T), value);
		}

		public static string Asign(this string format, params object[] args)
		{
			return string.Format(format, args);
		}

		public static void Clear(this Transform transform)
		{
			foreach (Transform child in transform)
			{
				// Destroy is deferred, so the children remain until the end of the frame.
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}

		public static int ZeroRound(int value, int demicals)
		{
			var power = Math.Pow(10, demicals);

			// Rounds to a multiple of 10^demicals, with halves rounded away from zero: 1234 with 2
			// gives 1200, and 1250 gives 1300.
			return (int) (Math.Round(value / power, MidpointRounding.AwayFromZero) * power);
		}

		public static int ZeroRound(this float value, int demicals)
		{
			return ZeroRound((int) Math.Round(value), demicals);
		}

		public static void SetText(this UILabel label, int value)
		{
			label.text = Convert.ToString(value);
		}

		public static void SetText(this UILabel label, float value)
		{
			// Math.Round rounds halves to even, so 2.5 shows as 2 and 3.5 as 4.
			label.text = Convert.ToString(Math.Round(value));
		}

		public static void SetText(this UILabel label, string text)
		{
			label.text = text;
		}

		public static void SetText(this UILabel label, string format, params object[] args)
		{
			label.text = string.Format(format, args);
		}

		public static void SetLocalizedText(this UILabel label, string text, params object[] args)
		{
			// With args, the text is formatted before the lookup and the localized result is
			// formatted again with the same args.
			text = Localization.Get(args.Length > 0 ? string.Format(text, args) : text);
			label.text = args.Length > 0 ? string.Format(text, args) : text;
		}

		public static void SetActive(this Component component, bool value)
		{
			component.gameObject.SetActive(value);
		}

		#endregion
	}
}
