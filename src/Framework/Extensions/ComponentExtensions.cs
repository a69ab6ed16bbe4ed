namespace Framework.Extensions {
  using UnityEngine;

  /** A collection of extensions available to any Component. */
  public static class ComponentExtensions {
   /** Processes a handler only if the Component has the desired Component.
    */
    public delegate void ComponentHandler< T >( T component ) where T : Component;

    /// <summary>
    /// The handler runs only when the component is found; otherwise nothing happens.
    /// </summary>
    public static void HasComponent< T >( this Component component, ComponentHandler< T > handler )
        where T : Component {
      T t = component.GetComponent< T >();
      // T is constrained to Component, so Unity's overloaded equality applies here.
      if ( t != null ) {
        handler.Invoke( t );
      }
    }

    public static void HasComponent< T >( this GameObject gameObject, ComponentHandler< T > handler )
        where T : Component {
      T t = gameObject.GetComponent< T >();
      if ( t != null ) {
        handler.Invoke( t );
      }
    }

    /// <summary>
    /// The first T on the object or up its parents; null where there is none.
    /// </summary>
    public static T GetComponentInAncestor< T >( this GameObject gameObject ) where T : Component {
      for ( Transform t = gameObject.transform; t != null; t = t.parent ) {
        T found = t.GetComponent< T >();
        if ( found != null ) return found;
      }
      return null;
    }

    /// <summary>
    /// The handle is passed by ref so the caller's field is cleared. Calling again on a cleared
    /// handle does nothing.
    /// </summary>
    public static void HaltCoroutine( this MonoBehaviour instance, ref Coroutine coroutine ) {
      if ( coroutine == null ) return;

      instance.StopCoroutine( coroutine );
      coroutine = null;
    }
  }
}
