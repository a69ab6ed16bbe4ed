namespace Framework.Extensions {
  using UnityEngine;
  using System.IO;
  using System.Runtime.Serialization.Formatters.Binary;

  /** A complete collection of extension methods available to any class. */
  public static class ExtensionMethods {
   /** Creates a deep copy of any object. */
    public static T DeepClone< T >( this T a ) {
      // BinaryFormatter throws unless the object and everything it references are marked
      // Serializable.
      using ( MemoryStream stream = new MemoryStream() ) {
        BinaryFormatter formatter = new BinaryFormatter();
        formatter.Serialize( stream, a );
        // Rewound so deserialization reads from the start.
        stream.Position = 0;
        return (T)formatter.Deserialize( stream );
      }
    }
  }
}
