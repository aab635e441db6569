using System;
using System.Windows;

namespace PhaseIt
{
    /// <summary>
    /// Serializable, so derived project data, including the saved icon position, can be serialized.
    /// </summary>
    [Serializable]
    public abstract class DataInstance
    {
        /// <summary>
        /// Used to save position of icon after moving
        /// </summary>
        public Point CanvasIconPosition { get; set; }
    }
}
