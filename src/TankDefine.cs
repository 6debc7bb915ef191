public enum ETankWeaponType
{
    /// <summary>
    /// Weapon ids start at 1001 and prop ids at 2001, so the two ranges stay apart.
    /// </summary>
    Cannon = 1001,  //火炮
    MachineGun = 1002,  //机枪
}

//坦克玩家分组
public enum ETankGroup
{
    Own = 0,        //我方
    Enemy = 1,      //敌方
}

//道具类型
public enum ETankPropType
{
    Goods = 0,      //道具
    /// <summary>
    /// Buff is 1 and Skill is 2, numbered on from Goods.
    /// </summary>
    Buff,           //BUFF
    Skill,          //技能
}

//怪物类型定义
public enum ETankMonsterType
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 names no monster.
    /// </summary>
    TankEnemy_01 = 1,
    TankEnemy_02,
    TankEnemy_03,
    TankEnemy_04,
    TankEnemy_05,
    TankEnemy_06,
    TankEnemy_07,
    TankEnemy_08,
    TankEnemy_09,
}

//坦克道具枚举
public enum ETankProp
{
    /// <summary>
    /// These are explicit ids from 2001 to 2010; keep new entries clear of the weapon ids at 1001.
    /// </summary>
    Banshou = 2001,     //扳手
    Paodan = 2002,
    Junxian = 2003,
    Gongji = 2004,
    Fangyu = 2005,
    Sudu = 2006,
    Shesu = 2007,
    Kongzhongdaji = 2008,
    Xiaoxingfeidan = 2009,
    Wudi = 2010
}

//玩家瞄准枚举
public enum ETankZhunxin
{
    /// <summary>
    /// Each hit variant is its base value plus one, and the aimed states are 2 and 3.
    /// </summary>
    Normal = 0,     //正常
    NormalH = 1,    //正常受击
    Aim = 2,        //开镜
    AimH = 3,       //开镜受击
}

//玩家等级枚举
public enum ETankRankAttr
{
    /// <summary>
    /// Numbered from 0 in order, so reordering the entries changes the stored values.
    /// </summary>
    Attak = 0,      //攻击力
    Hp,             //血量
    Speed,          //速度
    ShootSpd,       //射击速度
}
