/*
 * Abstract singleton base for the shot game. While enabled, it listens for start-game and
 * key-press notifications, and for the gun device callback when one exists. It keeps the start,
 * pause and combo state and routes button presses: Key1 fires or stops firing, while Key8 and Key2
 * call hooks that subclasses override. OnDestroy runs the base cleanup, then OnDestroyHandler.
 */
using UnityEngine;

public abstract class ShotGameBase : MonoSingleton<ShotGameBase>
{
    protected bool isStart;
    protected bool isPause;
    protected int comboHit = 0;

    private bool isPress;

    /// <summary>
    /// The single combo effect instance, reused while it still exists.
    /// </summary>
    private Transform lianjiEff;

    protected abstract void CmdFire();

	protected override void AwakeHandle()
	{
        base.AwakeHandle();
    }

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

    /// <summary>
    /// The combo counter (UI_Effect_lianji) shows the count; a new one is made once the last has
    /// gone.
    /// </summary>
    protected virtual void ShowComboEffect()
    {
        // A destroyed Unity object compares as false, so a new effect is loaded once the last one
        // is gone. While CanAdd is false the shown count is not updated.
        if (!lianjiEff)
        {
            lianjiEff = ResourceManager.Instance.InstBundleRes(FileIdType.ShotGame, "Effects/UI_Effect_lianji", true).transform;
            lianjiEff.SetParent(RootManager.Instance.UiEffectRoot, false);
            lianjiEff.GetComponent<UI_Effect_lianji>().Show(comboHit);
        }
        else if (lianjiEff.GetComponent<UI_Effect_lianji>().CanAdd)
        {
            lianjiEff.GetComponent<UI_Effect_lianji>().Show(comboHit);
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
            // Counts of 0 and 1 are stored only; from 2 up the effect shows the new count, so
            // setting 3 shows 3.
            if (comboHit >= 2)
            {
                ShowComboEffect();
            }

        }
    }


    protected virtual void OnDisable()
	{
		Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.StartGame, OnStartGame);
        Singleton<NotificationCenter_Val<KeyPressStruct>>.Instance.UnregisterObserver(NotifyType.PressKey, OnGunKeyPressHandler);
        if (ArGunImpl.Instance)
        {
            ArGunImpl.Instance.ReleaseCallBack(null, OnGunKeyPressHandler);
        }
    }

    protected virtual void OnEnable()
	{
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.StartGame, OnStartGame);
        Singleton<NotificationCenter_Val<KeyPressStruct>>.Instance.RegisterObserver(NotifyType.PressKey, OnGunKeyPressHandler);
        if (ArGunImpl.Instance)
        {
            ArGunImpl.Instance.ListenCallBack(null, OnGunKeyPressHandler);
        }
    }

    /// <summary>
    /// Resets the combo and the time scale so a new round starts unpaused from zero.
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

    protected virtual void CmdStopFire()
    {
    }

    protected virtual void OnGunKeyPressHandler(KeyPressStruct keyPressStruct)
    {
        Debug.Log(" 蓝牙枪按下");

        // Presses are dropped while no round runs or the game is paused; a release still stops
        // the fire held when the round ended.
        if ((!isStart || isPause) && keyPressStruct.PressFalg)
            return;

        if (keyPressStruct.PressFalg)
        {
            if ((keyPressStruct.KeyValue) == GunBoardKey.Key1)
            {
                CmdFire();
          }
            else if ((keyPressStruct.KeyValue) == GunBoardKey.Key8)
            {
                PressKey8();
           }
            else if ((keyPressStruct.KeyValue) == GunBoardKey.Key2)
                PressKey2();
        }
        else
        {
            // Only a Key1 release acts; releases of other keys are ignored.
            if ((keyPressStruct.KeyValue) == GunBoardKey.Key1)
            {
                CmdStopFire();
            }
             
        }
    }

    protected virtual void PressKey8()
    {

    }
    public virtual void PressKey2()
    {
    }


}
