/*
 * Layer name strings for enemies, players and player bullets.
 */
using UnityEngine;
public class LayerName
{
    public static string ShotEnemy = "ShotEnemy";
    public static string ShotPlayer = "ShotPlayer";
    public static string ShotPlayerBullet = "ShotPlayerBullet";
}
