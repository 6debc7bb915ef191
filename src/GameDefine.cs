//兑换码类型
public enum CdkType
{
    /// <summary>
    /// No member is 0, so a default or uninitialized CdkType holds a value that no name here
    /// matches.
    /// </summary>
    bangbangtang = 1,
    tiequanhu = 2,
    shenmuyuan = 3,
    bingfenglu = 4,
    huoyanhe = 5,
    shijiaxiong = 6,
    shouqiang = 7,
    chongfengqiang = 8,
    huoyanqiang = 9,
    jiguangqiang = 10,
    daodan = 11,
    coin = 12,
    hudun = 13,
    yuanzidan = 14,
    原子弹 = 15,
}

//资源文件类型
public enum FileIdType
{
    /// <summary>
    /// Values run from 0 to 8 with no gaps, so any int in that range casts to a named member.
    /// </summary>
    Effects = 0,
    Monster = 1,
    Weapon = 2,
    Bullet = 3,
    ScenePrefab = 4,
    UI = 5,
    ShotGame = 6,
    ZombieGame = 7,
    TankGame = 8,
}

//游戏状态
enum GameState
{
    /// <summary>
    /// GameState has no access modifier, so it is internal, unlike the other enums here, and public
    /// members of public types cannot expose it.
    /// </summary>
    Game_Init = 0,
    Game_Success = 1,
    Game_Pause = 2,
    Game_Failure = 3,
    Game_Player_Failure = 4,
    Game_Exit = 5,
}

//游戏类型
public enum GameType
{
    Huoxiantuxi = 0,
    Shangshiweigong = 1,
    Fieldrunners = 2,
    Tank = 3,
}

//商品类型
public enum GoodsType
{
    single = 0,
    multiple = 1,
}

//枪板按键
public enum GunBoardKey
{
    /// <summary>
    /// Key codes 3 to 6 have no member; casting such a raw code still succeeds but gives an unnamed
    /// value.
    /// </summary>
    Key1 = 1,
    Key2 = 2,
    Key7 = 7,
    Key8 = 8,
}

//枪板滚轮
public enum GunBoardRollKey
{
    Key1 = 1,
    Key2 = 2,
}

//语言
public enum IDS
{
    CN = 1,
    EN = 2,
    KR = 3,
    RU = 4,
    SP = 5,
    JP = 6,
    PN = 7,
    RO = 8,
}

//多语言资源类型
public enum IDS_Type
{
    Txt = 1,
    Pic = 2,
}

//物品类型
public enum ItemType
{
    /// <summary>
    /// Here bangbangtang is 0, the default, while CdkType.bangbangtang is 1, so casting between the
    /// two enums does not keep the meaning.
    /// </summary>
    bangbangtang = 0,
    gold = 1,
    prop = 2,
    skill = 3,
    hero = 4,
    rmb = 5,
    strength = 6,
    more = 7,
}

//关卡类型
public enum LevelType
{
    /// <summary>
    /// Teach is below zero, so default(LevelType) is Normal.
    /// </summary>
    Teach = -1,
    Normal = 0,
    Score = 1,
    TimeLimitKill = 2,
    Guard = 3,
    Capture = 4,
}

//音频类型
public enum MusicType
{
    mp3 = 0,
    wav = 1,
}

