/// <summary>
/// Round state of the shooting mode shared by the game and its view: the gate (counted from 1),
/// the member count, the score and the local player's health.
/// </summary>
public class ShotModel : Singleton<ShotModel>
{
    public int CurrGate = 1;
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
}
