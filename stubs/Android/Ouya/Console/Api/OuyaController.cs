// Stands in for the OUYA SDK's Ouya.Console.Api.OuyaController. The stand-in console has four pads
// connected, whose input devices have the ids 0 to 3 and are players 0 to 3.
namespace Ouya.Console.Api
{
    /// <summary>OUYA pads.</summary>
    public class OuyaController
    {
        /// <summary>Gets the player number (0 to 3) of a pad's input device, or -1 if it is no pad.</summary>
        public static int GetPlayerNumByDeviceId(int deviceId)
        {
            return deviceId >= 0 && deviceId < 4 ? deviceId : -1;
        }
    }
}