//通知类型
public enum NotifyType
{
    /// <summary>
    /// Members run from 0 to 49 without gaps, fifty in all, and the default value is NetError.
    /// </summary>
    NetError = 0,
    MonsterDied = 1,
    FoundImageTarget = 2,
    MonsterBulletHitTarget = 3,
    InterPhoneInGround = 4,
    MonsterDieIntentToPlayer = 5,
    UpdateAimPoint = 6,
    UpdatePlayerAtk = 7,
    OnItemClick = 8,
    RollKey = 9,
    NewArGun = 10,
    GunDisconnect = 11,
    PressKey = 12,
    GunConnect = 13,
    ClearGun = 14,
    SearchGun = 15,
    UpdatePlayerAtkShow = 16,
    UpdateObtainEnergy = 17,
    UpdateCoin = 18,
    UpdateDiamond = 19,
    CreateGame = 20,
    StartGame = 21,
    PauseGame = 22,
    EndGame = 23,
    ExitGame = 24,
    BeginDaojishi = 25,
    EndDaojishi = 26,
    NextGate = 27,
    UpdateBullet = 28,
    PlayerBeHit = 29,
    MonsterBeKilled = 30,
    OtherPlayerJoin = 31,
    SelfPlayerJoin = 32,
    DiscoveryRoom = 33,
    SwitchWeapon = 34,
    ShowWave = 35,
    ShowMember = 36,
    ShowGameResult = 37,
    ShowPlayerHp = 38,
    ShakeZhunxin = 39,
    ZombieCombKill = 40,
    TankCombKill = 41,
    TankSelectGroup = 42,
    TankCannonAim = 43,
    TankShowZhunxin = 44,
    TankChangeRank = 45,
    TankUpdateHp = 46,
    Huandan = 47,
    HuandanOk = 48,
    NoBullet = 49,
}

//运行平台
public enum PLAFORM_ENV
{
    /// <summary>
    /// These are ordinary enum values that share names with Unity's platform define symbols;
    /// compiling for a platform does not set them.
    /// </summary>
    UNITY_EDITOR = 0,
    UNITY_ANDROID = 1,
    UNITY_IPHONE = 2,
}

//平台类型
public enum PlatformType
{
    Individual = 0,
    XiaoC = 1,
}

//玩家状态
public enum PlayerStates
{
    Normal = 0,
    UpdateHero = 1,
    UpdateWeapon = 2,
    UpdateProp = 3,
}

//道具编号
public enum ProId
{
    bangbangtang = 12001,
    coin = 12002,
    shield = 12003,
    Crit = 100010,
    AmoForHandgun = 100011,
    AmoForMP = 100012,
    AmoForFlamegun = 100013,
    /// <summary>
    /// AmoForMissile (100015) is declared before AmoForLasergun (100014), so Enum.GetValues, which
    /// sorts by value, lists Lasergun first.
    /// </summary>
    AmoForMissile = 100015,
    AmoForLasergun = 100014,
}

//资源类型
public enum ResourceType
{
    kXml = 0,
}

//奖励状态
public enum RewardState
{
    /// <summary>
    /// Values rise with progress, so a check such as &gt;= Finished covers both Finished and
    /// Received.
    /// </summary>
    Unfinished = 0,
    Finished = 1,
    Received = 2,
}

//购买入口
public enum SalePlace
{
    WeaponView = 0,
    MechaView = 1,
    ShopView = 2,
    ProbationBuyView = 3,
}

//场景类型
public enum SceneType
{
    Null = -1,
    EntryScene = 0,
    LoadingScene = 1,
    MainScene = 2,
    ShotScene = 3,
    ZombieScene = 4,
    Fieldrunners = 5,
    TankScene = 6,
}

//模式选择按钮
public enum SelectBtn
{
    AdventureBtn = 0,
    SurvivalBtn = 1,
    ExtralBtn = 2,
}

//UGUI界面类型
public enum UGUIViewType
{
    NullView = 0,
    Searching = 1,
    List = 2,
    /// <summary>
    /// ActiveView is 3 here but 6 in ViewType, so casting between the two view enums does not keep
    /// the meaning.
    /// </summary>
    ActiveView = 3,
    CheckSwitchFlag = 4,
    VersionUpdate = 5,
    BleLoading = 6,
    XiaoCMsg = 7,
    XiaoCLogin = 8,
    XiaoCModeSelect = 9,
    XiaoXHealthData = 10,
}

//界面类型
public enum ViewType
{
    NullView = 0,
    LoadingView = 1,
    MainView = 2,
    ShotView = 3,
    MessageView = 4,
    WaitLoadView = 5,
    ActiveView = 6,
    ZombieView = 7,
    FieldrunnersView = 8,
    ConfigView = 9,
    TankView = 10,
    HelpView = 11,
    ExitView = 12,
    StartView = 13,
    LangView = 14,
}
