/*
 * Holds the round state shared by zombie game modes: whether a round runs, whether it is paused,
 * and the combo count. While enabled it listens for StartGame and for gun key presses, both
 * through the notification center and, when present, ArGunImpl callbacks. Key 1 press and release
 * become CmdFire and CmdStopFire, and keys 8 and 2 become PressKey8 and PressKey2. Subclasses fill
 * in these hooks and extend the start, end and pause steps by calling the base versions.
 */
using UnityEngine;

public abstract class ZombieGameBase : MonoSingleton<ZombieGameBase>
{
    /// <summary>
    /// Set by OnStartGame and cleared by OnEndGame, and it gates all key input.
    /// </summary>
    protected bool isStart;

    protected bool isPause;

    protected int comboHit;

    protected ZombieGameBase() { } 

    protected override void AwakeHandle()
    {
        base.AwakeHandle();  
    }

    protected override void OnDestroy()
    {
        // The subclass cleanup hook runs after the singleton base's own OnDestroy.
        base.OnDestroy();

        OnDestroyHandler();
    }

    protected virtual void OnDestroyHandler()
    {

    }

    public bool IsStart
    {
        get
        {
            return isStart;
        }
    }

    public bool IsPause
    {
        get
        {
            return isPause;
        }
    }

    //是否按下按键射击
    private bool isPress;

    //显示连击效果
    private Transform lianjiEff;

    /// <summary>
    /// The counter is made at the second hit and counts on while its window runs; once it is gone,
    /// the next hit makes a new one.
    /// </summary>
    protected virtual void ShowComboEffect()
    {
        // Unity's object test treats a destroyed effect as missing, so once the previous counter
        // is destroyed a new one is loaded under UiEffectRoot.
        if (!lianjiEff)
        {
            lianjiEff = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ZombieGame, "Effects/UI_Effect_lianji").transform;
            lianjiEff.SetParent(MonoSingleton<RootManager>.Instance.UiEffectRoot, false);
            lianjiEff.GetComponent<UI_Effect_lianji>().Show(comboHit);
        }
        else
        {
            if (lianjiEff.GetComponent<UI_Effect_lianji>().CanAdd)
            {
                lianjiEff.GetComponent<UI_Effect_lianji>().Show(comboHit);
            }
        }
    }

    public int ComboHit
    {
        get
        {
            return comboHit;
        }
        set
        {
            comboHit = value;
            // Values below 2 are only stored. Going from 1 to 2 creates or updates the counter.
            if (comboHit >= 2)
            {
                ShowComboEffect();
            }
        }
    }

    protected abstract void CmdFire();

    protected virtual void OnDisable()
    {
        Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.StartGame, OnStartGame);

        Singleton<NotificationCenter_Val<KeyPressStruct>>.Instance.UnregisterObserver(NotifyType.PressKey, OnGunKeyPressHandler);

        if (ArGunImpl.Instance)
        {
            ArGunImpl.Instance.ReleaseCallBack(null, OnGunKeyPressHandler, null, null);
        }
    }

    protected virtual void OnEnable()
    {
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.StartGame, OnStartGame);

        Singleton<NotificationCenter_Val<KeyPressStruct>>.Instance.RegisterObserver(NotifyType.PressKey, OnGunKeyPressHandler);

        if (ArGunImpl.Instance)
            ArGunImpl.Instance.ListenCallBack(null, OnGunKeyPressHandler, null, null);
    }

    protected virtual void OnStartGame()
    {
        isStart = true;

        comboHit = 0;

        Time.timeScale = 1;
    }

    //关闭之后调用
    protected virtual void OnEndGame()
    {
        isStart = false;
    }

    protected virtual void OnPauseGame(bool isPause)
    {
        this.isPause = isPause;
    }

    protected virtual void CmdStopFire()
    { 
    
    }
    //蓝牙枪按键
    protected virtual void OnGunKeyPressHandler(KeyPressStruct keyPressStruct)
    {
        Debug.Log(" 蓝牙枪按下");

        // Presses are ignored while no round runs or the game is paused.
        if (!isStart || isPause)
        {
            return;
        }

        if (keyPressStruct.PressFalg)
        {
            if (keyPressStruct.KeyValue == GunBoardKey.Key1)
            {
                CmdFire();
            }
            else if (keyPressStruct.KeyValue == GunBoardKey.Key8)
            { 
                //切换武器 
                PressKey8();

            }
            else if (keyPressStruct.KeyValue == GunBoardKey.Key2)
            {
                PressKey2();
            }
        }
        else if (keyPressStruct.KeyValue == GunBoardKey.Key1)
        {
            CmdStopFire();
        }
    }

    protected virtual void PressKey8()
    {
        
    }

    public virtual void PressKey2()
    {

    }
}
