/*
 * Enumerates how a value is combined: set, add or subtract, and the second enum also allows
 * multiply and divide.
 */
using UnityEngine;

namespace Framework.Sound
{
    public enum SetAddSubModTypes
    {
	    Set,
        Add,
        Sub
    }
    public enum SetAddSubDivMultTypes
    {
        Set,
        Add,
        Sub,
        Mult,
        Div
    }
}
