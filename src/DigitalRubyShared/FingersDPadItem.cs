using System.CodeDom.Compiler;
using UnityEngine;

namespace DigitalRubyShared
{
    /// <summary>
    /// Items for FingersDPadScript
    /// </summary>
    public enum FingersDPadItem
    {
        /// <summary>
        /// Up
        /// </summary>
        Up,

        /// <summary>
        /// Right
        /// </summary>
        Right,

        /// <summary>
        /// Down
        /// </summary>
        Down,

        /// <summary>
        /// Left
        /// </summary>
        Left,

        /// <summary>
        /// Center
        /// </summary>
        Center
    }
}
