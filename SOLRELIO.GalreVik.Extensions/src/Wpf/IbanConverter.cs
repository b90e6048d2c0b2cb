/*
 * WPF converter pair for IBAN text. Stored values have no whitespace and are upper-case; displayed
 * values show the same characters in groups of four separated by spaces.
 */
namespace SOLRELIO.GalreVik.Extensions.Wpf
{
  using System;
  using System.Globalization;
  using System.Text;
  using System.Text.RegularExpressions;
  using System.Windows.Data;

  [ValueConversion(typeof(string), typeof(string))]
  public class IbanConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The cast throws when the bound value is not a string, and null or empty maps to an empty
      // string.
      var text = (string)value;
      if (string.IsNullOrEmpty(text))
      {
        return string.Empty;
      }

      return IbanFormatter.DisplayFormat(text);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var text = (string)value;
      if (string.IsNullOrEmpty(text))
      {
        return string.Empty;
      }

      return IbanFormatter.StoreFormat(text);
    }
  }

  public static class IbanFormatter
  {
    public static string StoreFormat(string value)
    {
      if (string.IsNullOrEmpty(value))
      {
        return value;
      }

      // Suppression des espaces.
      return Regex.Replace(value, "\\s", "").ToUpper();
    }

    public static string DisplayFormat(string value)
    {
      if (string.IsNullOrEmpty(value))
      {
        return value;
      }

      // Suppression des espaces.
      var compact = Regex.Replace(value, "\\s", "").ToUpper();

      // A space goes before every fifth character, so "ab12 cdef3456 7" becomes "AB12 CDEF 3456
      // 7", with the last group holding what remains.
      var result = new StringBuilder();
      int groupCount = 0;
      foreach (char c in compact)
      {
        if (groupCount == 4)
        {
          result.Append(" ");
          groupCount = 0;
        }
        result.Append(c);
        groupCount++;
      }

      return result.ToString();
    }
  }
}
