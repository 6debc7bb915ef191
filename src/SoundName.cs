/*
 * Maps readable names to sound asset keys as string constants. The earlier groups point to
 * numbered or prefixed asset names. The Shot, Zombie and Tank groups use values identical to their
 * field names. Because these are const, each value is built into every call site.
 */
using UnityEngine;

/// <summary>
/// Lookups by these keys compare strings, so case matters, as in Shot_enemy_Death.
/// </summary>
public class SoundName
{
//Bgm
    //主题歌
    public const string ThemeMusic = "Sound_back_001";
    //菜单界面
    public const string MenuMusic = "Sound_back_002";
    //关卡音乐合集
    public const string LevelMusic01 = "Sound_back_003";
    /// <summary>
    /// The level tracks use consecutive numbers, which lets a caller choose among them by index.
    /// </summary>
    public const string LevelMusic02 = "Sound_back_004";
    public const string LevelMusic03 = "Sound_back_005";
    public const string LevelMusic04 = "Sound_back_006";
    //BOSS
    public const string BossMusic = "Sound_back_007";
  //Bgm

    //转盘掉出
    public const string StarDishAppearEffect = "Sound_back_011";
//Effect
    //镜头拉近
    public const string ShutterEffect = "Sound_back_014";
  //Effect

//UI跟音效
    //点击
    public const string NormalClickMusic = "10001-ui-dianji";
    //成功
    public const string SuccessMusic = "Sound_ui_002";
    //失败
    public const string FailMusic = "Sound_ui_003";
    //胜利
    public const string WinMusic = "Sound_ui_004";
    //失败
    public const string LoseMusic = "Sound_ui_005";
    //掉落
    public const string StarFallEffect = "Sound_ui_006";
    //倒计时音效(以1.5Sec为间隔循环)
    public const string CountFinishTimeEffect = "Sound_ui_007";

    //退出
    public const string EixtMusic = "Sound_ui_008";
    //3秒倒计时（弹簧音效）
    public const string CountdownMusic = "Sound_ui_009";

    //领取宝箱
    public const string GetRewardsMusic = "Sound_ui_011";
    //设置界面
    public const string SetVoiceMusic = "Sound_ui_012";
    

    //游戏选择界面UI提示语音
    public const string GameSelectMusic = "Sound_ui_013";
    //技能按钮出现
    public const string SkillButtonAppearEffect = "Sound_ui_014";

    //三种枪械UI提示语音
    //近战
    public const string CloserMusic = "Sound_ui_015";
    //手枪
    public const string PistolEffect = "Sound_ui_016";
    //喷火器
     public const string MachineGunlEffect = "Sound_ui_017";
    //电锯
    public const string FireGunEffect =  "Sound_ui_018";
    //激光枪
    public const string LaserGunEffect = "Sound_ui_019";
    //导弹
    public const string MissileEffect = "Sound_ui_020";
    //导弹击中
    public const string MissileHitEffect = "Sound_ui_021";
    //武器更换
    public const string ChangeWeaponEffect = "Sound_ui_022";
    //BOSS来袭
    public const string BossComeMusic = "Sound_ui_023";
    //战斗开始
    public const string BattleStarMusic = "Sound_ui_024";
    //战斗到达提示
    public const string BattleEndMusic = "Sound_ui_025";
    //盾牌打开
    public const string OpenShieldEffect = "Sound_eff_008";
    //建筑升级
    public const string BuildingUpgradeEffect = "50001-jianzhu-up";
    //镶嵌
    public const string BuildingXiangqianEffect = "50002-jianzhu-xiangqian";



    /// <summary>
    /// The Shot set has background, fire, hit, loss, promotion, start, spawn and death keys, but no
    /// second gun key and no enemy_beiji key.
    /// </summary>
    public const string Shot_bg = "Shot_bg";
    public const string Shot_gun = "Shot_gun";
    public const string Shot_hit = "Shot_hit";
    public const string Shot_lost = "Shot_lost";
    public const string Shot_promote = "Shot_promote";
    public const string Shot_readygo = "Shot_readygo";
    public const string Shot_enemy_create = "Shot_enemy_create";
    public const string Shot_enemy_Death = "Shot_enemy_Death";

    //僵尸
    public const string Zombie_bg = "Zombie_bg";
    /// <summary>
    /// Zombie repeats the Shot pattern with its own prefix and adds Zombie_gun1 and
    /// Zombie_enemy_beiji.
    /// </summary>
    public const string Zombie_gun = "Zombie_gun";
    public const string Zombie_gun1 = "Zombie_gun1";
    public const string Zombie_hit = "Zombie_hit";
    public const string Zombie_lost = "Zombie_lost";
    public const string Zombie_promote = "Zombie_promote";
    public const string Zombie_readygo = "Zombie_readygo";
    public const string Zombie_enemy_create = "Zombie_enemy_create";
    public const string Zombie_enemy_Death = "Zombie_enemy_Death";
    public const string Zombie_enemy_beiji = "Zombie_enemy_beiji";

    //坦克大战
    public const string Tank_bg = "Tank_bg";
    /// <summary>
    /// Tank has the same keys as Zombie plus Tank_add_pao.
    /// </summary>
    public const string Tank_gun = "Tank_gun";
    public const string Tank_gun1 = "Tank_gun1";
    public const string Tank_hit = "Tank_hit";
    public const string Tank_lost = "Tank_lost";
    public const string Tank_promote = "Tank_promote";
    public const string Tank_readygo = "Tank_readygo";
    public const string Tank_enemy_create = "Tank_enemy_create";
    public const string Tank_enemy_Death = "Tank_enemy_Death";
    public const string Tank_enemy_beiji = "Tank_enemy_beiji";
    public const string Tank_add_pao = "Tank_add_pao";
    /// <summary>
    /// These last keys are Tank-only, covering movement, vertical and horizontal adjustment,
    /// up_junjie and picking up a box.
    /// </summary>
    public const string Tank_move = "Tank_move";
    public const string Tank_vertical_adjust = "Tank_vertical_adjust";
    public const string Tank_horizontal_adjust = "Tank_horizontal_adjust";
    public const string Tank_up_junjie = "Tank_up_junjie";
    public const string Tank_pickupbox = "Tank_pickupbox";
}
