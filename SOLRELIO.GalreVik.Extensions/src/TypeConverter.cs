/*
 * Null-aware conversion helpers. Database nulls become null and empty nullables become empty
 * strings. Decimals round half away from zero and format with the invariant culture, and a zero
 * can be swapped for a substitute.
 */
namespace SOLRELIO.GalreVik.Extensions
{
  using System;
  using System.Globalization;

  using Core;

  using Properties;

  public static class TypeConverter
  {
    public static decimal? ToDecimal(object value)
    {
      if (value == null || value == DBNull.Value)
      {
        return null;
      }
      else
      {
        // Other inputs go through Convert.ToDecimal, which throws on values it cannot convert.
        return System.Convert.ToDecimal(value);
      }
    }

    public static decimal? Round(decimal? value, int decimales)
    {
      if (!value.HasValue)
      {
        return null;
      }

      // Midpoints round away from zero: 2.345 at 2 places gives 2.35 and -2.345 gives -2.35, where
      // banker's rounding would give 2.34.
      return decimal.Round(value.Value, decimales, MidpointRounding.AwayFromZero);
    }

    public static string ToInvariantString(this int value)
    {
      return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string ToInvariantString(this int? value)
    {
      if (!value.HasValue)
      {
        return string.Empty;
      }

      return ToInvariantString(value.Value);
    }

    public static string ToInvariantString(this bool value)
    {
      return value.ToString();
    }

    public static string ToInvariantString(this bool? value)
    {
      if (!value.HasValue)
      {
        return string.Empty;
      }

      return ToInvariantString(value.Value);
    }

    public static string ToInvariantString(this decimal value)
    {
      // The invariant culture always uses a dot, so 1234.5m gives "1234.5" whatever the locale.
      return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string ToInvariantString(this decimal? value)
    {
      if (!value.HasValue)
      {
        return string.Empty;
      }

      return ToInvariantString(value.Value);
    }

    public static Guid ToGuid(object value)
    {
      Guid result;
      if (value != null && Guid.TryParse(value.ToString(), out result))
      {
        return result;
      }

      // A null or unparsable value throws, with the value in the message.
      throw new Exception(string.Format(Resources.InvalidGuid, value));
    }

    /// <summary>
    /// Returns value when d is zero and d otherwise, so 0m.ZeroAs(null) is null and 3m.ZeroAs(null)
    /// is 3.
    /// </summary>
    public static decimal? ZeroAs(this decimal d, decimal? value)
    {
      if (d == 0m)
      {
        return value;
      }

      return d;
    }

    public static decimal ZeroAsOne(this decimal d)
    {
      if (d == 0m)
      {
        return 1m;
      }

      return d;
    }
  }
}
