/*
 * String helpers for named placeholder formatting from an object's properties or a dictionary,
 * substring search with a chosen comparison, trimming around the last occurrence of a character,
 * and a whitespace test.
 */
namespace Framework.Extensions {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Text.RegularExpressions;
  using System.Reflection;

  /** A collection of extensions available to Strings. */
  public static class StringExtensions {
    /// <summary>
    /// Captures a run of opening braces, the text up to the next closing brace, and the run of
    /// closing braces.
    /// </summary>
    private static readonly Regex nameFormatPattern = new Regex( @"(\{+)([^\}]+)(\}+)" );

    /** Formats using the PropertyInfo names.
     *
     * Example: "{foo} and {fizz}".FormatByName( new { foo = "bar", fizz = "buzz" } );
     */
    public static string FormatByName( this string s, object replacements ) {
      if ( s == null ) {
        throw new ArgumentNullException();
      }

      Dictionary<string, string> cache = new Dictionary<string, string>();

      // Braces count in pairs, where a doubled brace is a literal one and an odd count means the
      // inner name is substituted. "{{foo}}" yields "{foo}", and "{{{foo}}}" yields "{" plus foo's
      // value plus "}".
      return nameFormatPattern.Replace( s, match => {
        var left = match.Groups[ 1 ].Value.Length;
        var right = match.Groups[ 3 ].Value.Length;
        // An odd count on one side and an even count on the other, as in "{foo}}", throws.
        if ( left % 2 != right % 2 )
          throw new InvalidOperationException( "Unbalanced braces" );

        // A single brace is consumed as the placeholder marker and leaves nothing. Otherwise half
        // the count remains, and integer division drops the odd brace.
        string leftLiteralBraces = left == 1 ? string.Empty : new string( '{', left / 2 );
        string rightLiteralBraces = right == 1 ? string.Empty : new string( '}', right / 2 );

        string name = match.Groups[ 2 ].Value;

        // Escaped strings
        string replacedString;
        if ( left % 2 == 0 )
          replacedString = name;
        else if ( !cache.TryGetValue( name, out replacedString ) ) {
          object value;
          // Generic dictionaries are tried first, then non-generic ones, then a public property
          // found by reflection, which throws ArgumentException when no property has that name.
          if ( replacements is IDictionary<string, object> ) {
            value = ( replacements as IDictionary<string, object> )[ name ];
          }
          else if ( replacements is IDictionary ) {
            value = ( replacements as IDictionary )[ name ];
          }
          else {
            var prop = replacements.GetType().GetProperty( name );
            if ( prop == null )
              throw new ArgumentException( "Not found: " + name, "replacements" );
            value = prop.GetValue( replacements, null );
          }
          replacedString = Convert.ToString( value );
          cache.Add( name, replacedString );
        }

        return leftLiteralBraces + replacedString + rightLiteralBraces;
      });
    }

    /// <summary>
    /// Works like string.Contains but with a chosen comparison, such as
    /// StringComparison.OrdinalIgnoreCase.
    /// </summary>
    public static bool Contains( this String sourceData, String toCheck, StringComparison comparison ) {
      return sourceData.IndexOf( toCheck, comparison ) >= 0;
    }

    /// <summary>
    /// "a.b.c" with '.' gives "a.b"; without the character the string is returned unchanged.
    /// </summary>
    public static string TrimAfterLast( this string source, char character ) {
      int index = source.LastIndexOf( character );
      if ( index == -1 ) return source;
      return source.Substring( 0, index );
    }

    /// <summary>
    /// "a.b.c" with '.' gives "c"; without the character the string is returned unchanged.
    /// </summary>
    public static string TrimBeforeLast( this string source, char character ) {
      int index = source.LastIndexOf( character );
      if ( index == -1 ) return source;
      return source.Substring( index + 1, source.Length - index - 1 );
    }

    /// <summary>
    /// Null, empty and all-whitespace strings return true.
    /// </summary>
    public static bool IsNullOrWhiteSpace(string value) {
      if (value != null) {
        for (int i = 0; i < value.Length; i++) {
          if (!Char.IsWhiteSpace(value[i])) {
            return false;
          }
        }

      }
      return true;
    }
  }
}
