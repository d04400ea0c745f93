// Stands in for the physics engine's 2D unit conversion: the 2D simulation works in metres, the screen in pixels.
using WaveEngine.Common.Math;

namespace WaveEngine.Physics
{
    /// <summary>Converts between display units (pixels) and simulation units (metres), 100 pixels a metre.</summary>
    public static class Physic2DConvertUnits
    {
        private const float DisplayUnitsPerSimUnit = 100f;

        /// <summary>Converts a length to display units.</summary>
        public static float ToDisplayUnits(float simUnits)
        {
            return simUnits * DisplayUnitsPerSimUnit;
        }

        /// <summary>Converts a point to display units.</summary>
        public static Vector2 ToDisplayUnits(Vector2 simUnits)
        {
            return simUnits * DisplayUnitsPerSimUnit;
        }

        /// <summary>Converts a length to simulation units.</summary>
        public static float ToSimUnits(float displayUnits)
        {
            return displayUnits / DisplayUnitsPerSimUnit;
        }

        /// <summary>Converts a point to simulation units.</summary>
        public static Vector2 ToSimUnits(Vector2 displayUnits)
        {
            return displayUnits / DisplayUnitsPerSimUnit;
        }
    }
}
