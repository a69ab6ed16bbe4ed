using UnityEngine;

namespace Fallen
{
    /// <summary>
    /// Asset used as a tag that entities can have and kill goals can test for.
    /// </summary>
    public partial class Quality : ScriptableObject
    {
    }
}
