/// <summary>
/// IDSSetting texts of the XiaoC mode-select screen (ids 33-35).
/// </summary>
public enum INT_TEXT
{
    health_hit_mode = 33,
    normal_hit_mode = 34,
    Start = 35,
}
