/// <summary>
/// Plain record of one level result: score, stars, flag, chapter and count.
/// </summary>
public class PlayerLevelItem 
{
    public int LevelId;
    public int Score;
    public int Star;
    public int Flag;
    public int chapterId;
    public int levelCnt;
}
