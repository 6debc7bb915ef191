/// <summary>
/// Plain record of one ranking row: user, high score, stage, stars, row number.
/// </summary>
public class RankItem
{
    public string UserId;
    public string userName;
    public int highScore;
    public int stageId;
    public int star;
    public int rowNum;
}
