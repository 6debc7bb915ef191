/// <summary>
/// 此为玩家增加任务进度模版
/// </summary>
public class DailyTaskItem
{
    /// <summary>
    /// 任务ID
    /// </summary>
    public int DailyTaskId;

    /// <summary>
    /// 任务值
    /// </summary>
    public int TaskValue;

    /// <summary>
    /// 任务的领取状态
    /// </summary>
    public RewardState DailyTaskState;
}
