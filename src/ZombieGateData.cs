/*
 * Serializable BaseConfigData row with Name, Hp, KillCount, Gun, Ename, string Role1 to Role4 and
 * RoleN, and CombKillDelta.
 */
using System;

[Serializable]
public class ZombieGateData : BaseConfigData
{
    public string Name;
    public int Hp;
    public int KillCount;
    public int Gun;
    public string Ename;
    public string Role1;
    public string Role2;
    public string Role3;
    public string Role4;
    public string RoleN;
    public float CombKillDelta;
}
