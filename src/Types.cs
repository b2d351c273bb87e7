/*
 * Plain data structs for game progress and interface settings, copied by value.
 */
using UnityEngine;


public struct GameData
{
    public int level;
    public PlayerStats stats;
    public PlayerStats prelevel_stats;
    public int cats_left;
}



public struct InterfaceData
{    
    public Vector2 tapstart;    
    public string sel_obj;
    public bool sound;
    public bool music;
    public int hscore;
    public int coins;   
    public int language;        

    public Vector2 fieldborders;

    public Vector3 saved_velocity;
    public bool paused;
    public float aspect;

    /// <summary>
    /// Arrays are reference types, so copies of this struct share these arrays.
    /// </summary>
    public bool[] boosters;
    public string[] locales;
}
