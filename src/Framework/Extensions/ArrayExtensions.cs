/*
 * Provides bounds checking, slicing and defaulting reads for arrays.
 */
namespace Framework.Extensions {
  using System;

  public static class ArrayExtensions {
    public static bool IsIndexInBounds( this Array a, int index ) {
      return index >= 0 && index < a.Length;
    }

    /// <summary>
    /// A negative end counts from the array's length: for five elements, Slice(1, -1) sets end to 4
    /// and copies elements 1 to 3.
    /// </summary>
    public static T[] Slice<T>( this T[] source, int start, int end ) {
      if ( end < 0 ) {
        end = source.Length + end;
      }
      var len = end - start;
      var res = new T[ len ];
      for ( var i = 0; i < len; i++ ) {
        res[ i ] = source[ i + start ];
      }
      return res;
    }

    /// <summary>
    /// Out-of-range indices, negatives included, return default(T) instead of throwing.
    /// </summary>
    public static T SafeGet<T>( this T[] source, int index ) {
      if ( IsIndexInBounds( source, index ) ) return source[ index ];
      return default( T );
    }
  }
}
