/*
 * Holds a number or string in memory only in XOR-masked form and unmasks it on every read. Numbers
 * are kept as the bits of a double and strings character by character, each instance with its own
 * random mask. Arithmetic operators unmask the values, compute in double and return a new masked
 * value through the implicit conversions. Equality, hashing and JSON all work on the unmasked
 * forms.
 */
using System;
using System.Globalization;
using System.Linq;
using SimpleJSON;

namespace Assets.Scripts.Common
{
	public class ProtectedValue
	{
		#region Static Fields

		/// <summary>
		/// One shared System.Random supplies every mask.
		/// </summary>
		private static readonly Random Random = new Random();

		#endregion

		#region Fields

		private readonly long _mask;

		private readonly long _number;

		private readonly string _text;

		#endregion

		#region Constructors and Destructors

		private ProtectedValue(double number)
		{
			// The mask is a positive int below int.MaxValue, so it changes only the low 31 bits of
			// the double's bit pattern.
			_mask = Random.Next(1, int.MaxValue);
			_number = BitConverter.DoubleToInt64Bits(number) ^ _mask;
		}

		private ProtectedValue(string text)
		{
			// Each character is XORed with a mask from 1 to just below char.MaxValue, so every
			// result stays within 16 bits.
			_mask = Random.Next(1, char.MaxValue);
			_text = new string(text.Select(i => (char) (i ^ _mask)).ToArray());
		}

		#endregion

		#region Public Properties

		public int Int
		{
			// Math.Round rounds halves to even, so 2.5 reads as 2.
			get { return (int) Math.Round(Number); }
		}

		public long Long
		{
			get { return (long) Math.Round(Number); }
		}

		public float Float
		{
			get { return (float) Number; }
		}

		public string String
		{
			// Numbers print with the invariant culture, e.g. 2.5 as "2.5" in any locale.
			get { return _text == null ? Number.ToString(CultureInfo.InvariantCulture) : new string(_text.Select(i => (char) (i ^ _mask)).ToArray()); }
		}

		public DateTime DateTime
		{
			get { return new DateTime(Long, DateTimeKind.Utc); }
		}

		#endregion

		#region Properties

		private double Number
		{
			// A string value is parsed as a number on each read and throws when it is not numeric.
			get { return _text == null ? BitConverter.Int64BitsToDouble(_number ^ _mask) : double.Parse(String, CultureInfo.InvariantCulture); }
		}

		#endregion

		#region Public Methods and Operators

		public static implicit operator ProtectedValue(int value)
		{
			return new ProtectedValue(value);
		}

		public static implicit operator ProtectedValue(long value)
		{
			return new ProtectedValue(value);
		}

		public static implicit operator ProtectedValue(float value)
		{
			return new ProtectedValue(value);
		}

		public static implicit operator ProtectedValue(double value)
		{
			return new ProtectedValue(value);
		}

		public static implicit operator ProtectedValue(string value)
		{
			return value == null ? null : new ProtectedValue(value);
		}

		public static implicit operator ProtectedValue(DateTime value)
		{
			// Dates are stored as UTC ticks, and DateTime reads them back as UTC.
			return new ProtectedValue(value.ToUniversalTime().Ticks);
		}

		public static ProtectedValue operator ++(ProtectedValue value)
		{
			return value.Number + 1;
		}

		public static ProtectedValue operator --(ProtectedValue value)
		{
			return value.Number - 1;
		}

		public static ProtectedValue operator +(ProtectedValue a, ProtectedValue b)
		{
			return a.Number + b.Number;
		}

		public static ProtectedValue operator -(ProtectedValue a, ProtectedValue b)
		{
			return a.Number - b.Number;
		}

		public static ProtectedValue operator *(ProtectedValue a, ProtectedValue b)
		{
			return a.Number * b.Number;
		}

		public static bool operator ==(ProtectedValue a, ProtectedValue b)
		{
			// The null checks use ReferenceEquals so the operator doesn't call itself, and two
			// nulls count as equal.
			return ReferenceEquals(a, null) || ReferenceEquals(b, null) ? ReferenceEquals(a, b) : a.Equals(b);
		}

		public static bool operator !=(ProtectedValue a, ProtectedValue b)
		{
			return !(a == b);
		}

		public static bool operator <(ProtectedValue a, ProtectedValue b)
		{
			return a.Number < b.Number;
		}

		public static bool operator >(ProtectedValue a, ProtectedValue b)
		{
			return a.Number > b.Number;
		}

		public static bool operator <=(ProtectedValue a, ProtectedValue b)
		{
			return a.Number <= b.Number;
		}

		public static bool operator >=(ProtectedValue a, ProtectedValue b)
		{
			return a.Number >= b.Number;
		}

		public override bool Equals(object obj)
		{
			var value = obj as ProtectedValue;

			if (value == null)
			{
				return false;
			}

			// If either side holds text, both are compared as strings, so the text "5" equals the
			// number 5.
			return _text != null || value._text != null ? String == value.String : Number.Equals(value.Number);
		}

		public override int GetHashCode()
		{
			return String.GetHashCode();
		}

		public override string ToString()
		{
			return String;
		}

		public JSONNode ToJson()
		{
			return _text == null ? (JSONNode) Number : String;
		}

		public static ProtectedValue FromJson(JSONNode json)
		{
			double number;

			// Numeric JSON text becomes a number and anything else a string, so "007" reads back
			// as 7 and "1e3" as 1000.
			return double.TryParse(json.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : (ProtectedValue) json.Value;
		}

		#endregion
	}
}
