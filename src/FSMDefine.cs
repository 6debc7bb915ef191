//状态编号
public enum StateID
{
    /// <summary>
    /// Zero is the default of any StateID, so NullStateId is what an unset state reads as.
    /// </summary>
    NullStateId = 0,
    Idle = 1,
    Run = 2,
    Atk = 3,
    BeAtk = 4,
    Die = 5,
    Climb = 6,
    Appear = 7,
    Spawn = 8,
    Patrol = 9,
    TurnPosition = 10,
}

//状态转换
public enum Transition
{
    /// <summary>
    /// Each Transition shares its number with the StateID it leads to, e.g. ToRun = 2 and Run = 2.
    /// </summary>
    NullTransition = 0,
    ToIdle = 1,
    ToRun = 2,
    ToAtk = 3,
    ToBeAtk = 4,
    ToDie = 5,
    ToClimb = 6,
    ToAppear = 7,
    ToSpawn = 8,
    ToPatrol = 9,
    ToTurnPosition = 10,
}
