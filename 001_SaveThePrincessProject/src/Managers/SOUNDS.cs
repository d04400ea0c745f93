/*
 * Identifies every playable sound effect: a numbered block of foot jump sounds bounded by
 * Jump_Foot_START and Jump_Foot_MAX, then other effects and a closing LAST entry.
 */
namespace SaveThePrincessProject.Managers
{
    /// <summary>Sound that can be played</summary>
    public enum SOUNDS
    {
        Jump_Foot_START,
        /// <summary>
        /// Jump_Foot_1 is forced to 0, the same value as Jump_Foot_START, so Jump_Foot_13 is 12,
        /// Jump_Foot_MAX is 13 and Jump_Wood continues at 14.
        /// </summary>
        Jump_Foot_1=0,      Jump_Foot_2,        Jump_Foot_3,        Jump_Foot_4,        Jump_Foot_5,     
        Jump_Foot_6,        Jump_Foot_7,        Jump_Foot_8,        Jump_Foot_9,        Jump_Foot_10,      
        Jump_Foot_11,       Jump_Foot_12,       Jump_Foot_13,       Jump_Foot_MAX,                  
        Jump_Wood,          Jump_Dirt,          Jump_Shoe,          Coin1,           Coin_2,       
        Coin_3,             Coin_4,             Coin_5,             Coin_Combo,         Falling,           
        EvilGuy,            Broken,             Power,              Punch,           IceImpact,      
        Splash,             Congratulation,     Positive_Sound_1,   ReadyGo,         Teleport,          
        Yahoo,              Warning,            Bells,              Blablabla,       Grinch_Jump,
        LAST
    };
}
