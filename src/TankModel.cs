/// <summary>
/// Round state of the tank mode shared by the game, guns, props and view: the shell and bullet
/// pools, the speed and fire-rate bonuses from props, the member count, the score and the local
/// player's health.
/// </summary>
public class TankModel : Singleton<TankModel>
{
    public int BombBullet;
    public int GunBullet;
    public float PlayerAddSpd;
    public float PlayerAddAtkSpd;
    public int Member;
    public int CurrScore;
    public int Hp;
    public int MaxHp;

    /// <summary>
    /// Health as the HUD shows it, e.g. "45/90".
    /// </summary>
    public string HpInfo
    {
        get { return Hp + "/" + MaxHp; }
    }

    /// <summary>
    /// Starts a round afresh: full pools (each weapon's MaxBullet), full health (the Hp of the player
    /// table), no score and no prop bonuses.
    /// </summary>
    public void InitData()
    {
        TankWeaponTable weapons = MonoSingleton<ConfigManager>.Instance.TankWeaponTable;
        BombBullet = weapons.DataByType((int)ETankWeaponType.Cannon).MaxBullet;
        GunBullet = weapons.DataByType((int)ETankWeaponType.MachineGun).MaxBullet;
        Hp = MaxHp = MonoSingleton<ConfigManager>.Instance.TankPlayerTable.Datas[0].Hp;
        CurrScore = 0;
        PlayerAddSpd = PlayerAddAtkSpd = 0;
    }
}
