/*
 * Enumeration naming three initialization points: ON_Enable, On_Start and Other.
 */
using UnityEngine;

namespace DLCSystem
{
    public enum InitMode
    {
        ON_Enable,
        On_Start,
        Other
    }
}
