/// <summary>
/// Round state that FieldrunnersView shows when a round starts: the score and the local player's
/// health.
/// </summary>
public class FieldrunnersModel : Singleton<FieldrunnersModel>
{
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
