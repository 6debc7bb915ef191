/*
 * Keeps the current level id in a single static string field.
 */
using UnityEngine;

public class GameInfo:Singleton<GameInfo> 
{
    public static string LevelId;
}
