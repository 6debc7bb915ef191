/// <summary>
/// One row of the zombie mode's HP board; Hp is kept next to MaxHp for that player.
/// </summary>
public struct ZombiePlayerHpData
{
    public uint NetId;
    public int Hp;
    public int MaxHp;
    public string Name;
}
