/*
 * Abstract weapon component implementing TankIWeapon, holding the magazine, fire rate, switch
 * timing and crosshair spread that the concrete guns share. InitData loads a TankWeaponData row.
 * Fire spends a round when allowed and calls OnAtkNode, which stamps atkTime and runs Shot. Shot
 * finds the owning TankPlayerController by network id, spreads the crosshair, casts a ray from
 * that player's camera through it and requests a muzzle effect; subclasses add the bullet spawn.
 * Fire, Switch and Update communicate through isSwitching, canAtk and the two time stamps.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public abstract class TankPlayerGunBase : MonoBehaviour,TankIWeapon
{
    protected Transform gunPoint;
    protected NetworkInstanceId ownerNetId;
    protected TankWeaponData data;
    protected   bool isSwitching;
    protected   bool canAtk;
    protected float switchLength;
    protected float switchTime;
    protected float atkTime;
    protected int bulletCapacity;
    protected int bullet;
    protected float fireSpeed;
    protected Vector3 endPos;
    /// <summary>
    /// Largest vertical crosshair offset in pixels, set to half the screen height times
    /// data.ZxOffset.
    /// </summary>
    float offsetMax;
    /// <summary>
    /// Spread step, which is offsetMax split into ZxOffsetGap steps. It is 0 when the gap is 0, and
    /// that keeps the crosshair still.
    /// </summary>
    float offsetInterval;
    /// <summary>
    /// Current upward spread. It grows with each shot and goes back to 0 in ResetZhunxin.
    /// </summary>
    float offsetVal;
    protected TankPlayerController player;
    protected Vector2 zhunxinPoint;
    protected int layerMask;
    protected Vector3 direction;
    protected Ray ray;
    protected Animation anim;
    /// <summary>
    /// Pending delayed-refill coroutine, if there is one.
    /// </summary>
    protected Coroutine delayHd;
    

    private void Awake()
    {
        AwakeHandler();
    }
    protected virtual void AwakeHandler() {
        // Single-bit mask that selects the TankEnemy layer.
        layerMask = 1 << LayerMask.NameToLayer(TankLayerName.TankEnemy);
    }

    // Use this for initialization
    void Start()
    {

    }

    public virtual void InitData(TankWeaponData data,NetworkInstanceId netId)
    {
        // Any delayed refill from earlier data is cancelled before the magazine is reset.
        StopHuandan();
        this.data = data;
        bulletCapacity = bullet = data.Bullet;
        fireSpeed = data.AtkGap;

        // For example, a screen height of 1080 with ZxOffset 0.1 gives offsetMax 54, and
        // ZxOffsetGap 6 then gives a step of 9 px.
        offsetMax = Screen.height / 2f * data.ZxOffset;
        offsetInterval = data.ZxOffsetGap == 0 ? 0 : offsetMax / data.ZxOffsetGap;
        offsetVal = 0;
    }

    public virtual void Fire(NetworkInstanceId netId)
    {
        if (isSwitching || !canAtk)
            return;
        ownerNetId = netId;
        bullet -= 1;
        OnAtkNode();
        canAtk = false;
        // In the base class the magazine refills to full at once, and the switch pause is the only
        // delay.
        if (bullet == 0)
        {
            Debug.Log("换弹！");
            Switch();
            bullet = bulletCapacity;
        }
        // The base sends capacity as the second number, while the subclasses send a pool total.
        Singleton<NotificationCenter_Ref<int[]>>.Instance.ExecuteRegisteredFunc(NotifyType.UpdateBullet, new int[] { bullet, bulletCapacity });
    }

    protected virtual void AttackFinishHandler() 
    {
    }

    public void StopHuandan() {
        // This guard keeps a null handle from being passed to StopCoroutine.
        if (delayHd!=null) {
            StopCoroutine(delayHd);
        }
    }
    protected void OnAtkNode()
    {
        atkTime = Time.time;
        Shot();
    }
    protected virtual void Shot()
    {
        // The owner is looked up again on every shot by matching netId among the PlayerRoot
        // children. With no match, the shot stops here with no spread, ray or effect.
        player = null;
        TankPlayerController[] players = (TankGameBase.Instance as TankGame).PlayerRoot.GetComponentsInChildren<TankPlayerController>();
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].netId == ownerNetId)
            {
                player = players[i];
                break;
            }
        }
        if (player == null)
            return;
        // The point lies within ±2 steps sideways and at offsetVal upward. Each shot then raises
        // offsetVal by 1 to 2 steps, capped at offsetMax, so with step 9 and max 54 the cap is
        // reached within six shots.
        zhunxinPoint = new Vector2(offsetInterval * UnityEngine.Random.Range(-2f, 2f), offsetVal);
        offsetVal += offsetInterval * UnityEngine.Random.Range(1f, 2f);
        if (offsetVal >= offsetMax)
            offsetVal = offsetMax;
        player.ShakeZhunxin(zhunxinPoint);

        // The ray goes from the screen center plus the spread. endPos lies 1000 units along it and
        // is the aim point that subclasses pass to bullet creation.
        ray = player.cam.ScreenPointToRay(new Vector3(Screen.width / 2 + zhunxinPoint.x, Screen.height / 2 + zhunxinPoint.y, 0));
        endPos = ray.origin + ray.direction * 1000;
        direction = ray.direction;
        Debug.DrawLine(player.cam.transform.position, endPos);
        string effName = string.Empty;
        // The cannon uses its own spark effect, and every other weapon id shares the gun's effect.
        if(data.WeaponId == (int)ETankWeaponType.Cannon)
        {
            effName = "Eff_tank_huohua";
        }
        else
        {
            effName = "Eff_Corpse_Gun_cfq_huohua";
        }
        player.CallCmdCreateHuohuaEff(data.WeaponId, gunPoint.position,effName);
    }

    /// <summary>
    /// Cancels a pending delayed refill, sends HuandanOk at once, and then blocks Fire until Update
    /// sees switchLength pass.
    /// </summary>
    public virtual void Switch()
    {
        StopHuandan();
        OnHuandanOk();
        isSwitching = true;
        switchTime = Time.time;
        ResetZhunxin();
    }

    protected virtual void OnHuandanOk() {
        Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.HuandanOk);
    }


    public virtual void StopFire()
    {
        if (isSwitching)
            return;

        ResetZhunxin();
    }

    /// <summary>
    /// Needs player, which only Shot sets, so before the first shot nothing is reset.
    /// </summary>
    protected virtual void ResetZhunxin()
    {
        if (player == null)
            return;
        offsetVal = 0;
        player.ResetZhunxin();
    }

    void AttackFinishHandle()
    {
    }

    void OnSwitchComplete() {
        
    }

    protected virtual void Update()
    {
        // Pressing key 1 starts a switch directly on this weapon.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            Switch();
        }
        if (isSwitching && Time.time - switchTime >= switchLength)
        {
            isSwitching = false;
        }

        // Shots come 1/(fireSpeed + PlayerAddAtkSpd) seconds apart, so AtkGap 2 with no bonus
        // gives 0.5 s. fireSpeed therefore acts as shots per second.
        if (!isSwitching && (Time.time - atkTime) >= (1 / (fireSpeed + Singleton<TankModel>.Instance.PlayerAddAtkSpd)))
        {
            canAtk = true;
        }

        // AttackFinishHandler is called every frame while the game has not started.
        if (!(TankGameBase.Instance as TankGame).IsStart)
            AttackFinishHandler();
    }

    public Transform GunPoint()
    {
        return gunPoint;
    }
}
