/*
 * Acts as the abstract base for game controllers and is published as MonoSingleton<TankGameBase>,
 * which is how TankFirstPerson reaches the running game. While enabled it listens for the
 * StartGame and gun key notifications and for the ArGunImpl callbacks. Key presses are routed to
 * CmdFire, CmdStopFire and the PressKey hooks. Roll changes go through a dead zone and are stored
 * in BlueGunRoll. The isStart and isPause flags gate the input, so overrides of the On* hooks need
 * to call base to keep those flags right.
 */
using UnityEngine;

public abstract class TankGameBase : MonoSingleton<TankGameBase>
{
    /// <summary>
    /// 游戏准备就绪，可以开始游戏的标识
    /// </summary>
    protected bool isStart;
    /// <summary>
    /// 游戏是否暂停
    /// </summary>
    protected bool isPause;
    /// <summary>
    /// Written directly by OnStartGame. The ComboHit setter is the path that shows the combo
    /// effect.
    /// </summary>
    protected int comboHit;
    private bool isPress;
    /// <summary>
    /// Keeps the combo effect instance so it can be reused until it is destroyed.
    /// </summary>
    private Transform lianjiEff;

    protected float horValue;
    protected float verValue;

    /// <summary>
    /// Read on every physics step by TankFirstPerson: x drives the tank, y turns it.
    /// </summary>
    [HideInInspector]
    public Vector2 BlueGunRoll = Vector2.zero;

    protected TankGameBase()
    { 
    }
    // Use this for initialization
    protected override void AwakeHandle()
    {
        base.AwakeHandle();
    }
    /// <summary>
    /// Runs the base singleton teardown first, then the subclass hook.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        OnDestroyHandler();
    }
    protected virtual void OnDestroyHandler()
    { 
    }

    public bool IsStart
    {
        get { return isStart; }
    }

    public bool IsPause
    {
        get { return isPause; }
    }

    /// <summary>
    /// The combo counter (UI_Effect_lianji) shows the count; a new one is made once the last has
    /// gone.
    /// </summary>
    protected virtual void ShowComboEffect()
    {
        // Unity treats a destroyed lianjiEff as false, so that case builds a new effect. Otherwise
        // the count is shown only while CanAdd allows it, and the hit is not shown when it does
        // not.
        if (!lianjiEff)
        {
            lianjiEff = ResourceManager.Instance.InstBundleRes(FileIdType.TankGame, "Effects/UI_Effect_lianji", true).transform;
            lianjiEff.SetParent(RootManager.Instance.UiEffectRoot, false);
            lianjiEff.GetComponent<UI_Effect_lianji>().Show(comboHit);
        }
        else if (lianjiEff.GetComponent<UI_Effect_lianji>().CanAdd)
            lianjiEff.GetComponent<UI_Effect_lianji>().Show(comboHit);
    }

    public int ComboHit
    {
        get { return comboHit; }
        // The effect starts at two hits: setting 1 shows nothing and setting 2 shows it.
        set
        {
            comboHit = value;

            if (comboHit >= 2)
            {
                ShowComboEffect();
            }
        }
    }

    /// <summary>
    /// The ArGunImpl callbacks are released only when that instance exists, which mirrors OnEnable.
    /// </summary>
    protected virtual void OnDisable()
    {
        Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.StartGame, OnStartGame);
        Singleton<NotificationCenter_Val<KeyPressStruct>>.Instance.UnregisterObserver(NotifyType.PressKey, OnGunKeyPressHandler);
        if (ArGunImpl.Instance)
        {
            ArGunImpl.Instance.ReleaseCallBack(null, OnGunKeyPressHandler, OnRollChangeHandler, null);
        }
    }

    protected virtual void OnEnable()
    {
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.StartGame, OnStartGame);
        Singleton<NotificationCenter_Val<KeyPressStruct>>.Instance.RegisterObserver(NotifyType.PressKey, OnGunKeyPressHandler);
        if (ArGunImpl.Instance)
        {
            ArGunImpl.Instance.ListenCallBack(null, OnGunKeyPressHandler, OnRollChangeHandler, null);
        }
    }

    /// <summary>
    /// Values strictly between -0.3 and 0.3 become 0, so 0.25 gives 0 and 0.3 is kept. Each
    /// callback changes one axis, and both are copied so the other axis keeps its last value.
    /// </summary>
    private void OnRollChangeHandler(RollChangeStruct_FixedKeyValue rollChangeStruct)
    {
        if (rollChangeStruct.RollKey == GunBoardRollKey.Key1)
        {
            horValue = rollChangeStruct.KeyValue;
            if (horValue > -0.3f && horValue < 0.3f)
            {
                horValue = 0;
            }
        }
        else if (rollChangeStruct.RollKey == GunBoardRollKey.Key2)
        {
            verValue = rollChangeStruct.KeyValue;
            if (verValue > -0.3f && verValue < 0.3f)
            {
                verValue = 0;
            }
        }

        BlueGunRoll.x = horValue;
        BlueGunRoll.y = verValue;

        Debug.Log("BlueGunRoll:" + BlueGunRoll.x + "#" + BlueGunRoll.y);
    }

    /// <summary>
    /// Sets comboHit through the field, so the reset does not trigger the combo effect. It also
    /// undoes any pause of the time scale.
    /// </summary>
    protected virtual void OnStartGame()
    {
        isStart = true;

        comboHit = 0;
        Time.timeScale = 1;
    }

    protected virtual void OnEndGame()
    {
        isStart = false;
    }

    protected virtual void OnPauseGame(bool isPause)
    {
        this.isPause = isPause;
    }

    /// <summary>
    /// Subclasses fire here when Key1 is pressed.
    /// </summary>
    protected abstract void CmdFire();

    protected virtual void CmdStopFire()
    {
    }

    protected virtual void OnGunKeyPressHandler(KeyPressStruct keyPressStruct)
    {
        Debug.Log(" 蓝牙枪按下");
        // Presses are dropped while no round runs or the game is paused.
        if (!isStart||isPause)
        {
            return;
        }
        // PressFalg true means the key went down. When it is false, only a Key1 release is
        // handled, and it stops firing.
        if (keyPressStruct.PressFalg)
        {
            if (keyPressStruct.KeyValue == GunBoardKey.Key1)
            {
                CmdFire();
            }
            else if (keyPressStruct.KeyValue == GunBoardKey.Key8)
            {
                PressKey8();
            }
            else if (keyPressStruct.KeyValue == GunBoardKey.Key2)
            {
                PressKey2();
            }
            else if (keyPressStruct.KeyValue == GunBoardKey.Key7)
            {
                PressKey7();
            }
        }
        else
        {
            if (keyPressStruct.KeyValue == GunBoardKey.Key1)
            {
                CmdStopFire();

            }
        }
    }
    protected virtual void PressKey7()
    { 
    
    }
    public virtual void PressKey2()
    { 
    
    }
    protected virtual void PressKey8()
    { 
    
    }
}
