using System;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Default layers
    /// </summary>
    public static class DefaultLayers
    {
        #region Public Fields

        /// <summary>
        /// Opaque layer.
        /// </summary>
        public static readonly Type Opaque = typeof(OpaqueLayer);

        /// <summary>
        /// Alpha layer.
        /// </summary>
        public static readonly Type Alpha = typeof(AlphaLayer);

        /// <summary>
        /// Additive layer
        /// </summary>
        public static readonly Type Additive = typeof(AdditiveLayer);

        /// <summary>
        /// Gui layer.
        /// </summary>
        public static readonly Type GUI = typeof(GUILayer);

        /// <summary>
        /// Debug layer.
        /// </summary>
        public static readonly Type Debug = typeof(DebugLayer);
        #endregion
    }
}
