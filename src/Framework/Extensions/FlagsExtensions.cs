namespace Framework.Extensions {
  using System;

  /** A collection of extensions available to any Enum intended to be used
   * as a Flag.
   */
  public static class FlagsExtensions {
   /** Gets whether the enum contains the specified flag.
    * 
    * Example 1: [A, B, C].Has([A]) == true
    * Example 2: [A, B, C].Has([B]) == true
    * Example 3: [A, B, C].Has([D]) == false
    */
    public static bool Has< T >( this Enum type, T value ) {
      // The casts unbox as int, so enums with another underlying type throw and fall through to
      // false. A zero value always matches: x & 0 == 0.
      try {
        return ( ((int)(object)type & (int)(object)value) == (int)(object)value );
      } catch {
        return false;
      }
    }

   /** Gets whether the enum is equal to the specified flag.
    * 
    * Example 1: [A].Is([A]) == true
    * Example 2: [A, B, C].Is([A, B, C]) == true
    * Example 3: [A, B, C].Is([A]) == false
    * Example 4: [A, B, C].Is([D]) == false
    */
    public static bool Is< T >( this Enum type, T value ) {
      // A non-int enum returns false rather than throwing.
      try {
        return (int)(object)type == (int)(object)value;
      } catch {
        return false;
      }
    }

   /** Returns the enum with the desired flag appended.
    * 
    * Example 1: [A]   ~~Add( [B] ) == [A, B]
    * Example 2: [A]   ~~Add( [A] ) == [A]
    * Example 3: [A]   ~~Add( [A, B] ) == [A, B]
    * Example 4: [A]   ~~Add( [B, C] ) == [A, B, C]
    */
    public static T Add< T >( this Enum type, T value ) {
      try {
        // Bitwise OR: 0b01 | 0b10 gives 0b11. A non-int enum is rethrown as ArgumentException.
        return (T)(object)((int)(object)type | (int)(object)value);
      } catch ( Exception ex ) {
        throw new ArgumentException(string.Format("Could not append value from enumerated type '{0}'.", typeof(T).Name), ex);
      }
    }

   /** Returns the enum with the desired flag removed.
    * 
    * Example 1: [A]   ~~Remove( [A] ) == []
    * Example 2: [A]   ~~Remove( [A, B] ) == []
    * Example 3: [A,B] ~~Remove( [B] ) == [A]
    * Example 4: [A,B] ~~Remove( [C] ) == [A, B]
    */
    public static T Remove< T >( this Enum type, T value ) {
      try {
        // Clears the value's bits: 0b11 & ~0b10 gives 0b01. A non-int enum is rethrown as
        // ArgumentException.
        return (T)(object)((int)(object)type & ~(int)(object)value);
      } catch ( Exception ex ) {
        throw new ArgumentException(string.Format("Could not remove value from enumerated type '{0}'.", typeof(T).Name), ex);
      }
    }
  }
}
