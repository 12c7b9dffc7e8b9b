using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRubyShared
{
    /// <summary>
    /// Gesture updated delegate
    /// </summary>
    public delegate void GestureRecognizerUpdated(GestureRecognizer gesture, ICollection<GestureTouch> touches);

    /// <summary>
    /// State of a gesture
    /// </summary>
    public enum GestureRecognizerState
    {
        /// <summary>
        /// The gesture is inactive
        /// </summary>
        Possible,

        /// <summary>
        /// The gesture was just began
        /// </summary>
        Began,

        /// <summary>
        /// The gesture is executing
        /// </summary>
        Executing,

        /// <summary>
        /// The gesture ended
        /// </summary>
        Ended,

        /// <summary>
        /// End is pending on some other operation (i.e. animation)
        /// </summary>
        EndPending,

        /// <summary>
        /// The gesture failed
        /// </summary>
        Failed
    }
}
