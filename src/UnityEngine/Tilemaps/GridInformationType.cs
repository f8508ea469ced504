/*
 * Serializable internal enum naming six value kinds, from Integer through Color.
 */
using System;
using Object = System.Object;

namespace UnityEngine.Tilemaps
{
    [Serializable]
    internal enum GridInformationType
    {
        Integer,
        String,
        Float,
        Double,
        UnityObject,
        Color
    }
}
