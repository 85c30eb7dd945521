/*
 * Parses and compares dotted numeric protocol versions such as "1.2.0", storing each part as a
 * number from 0 to 100. Comparison, equality and hashing share CompareVersions' rules: a null
 * version is less than any non-null one, and missing trailing parts count as zero, so "1.2" equals
 * "1.2.0". The ++ and -- operators change the instance they are given and return that same object,
 * so every reference to it sees the new value; Clone gives an independent copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelmeLin.Transport
{
  public sealed class ProtocolVersion : ICloneable
  {
    /// <summary>
    /// Parts in their written order; the constructor fills it and only the ++ and -- operators
    /// change it afterwards.
    /// </summary>
    private readonly List<UInt32> m_DigitatVersion = new List<UInt32>();

    public ProtocolVersion(string StringView)
    {
      if (string.IsNullOrEmpty(StringView))
      {
        throw new ArgumentException("Protocol version should represent a dot separated numbers");
      }

      // An empty piece, as in "1..2" or "1.", fails TryParse, so the whole string is rejected with
      // an ArgumentException.
      foreach (string value in StringView.Split('.'))
      {
        UInt32 parseResult;
        if (!UInt32.TryParse(value, out parseResult))
        {
          throw new ArgumentException("Protocol version should represent a dot separated numbers");
        }

        if (parseResult > 100)
        {
          throw new ArgumentException("Protocol version should contain only integral values between 0..100");
        }

        m_DigitatVersion.Add(parseResult);
      }
    }

    public override string ToString()
    {
      return GetString(m_DigitatVersion);
    }

    private static string GetString(IEnumerable<UInt32> DigitatVersion)
    {
      return string.Join(".", DigitatVersion.Select(m => m.ToString()).ToArray());
    }

    public static bool operator >(ProtocolVersion left, ProtocolVersion right)
    {
      // The static object.Equals is used instead of == so the null check does not call this
      // class's own == operator again.
      List<UInt32> Left = Equals(left, null) ? null : left.m_DigitatVersion;
      IList<UInt32> Right = Equals(right, null) ? null : right.m_DigitatVersion;

      switch (CompareVersions(Left, Right))
      {
        case ComparisonResult.LeftGreaterRight:
          return true;
        case ComparisonResult.LeftLessRight:
        case ComparisonResult.LeftEqualRight:
          return false;
      }
      return false;
    }

    public static bool operator <(ProtocolVersion left, ProtocolVersion right)
    {
      List<UInt32> Left = Equals(left, null) ? null : left.m_DigitatVersion;
      IList<UInt32> Right = Equals(right, null) ? null : right.m_DigitatVersion;

      switch (CompareVersions(Left, Right))
      {
        case ComparisonResult.LeftLessRight:
          return true;
        case ComparisonResult.LeftGreaterRight:
        case ComparisonResult.LeftEqualRight:
          return false;
      }
      return false;
    }

    public static bool operator ==(ProtocolVersion left, ProtocolVersion right)
    {
      List<UInt32> Left = Equals(left, null) ? null : left.m_DigitatVersion;
      IList<UInt32> Right = Equals(right, null) ? null : right.m_DigitatVersion;

      // Two null operands compare equal, so (null == null) is true.
      return CompareVersions(Left, Right) == ComparisonResult.LeftEqualRight;
    }

    public static bool operator !=(ProtocolVersion left, ProtocolVersion right)
    {
      // Defined through == so the two operators always agree.
      return !(left == right);
    }

    /// <summary>
    /// Mutates obj in place; a null obj or an empty part list is returned unchanged.
    /// </summary>
    public static ProtocolVersion operator ++(ProtocolVersion obj)
    {
      if (!Equals(obj, null))
      {
        if (obj.m_DigitatVersion.Count > 0)
        {
          if (obj.m_DigitatVersion[obj.m_DigitatVersion.Count - 1] < 99)
          {
            obj.m_DigitatVersion[obj.m_DigitatVersion.Count - 1]++;
          }
          else
          {
            for (int i = (obj.m_DigitatVersion.Count - 1); i >= 0; i--)
            {
              if (obj.m_DigitatVersion[i] <= 99)
              {
                obj.m_DigitatVersion[i]++;
                break;
              }
              else
              {
                obj.m_DigitatVersion[i] = 0;
              }
            }
          }
        }
      }
      return obj;
    }

    /// <summary>
    /// Mutates obj in place: "1.2" becomes "1.1", and when every part is zero, as in "0.0", the
    /// loop reaches i == 0 and throws ArgumentOutOfRangeException.
    /// </summary>
    public static ProtocolVersion operator --(ProtocolVersion obj)
    {
      if (!Equals(obj, null))
      {
        if (obj.m_DigitatVersion.Count > 0)
        {
          if (obj.m_DigitatVersion[obj.m_DigitatVersion.Count - 1] > 0)
          {
            obj.m_DigitatVersion[obj.m_DigitatVersion.Count - 1]--;
          }
          else
          {
            for (int i = (obj.m_DigitatVersion.Count - 1); i >= 0; i--)
            {
              if (obj.m_DigitatVersion[i] > 0)
              {
                obj.m_DigitatVersion[i]--;
                break;
              }
              else if (i == 0)
              {
                throw new ArgumentOutOfRangeException(string.Format("Can not decrement '{0}'", obj));
              }
            }
          }
        }
      }
      return obj;
    }

    /// <summary>
    /// Compares the parts both lists have, left to right; the first difference decides the result.
    /// Any extra parts are then checked for non-zero values. Examples: 1.3 vs 1.10 gives 3 &lt; 10,
    /// so LeftLessRight; 1.2.1 vs 1.2 finds a non-zero extra part, so LeftGreaterRight; 1.2.0 vs
    /// 1.2 gives LeftEqualRight.
    /// </summary>
    private static ComparisonResult CompareVersions(IList<UInt32> Left, IList<UInt32> Right)
    {
      if ((Left == null) || (Right == null))
      {
        if ((Left == null) && (Right == null))
        {
          return ComparisonResult.LeftEqualRight;
        }
        else if ((Left == null) && (Right != null))
        {
          return ComparisonResult.LeftLessRight;
        }

        return ComparisonResult.LeftGreaterRight; ;
      }

      int count = (Left.Count < Right.Count) ? Left.Count : Right.Count;

      for (int i = 0; i < count; i++)
      {
        if (Left[i] != Right[i])
        {
          if (Left[i] > Right[i])
          {
            return ComparisonResult.LeftGreaterRight;
          }
          return ComparisonResult.LeftLessRight;
        }
      }

      for (int i = count; i < Left.Count; i++)
      {
        if (Left[i] != 0)
        {
          return ComparisonResult.LeftGreaterRight;
        }
      }
      for (int i = count; i < Right.Count; i++)
      {
        if (Right[i] != 0)
        {
          return ComparisonResult.LeftLessRight;
        }
      }

      return ComparisonResult.LeftEqualRight;
    }

    public bool Equals(ProtocolVersion other)
    {
      if (ReferenceEquals(other, null))
      {
        return false;
      }
      if (ReferenceEquals(this, other))
      {
        return true;
      }
      // Argument order does not matter here because only equality is tested.
      return CompareVersions(other.m_DigitatVersion, m_DigitatVersion) == ComparisonResult.LeftEqualRight;
    }

    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return false;
      }
      if (ReferenceEquals(this, obj))
      {
        return true;
      }
      // The exact type must match, and Equals(object) then passes to the typed overload.
      if (obj.GetType() != typeof(ProtocolVersion))
      {
        return false;
      }
      return Equals((ProtocolVersion)obj);
    }

    public override int GetHashCode()
    {
      if (m_DigitatVersion == null)
      {
        return 0;
      }
      // Trailing zero parts are skipped so that versions which compare equal hash alike.
      int last = m_DigitatVersion.Count - 1;
      while (last >= 0 && m_DigitatVersion[last] == 0)
      {
        last--;
      }
      int hash = 17;
      for (int i = 0; i <= last; i++)
      {
        // unchecked lets the multiply wrap silently, so the hash never throws on overflow.
        hash = unchecked(hash * 31 + (int)m_DigitatVersion[i]);
      }
      return hash;
    }

    public object Clone()
    {
      // Formats to a string and parses it again, so the copy gets its own part list and later ++
      // or -- on one object does not affect the other.
      return new ProtocolVersion(ToString());
    }
  }
}
