/*
 * Sets every pixel of a texture to one colour, then calls Apply so the change is uploaded and
 * becomes visible.
 */
namespace Framework.Extensions {
  using UnityEngine;
  using System;

  public static class Texture2DExtensions {
    public static void Fill( this Texture2D instance, Color color ) {
      // A null texture throws before any pixel is touched.
      if ( instance == null ) throw new NullReferenceException();

      for ( int i = 0; i < instance.width; ++i ) {
        for ( int j = 0; j < instance.height; ++j ) {
          instance.SetPixel( i, j, color );
        }
      }
      instance.Apply();
    }

    public static void Fill( this Texture2D instance, float r, float g, float b, float a ) {
      instance.Fill( new Color( r, g, b, a ) );
    }
  }
}
