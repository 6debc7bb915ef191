//消息编号
public enum MESSAGE_ID
{
    NONE = -1,
    /// <summary>
    /// Each request is even and its response is the next odd number, e.g. REQ_SHOP 1004 pairs with
    /// RES_SHOP 1005.
    /// </summary>
    REQ_LOGIN = 1000,
    RES_LOGIN = 1001,
    REQ_RANK = 1002,
    RES_RANK = 1003,
    REQ_SHOP = 1004,
    RES_SHOP = 1005,
    REQ_TASK = 1006,
    RES_TASK = 1007,
    REQ_SETTLE = 1008,
    RES_SETTLE = 1009,
    REQ_TEACH = 1010,
    RES_TEACH = 1011,
    REQ_MAIL = 1012,
    RES_MAIL = 1013,
}

//消息类型
public enum MESSAGE_TYPE
{
    GAME = 0,
}

//返回结果
public enum RESULT_TYPE
{
    /// <summary>
    /// Only SUCCESS is zero; every other result is negative, so any value below zero is an error.
    /// </summary>
    SUCCESS = 0,
    DATABASE_ERROR = -1,
    NO_DATA = -2,
    EXISTS_DATA = -3,
    INVALID_PARAMETER = -4,
    SESSION_END = -5,
    NETWORK_ERROR = -6,
    INVALID_SEQUENCE = -7,
    NOT_ENOUGH = -8,
    FULL_LEVEL = -9,
    REPEAT = -10,
    OVERLOAD = -11,
    AccountAbnormal = -12,
    TIME_OUT = -99,
    HACKING = -100,
    INVALIDCODE = -201,
    NOMATCH_CODE_FUN = -202,
    NOMATCH_CODE_UUID = -203,
    DEFAULT_ERROR = -999,
}

//操作类型
public enum OPType
{
    /// <summary>
    /// The values are sparse (12, 200, 201), so they cannot serve as array indexes.
    /// </summary>
    ScanCdk = 12,
    SwitchFlag = 200,
    CheckVersion = 201,
}

//开关类型
public enum SwitchType
{
    ScanCdk = 0,
}
