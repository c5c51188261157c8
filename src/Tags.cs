/*
 * String constants compared against GameObject tags. The four character tags also choose each
 * character's sounds and which attack tag it reacts to.
 */
using System;
using UnityEngine;

public class Tags : MonoBehaviour
{
    public static string VOLTA    = "Volta";
    public static string IGNEOS   = "Igneos";
    public static string TERBIS   = "Terbis";
    public static string KADAL    = "Kadal";
    
    /// <summary>
    /// Characters react to collisions with ENEMY_ATTACK_OBJECT, while every other object using the
    /// animation controller reacts to PLAYER_ATTACK_OBJECT.
    /// </summary>
    public static string PLAYER_ATTACK_OBJECT = "Player Attack Object";
    public static string ENEMY_ATTACK_OBJECT  = "Enemy Attack Object";
    public static string MINION               = "Minion";
    public static string HENCHMAN             = "Henchman";
    public static string EXANIMUS             = "Exanimus";
    
    public static string HP_BAR               = "HPBar";
    
    public static string NEW_BUTTON           = "NewButton";
    public static string LOAD_BUTTON          = "LoadButton";
    public static string DELETE_BUTTON        = "DeleteButton";
    
    /*
     *  Root-Game Object
     */
    public static string Untagged = "Untagged";
    /// <summary>
    /// These match Unity's built-in tags; any tag string here must also exist in the project's tag
    /// list, or comparing against it fails.
    /// </summary>
    public static string Respawn = "Respawn";
    public static string Finish = "Finish";
    public static string EditorOnly = "EditorOnly";
    public static string MainCamera = "MainCamera";
    public static string Player = "Player";
    public static string GameController = "GameController";
}
