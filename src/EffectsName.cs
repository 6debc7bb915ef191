/*
 * Static effect-name strings reached without the Singleton instance. DamageNums holds five names
 * and FrontSights three, indexed from zero.
 */
using UnityEngine;

public class EffectsName : Singleton<EffectsName>
{
    public static string ChooseWeapon = "UI_Effect_Choose_Weapon";
    public static string[] DamageNums = new string[5]{ "UI_Effects_shanghaishuzi_01", "UI_Effects_shanghaishuzi_02",
         "UI_Effects_shanghaishuzi_03","UI_Effects_shanghaishuzi_04","UI_Effects_shanghaishuzi_05"};
    public static string[] FrontSights = new string[3] { "UI_Effects_zhunxing_01", "UI_Effects_zhunxing_02", "UI_Effects_zhunxing_03" };
    public static string PlayerGetHit = "UI_Effects_pingmushouji";
    public static string BattleWin = "UI_zhandoushengli";
}
