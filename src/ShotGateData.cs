/*
 * Serializable BaseConfigData row carrying Name, Hp, Score, Gun and Ename values.
 */
using System;

[Serializable]
public class ShotGateData : BaseConfigData
{
    public string Name;
    public int Hp;
    public int Score;
    public int Gun;
    public string Ename;
}
