// Stand-in for CodeStage AntiCheat's Obscured* value types. Not the real library: each type simply
// holds the plain value and offers the conversions and operators the game's scripts use. Nothing is
// encrypted.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// An int kept in plain form. Converts to and from int implicitly, and through int on to long and float.
	/// </summary>
	[Serializable]
	public struct ObscuredInt
	{
		private int value;

		private ObscuredInt(int value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt obscured)
		{
			return obscured.value;
		}

		public static ObscuredInt operator ++(ObscuredInt obscured)
		{
			return new ObscuredInt(obscured.value + 1);
		}

		public static ObscuredInt operator --(ObscuredInt obscured)
		{
			return new ObscuredInt(obscured.value - 1);
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}

	/// <summary>
	/// A float kept in plain form. Converts to and from float implicitly, so <c>(ObscuredFloat)0</c> goes through float.
	/// </summary>
	[Serializable]
	public struct ObscuredFloat
	{
		private float value;

		private ObscuredFloat(float value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredFloat(float value)
		{
			return new ObscuredFloat(value);
		}

		public static implicit operator float(ObscuredFloat obscured)
		{
			return obscured.value;
		}

		public override string ToString()
		{
			return value.ToString();
		}

		public string ToString(string format)
		{
			return value.ToString(format);
		}

		public string ToString(IFormatProvider provider)
		{
			return value.ToString(provider);
		}
	}

	/// <summary>
	/// A long kept in plain form. Its only conversion out is to long, so an overload set of double, int and
	/// float picks float (long to float is the better conversion).
	/// </summary>
	[Serializable]
	public struct ObscuredLong
	{
		private long value;

		private ObscuredLong(long value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredLong(long value)
		{
			return new ObscuredLong(value);
		}

		public static implicit operator long(ObscuredLong obscured)
		{
			return obscured.value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}

	/// <summary>
	/// A double kept in plain form, converting to and from double implicitly.
	/// </summary>
	[Serializable]
	public struct ObscuredDouble
	{
		private double value;

		private ObscuredDouble(double value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredDouble(double value)
		{
			return new ObscuredDouble(value);
		}

		public static implicit operator double(ObscuredDouble obscured)
		{
			return obscured.value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}

	/// <summary>
	/// A bool kept in plain form. <c>!</c>, <c>&amp;&amp;</c>, <c>==</c> and <c>if</c> work through the implicit bool conversion.
	/// </summary>
	[Serializable]
	public struct ObscuredBool
	{
		private bool value;

		private ObscuredBool(bool value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredBool(bool value)
		{
			return new ObscuredBool(value);
		}

		public static implicit operator bool(ObscuredBool obscured)
		{
			return obscured.value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}
}
