/*
 * Collects sound clip paths for Resources.Load, each built by prefixing the shared Audio folder.
 * The paths are relative to a Resources folder and carry no file extension, which is the form
 * Resources.Load expects.
 */
using UnityEngine;

public class AssetPaths : MonoBehaviour
{
    public class SoundPaths
    {
        /// <summary>
        /// This must stay above the public fields: static initializers run in text order, and if it
        /// came later each path would be built while this is still null and so would lose the
        /// folder prefix.
        /// </summary>
        private static string soundMainPath = "Audio/";
        public static string STEP                  = soundMainPath + "StepSounds/stepdirt_7"; //dirt
        public static string STEP_ON_GRASS         = soundMainPath +  "";
        public static string WIND                  = soundMainPath +  "";
        public static string ELECTRIC_BALL_SHOOTING= soundMainPath + "ShootingSound/electronic_02";
        public static string VOLTA_DYING           = soundMainPath + "CharacterSounds/Dying-Voices-FEMALE-RPG/DEATH -- Ugh ! you got me!";
        public static string VOLTA_GETTING_HIT     = soundMainPath + "";
        public static string ROCK_BALL             = soundMainPath + "ShootingSound/cannon_02";
        public static string TERBIS_DYING          = soundMainPath + "CharacterSounds/Male_Dying3";
        public static string TERBIS_GETTING_HIT    = soundMainPath + "CharacterSounds/Male_Hit";
        public static string WATER_BALL            = soundMainPath +  "";
        public static string KADAL_DYING           = soundMainPath + "CharacterSounds/Dying-Voices-FEMALE-RPG/DEATH -- I guess i failed repeat";
        public static string KADAL_GETTING_HIT     = soundMainPath + "";
        public static string FIRE_BALL             = soundMainPath + "" ;
        public static string IGNEOS_DYING          = soundMainPath + "";
        public static string IGNEOS_GETTING_HIT    = soundMainPath +"";
    }
}
