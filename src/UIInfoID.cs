/// <summary>
/// MultiLanguage rows named for the Shot and Tank items that show them. The first five are the rows
/// that ShotView and the Zombie/Tank items index by number in the same slots, except the score, the
/// HUD's score row (the Zombie/Tank results show kills in 73); the crate rows follow Tank's 142-145.
/// </summary>
public enum UIInfoID
{
    PlayerNumber = 59,
    ShotRanking = 60,
    RoomNum = 62,
    ShotPlayerScore = 92,
    ShotJoin = 90,
    AddHp = 146,
    AddBomb = 147,
    AddLife = 148,
}
