// Stand-in for CodeStage Anti-Cheat Toolkit's obscured types: here each holds its value as it is.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IFormattable
	{
		/// <summary>
		/// Kept as the plain number here, while the toolkit's type stores it XOR-ed with a crypto
		/// key and can report tampering through its cheating detector.
		/// </summary>
		int m_Value;

		ObscuredInt(int value)
		{
			m_Value = value;
		}

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt value)
		{
			return value.m_Value;
		}


		public static ObscuredInt operator +(ObscuredInt a, ObscuredInt b)
		{
			return new ObscuredInt(a.m_Value + b.m_Value);
		}


		public static ObscuredInt operator -(ObscuredInt a, ObscuredInt b)
		{
			return new ObscuredInt(a.m_Value - b.m_Value);
		}


		public static ObscuredInt operator *(ObscuredInt a, ObscuredInt b)
		{
			return new ObscuredInt(a.m_Value * b.m_Value);
		}


		public static ObscuredInt operator /(ObscuredInt a, ObscuredInt b)
		{
			return new ObscuredInt(a.m_Value / b.m_Value);
		}


		public static ObscuredInt operator %(ObscuredInt a, ObscuredInt b)
		{
			return new ObscuredInt(a.m_Value % b.m_Value);
		}


		public static ObscuredInt operator ++(ObscuredInt a)
		{
			return new ObscuredInt(a.m_Value + 1);
		}

		public static ObscuredInt operator --(ObscuredInt a)
		{
			return new ObscuredInt(a.m_Value - 1);
		}

		public static bool operator ==(ObscuredInt a, ObscuredInt b)
		{
			return a.m_Value == b.m_Value;
		}

		public static bool operator !=(ObscuredInt a, ObscuredInt b)
		{
			return a.m_Value != b.m_Value;
		}

		public bool Equals(ObscuredInt other)
		{
			return m_Value.Equals(other.m_Value);
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredInt other && Equals(other);
		}

		public override int GetHashCode()
		{
			return m_Value.GetHashCode();
		}

		public int CompareTo(ObscuredInt other)
		{
			return m_Value.CompareTo(other.m_Value);
		}

		public override string ToString()
		{
			return m_Value.ToString();
		}

		public string ToString(string format)
		{
			return m_Value.ToString(format);
		}

		public string ToString(string format, IFormatProvider provider)
		{
			return m_Value.ToString(format, provider);
		}
	}

	[Serializable]
	public struct ObscuredLong : IEquatable<ObscuredLong>, IComparable<ObscuredLong>, IFormattable
	{
		long m_Value;

		ObscuredLong(long value)
		{
			m_Value = value;
		}

		public static implicit operator ObscuredLong(long value)
		{
			return new ObscuredLong(value);
		}

		public static implicit operator long(ObscuredLong value)
		{
			return value.m_Value;
		}


		public static ObscuredLong operator +(ObscuredLong a, ObscuredLong b)
		{
			return new ObscuredLong(a.m_Value + b.m_Value);
		}


		public static ObscuredLong operator -(ObscuredLong a, ObscuredLong b)
		{
			return new ObscuredLong(a.m_Value - b.m_Value);
		}


		public static ObscuredLong operator *(ObscuredLong a, ObscuredLong b)
		{
			return new ObscuredLong(a.m_Value * b.m_Value);
		}


		public static ObscuredLong operator /(ObscuredLong a, ObscuredLong b)
		{
			return new ObscuredLong(a.m_Value / b.m_Value);
		}


		public static ObscuredLong operator %(ObscuredLong a, ObscuredLong b)
		{
			return new ObscuredLong(a.m_Value % b.m_Value);
		}


		public static ObscuredLong operator ++(ObscuredLong a)
		{
			return new ObscuredLong(a.m_Value + 1);
		}

		public static ObscuredLong operator --(ObscuredLong a)
		{
			return new ObscuredLong(a.m_Value - 1);
		}

		public static bool operator ==(ObscuredLong a, ObscuredLong b)
		{
			return a.m_Value == b.m_Value;
		}

		public static bool operator !=(ObscuredLong a, ObscuredLong b)
		{
			return a.m_Value != b.m_Value;
		}

		public bool Equals(ObscuredLong other)
		{
			return m_Value.Equals(other.m_Value);
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredLong other && Equals(other);
		}

		public override int GetHashCode()
		{
			return m_Value.GetHashCode();
		}

		public int CompareTo(ObscuredLong other)
		{
			return m_Value.CompareTo(other.m_Value);
		}

		public override string ToString()
		{
			return m_Value.ToString();
		}

		public string ToString(string format)
		{
			return m_Value.ToString(format);
		}

		public string ToString(string format, IFormatProvider provider)
		{
			return m_Value.ToString(format, provider);
		}
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IFormattable
	{
		float m_Value;

		ObscuredFloat(float value)
		{
			m_Value = value;
		}

		public static implicit operator ObscuredFloat(float value)
		{
			return new ObscuredFloat(value);
		}

		public static implicit operator float(ObscuredFloat value)
		{
			return value.m_Value;
		}


		public static ObscuredFloat operator +(ObscuredFloat a, ObscuredFloat b)
		{
			return new ObscuredFloat(a.m_Value + b.m_Value);
		}


		public static ObscuredFloat operator -(ObscuredFloat a, ObscuredFloat b)
		{
			return new ObscuredFloat(a.m_Value - b.m_Value);
		}


		public static ObscuredFloat operator *(ObscuredFloat a, ObscuredFloat b)
		{
			return new ObscuredFloat(a.m_Value * b.m_Value);
		}


		public static ObscuredFloat operator /(ObscuredFloat a, ObscuredFloat b)
		{
			return new ObscuredFloat(a.m_Value / b.m_Value);
		}


		public static ObscuredFloat operator %(ObscuredFloat a, ObscuredFloat b)
		{
			return new ObscuredFloat(a.m_Value % b.m_Value);
		}


		public static ObscuredFloat operator ++(ObscuredFloat a)
		{
			return new ObscuredFloat(a.m_Value + 1);
		}

		public static ObscuredFloat operator --(ObscuredFloat a)
		{
			return new ObscuredFloat(a.m_Value - 1);
		}

		public static bool operator ==(ObscuredFloat a, ObscuredFloat b)
		{
			return a.m_Value == b.m_Value;
		}

		public static bool operator !=(ObscuredFloat a, ObscuredFloat b)
		{
			return a.m_Value != b.m_Value;
		}

		public bool Equals(ObscuredFloat other)
		{
			return m_Value.Equals(other.m_Value);
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredFloat other && Equals(other);
		}

		public override int GetHashCode()
		{
			return m_Value.GetHashCode();
		}

		public int CompareTo(ObscuredFloat other)
		{
			return m_Value.CompareTo(other.m_Value);
		}

		public override string ToString()
		{
			return m_Value.ToString();
		}

		public string ToString(string format)
		{
			return m_Value.ToString(format);
		}

		public string ToString(string format, IFormatProvider provider)
		{
			return m_Value.ToString(format, provider);
		}
	}

	[Serializable]
	public struct ObscuredDouble : IEquatable<ObscuredDouble>, IComparable<ObscuredDouble>, IFormattable
	{
		double m_Value;

		ObscuredDouble(double value)
		{
			m_Value = value;
		}

		public static implicit operator ObscuredDouble(double value)
		{
			return new ObscuredDouble(value);
		}

		public static implicit operator double(ObscuredDouble value)
		{
			return value.m_Value;
		}


		public static implicit operator ObscuredDouble(ObscuredInt value)
		{
			return new ObscuredDouble((int)value);
		}


		public static ObscuredDouble operator +(ObscuredDouble a, ObscuredDouble b)
		{
			return new ObscuredDouble(a.m_Value + b.m_Value);
		}


		public static ObscuredDouble operator -(ObscuredDouble a, ObscuredDouble b)
		{
			return new ObscuredDouble(a.m_Value - b.m_Value);
		}


		public static ObscuredDouble operator *(ObscuredDouble a, ObscuredDouble b)
		{
			return new ObscuredDouble(a.m_Value * b.m_Value);
		}


		public static ObscuredDouble operator /(ObscuredDouble a, ObscuredDouble b)
		{
			return new ObscuredDouble(a.m_Value / b.m_Value);
		}


		public static ObscuredDouble operator %(ObscuredDouble a, ObscuredDouble b)
		{
			return new ObscuredDouble(a.m_Value % b.m_Value);
		}


		public static ObscuredDouble operator ++(ObscuredDouble a)
		{
			return new ObscuredDouble(a.m_Value + 1);
		}

		public static ObscuredDouble operator --(ObscuredDouble a)
		{
			return new ObscuredDouble(a.m_Value - 1);
		}

		public static bool operator ==(ObscuredDouble a, ObscuredDouble b)
		{
			return a.m_Value == b.m_Value;
		}

		public static bool operator !=(ObscuredDouble a, ObscuredDouble b)
		{
			return a.m_Value != b.m_Value;
		}

		public bool Equals(ObscuredDouble other)
		{
			return m_Value.Equals(other.m_Value);
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredDouble other && Equals(other);
		}

		public override int GetHashCode()
		{
			return m_Value.GetHashCode();
		}

		public int CompareTo(ObscuredDouble other)
		{
			return m_Value.CompareTo(other.m_Value);
		}

		public override string ToString()
		{
			return m_Value.ToString();
		}

		public string ToString(string format)
		{
			return m_Value.ToString(format);
		}

		public string ToString(string format, IFormatProvider provider)
		{
			return m_Value.ToString(format, provider);
		}
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		bool m_Value;

		ObscuredBool(bool value)
		{
			m_Value = value;
		}

		public static implicit operator ObscuredBool(bool value)
		{
			return new ObscuredBool(value);
		}

		public static implicit operator bool(ObscuredBool value)
		{
			return value.m_Value;
		}

		public bool Equals(ObscuredBool other)
		{
			return m_Value == other.m_Value;
		}

		public override bool Equals(object obj)
		{
			return obj is ObscuredBool other && Equals(other);
		}

		public override int GetHashCode()
		{
			return m_Value.GetHashCode();
		}

		public override string ToString()
		{
			return m_Value.ToString();
		}
	}
}
