/*
 * Holds the game's configuration tables as public fields and fills them from assets under
 * "ConfigData/" in Resources. LoadConfigDataFromAssetBundle is the public entry point; it
 * delegates to LoadConfigData, which loads each table by path through one generic helper. Awake
 * attaches a DontDestroy component to the object. Every table field stays null until the load has
 * run, and running it again assigns each field anew.
 */
using UnityEngine;

public class ConfigManager : MonoSingleton<ConfigManager>
{

    /// <summary>
    /// Each field's type is a BaseConfigDataTable subclass, as the helper's constraint requires.
    /// Each is loaded from a ConfigData path that carries the same name as its type.
    /// </summary>
    public CameraShakeDataTable CameraShakeDataTable;
    public ShotWaveTable ShotWaveTable;
    public ShotGateTable ShotGateTable;
    public ShotMonsterTable ShotMonsterTable;
    public ShotWeaponTable ShotWeaponTable;
    public MultiLanguageDataTable MultiLanguageDataTable;

    public ZombieMonsterTable ZombieMonsterTable;
    public ZombieWaveTable ZombieWaveTable;
    public ZombieGateTable ZombieGateTable;
    public ZombieWeaponTable ZombieWeaponTable;
    public ZombieCombTable ZombieCombTable;

    public FieldrunnersMonsterTable FieldrunnersMonsterTable;
    public FieldrunnersWaveTable FieldrunnersWaveTable;
    public FieldrunnersGateTable FieldrunnersGateTable;
    public FieldrunnersWeaponTable FieldrunnersWeaponTable;
    public FieldrunnersCombTable FieldrunnersCombTable;

    public TankMonsterTable TankMonsterTable;
    public TankWaveTable TankWaveTable;
    public TankPlayerTable TankPlayerTable;
    public TankPlayerRankTable TankPlayerRankTable;
    public TankWeaponTable TankWeaponTable;
    public TankCombTable TankCombTable;
    public TankGoodsTable TankGoodsTable;

    /// <summary>
    /// AddMissingComponent adds DontDestroy only when the object does not already have one, so a
    /// repeated Awake does not stack copies.
    /// </summary>
    void Awake()
    {
        gameObject.AddMissingComponent<DontDestroy>();
    }

    /// <summary>
    /// Loading goes through Resources.Load in LoadConfigData, so the table assets must sit under a
    /// Resources folder at the ConfigData paths.
    /// </summary>
    public void LoadConfigDataFromAssetBundle()
    {
        LoadConfigData();
    }

    /// <summary>
    /// Loads run in field-group order. A missing asset only leaves its own field null and does not
    /// stop the later loads, because Resources.Load returns null instead of throwing.
    /// </summary>
    private void LoadConfigData()
    {
        CameraShakeDataTable = LoadConfigData<CameraShakeDataTable, CameraShakeData>("ConfigData/CameraShakeDataTable");

        //Language
        MultiLanguageDataTable = LoadConfigData<MultiLanguageDataTable, MultiLanguageData>("ConfigData/MultiLanguageDataTable");

        //ShotConfigData
        ShotWaveTable = LoadConfigData<ShotWaveTable, ShotWaveData>("ConfigData/ShotWaveTable");
        ShotGateTable = LoadConfigData<ShotGateTable, ShotGateData>("ConfigData/ShotGateTable");
        ShotMonsterTable = LoadConfigData<ShotMonsterTable, ShotMonsterData>("ConfigData/ShotMonsterTable");
        ShotWeaponTable = LoadConfigData<ShotWeaponTable, ShotWeaponData>("ConfigData/ShotWeaponTable");

        //ZombieConfigData
        ZombieWaveTable = LoadConfigData<ZombieWaveTable, ZombieWaveData>("ConfigData/ZombieWaveTable");
        ZombieGateTable = LoadConfigData<ZombieGateTable, ZombieGateData>("ConfigData/ZombieGateTable");
        ZombieMonsterTable = LoadConfigData<ZombieMonsterTable, ZombieMonsterData>("ConfigData/ZombieMonsterTable");
        ZombieWeaponTable = LoadConfigData<ZombieWeaponTable, ZombieWeaponData>("ConfigData/ZombieWeaponTable");
        ZombieCombTable = LoadConfigData<ZombieCombTable, ZombieCombData>("ConfigData/ZombieCombTable");

        //FieldrunnersConfigData
        FieldrunnersWaveTable = LoadConfigData<FieldrunnersWaveTable, FieldrunnersWaveData>("ConfigData/FieldrunnersWaveTable");
        FieldrunnersGateTable = LoadConfigData<FieldrunnersGateTable, FieldrunnersGateData>("ConfigData/FieldrunnersGateTable");
        FieldrunnersMonsterTable = LoadConfigData<FieldrunnersMonsterTable, FieldrunnersMonsterData>("ConfigData/FieldrunnersMonsterTable");
        FieldrunnersWeaponTable = LoadConfigData<FieldrunnersWeaponTable, FieldrunnersWeaponData>("ConfigData/FieldrunnersWeaponTable");
        FieldrunnersCombTable = LoadConfigData<FieldrunnersCombTable, FieldrunnersCombData>("ConfigData/FieldrunnersCombTable");

        //TankConfigData
        TankWaveTable = LoadConfigData<TankWaveTable, TankWaveData>("ConfigData/TankWaveTable");
        TankPlayerTable = LoadConfigData<TankPlayerTable, TankPlayerData>("ConfigData/TankPlayerTable");
        TankPlayerRankTable = LoadConfigData<TankPlayerRankTable, TankPlayerRankData>("ConfigData/TankPlayerRankTable");

        TankMonsterTable = LoadConfigData<TankMonsterTable, TankMonsterData>("ConfigData/TankMonsterTable");
        TankWeaponTable = LoadConfigData<TankWeaponTable, TankWeaponData>("ConfigData/TankWeaponTable");
        TankCombTable = LoadConfigData<TankCombTable, TankCombData>("ConfigData/TankCombTable");
        TankGoodsTable = LoadConfigData<TankGoodsTable, TankGoodsData>("ConfigData/TankGoodsTable");
    }

    /// <summary>
    /// T2 is used only in the constraint, tying each table type to its row type at compile time.
    /// The as cast yields null when the asset is missing or has another type.
    /// </summary>
    private T1 LoadConfigData<T1, T2>(string path) where T1 : BaseConfigDataTable<T2>
                                                   where T2 : BaseConfigData
    {
        return Resources.Load(path, typeof(T1)) as T1;
    }
}
