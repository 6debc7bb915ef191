/*
 * Behaviour shared by the player guns: magazine count, fire rate, reload, weapon switch and
 * crosshair drift. A manager calls InitData, then Fire on each trigger press; Fire spends a round
 * and runs Shot, which finds the owning player by netId, shakes the camera, moves the crosshair
 * and sets endPos 80 units down the aim ray for subclasses to shoot at. Update turns canAtk back
 * on after the fire gap, ends the switch state and falls back to the Idle clip. Bullet counts
 * reach the UI through notification broadcasts.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Const;
using UnityEngine.Networking;

public abstract class ZombiePlayerGunBase : NetworkBehaviour, ZombieIWeapon
{
    protected Transform gunPoint;
    protected NetworkInstanceId ownerNetId;
    protected Animation anim;
    protected ZombieWeaponData data;
    protected bool isSwitching;
    /// <summary>
    /// Cleared by each shot and set again by Update once 1 / fireSpeed seconds have passed since
    /// atkTime.
    /// </summary>
    protected bool canAtk;

    protected float switchLength = 0;
    protected float switchTime = 0;
    protected float atkTime = 0;

    private int maxBullet = 0;//弹夹中的子弹容量
    private int bullet = 0;//弹夹中剩余的子弹量
    private int fireSpeed = 0;//子弹射出速度

    protected Vector3 endPos;

    /// <summary>
    /// Crosshair drift: offsetMax caps the upward screen offset, offsetInterval is one drift step
    /// and offsetVal is the current climb; ResetZhunxin returns it to 0.
    /// </summary>
    private float offsetMax;
    private float offsetInterval;
    private float offsetVal;
    /// <summary>
    /// Set by each Shot to the controller whose netId matches ownerNetId; null until the first
    /// shot.
    /// </summary>
    protected ZombiePlayerController player;
    protected int gunPointId = 0;
    protected Vector2 zhunxinPoint;
    public abstract Transform GunPoint(int gunPointId = 0);
    protected int layerMask;
    private void Awake()
    {
        anim = GetComponent<Animation>();
        anim.Play(AnimationName.Idle);
        // Cached once so Update can tell when the switch animation has run its full length.
        switchLength = anim.GetClip("Switch").length;

        Physics.IgnoreLayerCollision(LayerMask.NameToLayer(ZombieLayerName.ZombiePlayer), LayerMask.NameToLayer(ZombieLayerName.ZombiePlayerBullet));

        // Runs last, so subclasses can rely on anim already being set.
        AwakeHandler();
    }

    protected virtual void AwakeHandler()
    {

    }

    public virtual void InitData(ZombieWeaponData data, NetworkInstanceId netId)
    {
        this.data = data;
        maxBullet = bullet = data.Bullet;
        // AtkGap is used as shots per second: AtkGap 5 gives 0.2 s between shots, and AtkGap 0
        // makes the gap infinite, so the gun never becomes ready.
        fireSpeed = data.AtkGap;
        Singleton<NotificationCenter_Ref<int[]>>.Instance.ExecuteRegisteredFunc(NotifyType.UpdateBullet, new int[] { bullet ,maxBullet});

        // Worked: with Screen.height 1080, ZxOffset 0.1 and ZxOffsetGap 6, offsetMax is 54 pixels
        // and each step is 9; a ZxOffsetGap of 0 turns drift off.
        offsetMax = Screen.height / 2f * data.ZxOffset;
        offsetInterval = data.ZxOffsetGap == 0 ? 0 : offsetMax / data.ZxOffsetGap;
        offsetVal = 0;
    }

    private Coroutine delayHd;

    public virtual void Fire(NetworkInstanceId netId)
    {
        // A shot needs no switch or reload clip playing, the fire gap elapsed and at least one
        // round left; a magazine size of 0 never fires.
        if(anim.IsPlaying("Switch") || anim.IsPlaying("Huandan") || !canAtk || bullet == 0)
        {
            return;
        }
        
        ownerNetId = netId;
        bullet--;
        if (!anim.Play(AnimationName.Attack))
        {
            anim.Play(AnimationName.Attack);
        }
        // Shot runs before canAtk is cleared, and canAtk stays false until Update sees the gap
        // pass.
        OnAtkNode();

        canAtk = false;
        // Emptying the magazine reloads at once when GameConfig.OpenHuandan is set; otherwise it
        // announces NoBullet and reloads after 3 seconds, cancelling any earlier delayed reload
        // first.
        if (bullet == 0)
        {
            Debug.Log("换弹！");
            if (!GameConfig.OpenHuandan)
            {
                Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.NoBullet);
                StopHuandan();
                delayHd=StartCoroutine(DelayHuandan());
            }
            else
            {
                Huandan();
            }
        }

        // Sent after the reload decision, so an instant reload already reports the refilled count.
        Singleton<NotificationCenter_Ref<int[]>>.Instance.ExecuteRegisteredFunc(NotifyType.UpdateBullet, new int[] { bullet, maxBullet });
    }


    private IEnumerator DelayHuandan()
    {
        yield return new WaitForSeconds(3f);
        Huandan();
    }
    private void StopHuandan()
    {
        if(delayHd != null)
        {
            StopCoroutine(delayHd);
        }
    }

    /// <summary>
    /// Refills the magazine at once, but only when it is not full; Fire stays blocked while the
    /// Huandan clip plays, and OnHuandanOk repeats the counts and sends HuandanOk 2 seconds later.
    /// </summary>
    public void Huandan()
    {
        StopHuandan();
        if (bullet < maxBullet)
        {
            Debug.Log("换弹！");
            bullet = maxBullet;
            anim.Stop();
            anim.Play(AnimationName.Huandan);
            ResetZhunxin();
            Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.Huandan);
            Invoke("OnHuandanOk", 2);
            SoundManager.Instance.PlayAudioEffect("huandan", 1f);
        }
    }

    protected void OnHuandanOk()
    {
        Singleton<NotificationCenter_Ref<int[]>>.Instance.ExecuteRegisteredFunc(NotifyType.UpdateBullet, new int[] { bullet, maxBullet });
        Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.HuandanOk);
    }

    protected void AttackFinishHandler()
    {
        if(!canAtk && !isSwitching)
        {
            anim.Play(AnimationName.Idle);
        }
    }

    protected void OnAtkNode()
    {
        atkTime = Time.time;
        Shot();
    }

    protected virtual void Shot()
    {
        player = null;
        // Finds the owner among PlayerRoot's children by netId; without a match nothing else
        // happens, not even the muzzle effect.
        ZombiePlayerController[] comps = (MonoSingleton<ZombieGameBase>.Instance as ZombieGame).PlayerRoot.GetComponentsInChildren<ZombiePlayerController>();
        for(int i = 0; i < comps.Length; i++)
        {
            if (comps[i].netId == ownerNetId)
            {
                player = comps[i];
                break;
            }
        }
        if (player == null) return;

        player.ShakeCamera(data.Shake);

        // Worked, with step 9 and cap 54: x lands anywhere within 18 pixels either side, y is the
        // current climb, and the climb then grows by 9 to 18 per shot until it stops at 54.
        zhunxinPoint = new Vector2(offsetInterval * UnityEngine.Random.Range(-2f, 2f), offsetVal);
        offsetVal += offsetInterval * UnityEngine.Random.Range(1f, 2f);
        if (offsetVal >= offsetMax)
        {
            offsetVal = offsetMax;
        }
        player.ShakeZhunxin(zhunxinPoint);
        // The ray starts at the screen centre plus the drift, so a longer burst aims higher.
        Ray ray = player.cam.ScreenPointToRay(new Vector3(Screen.width / 2 + zhunxinPoint.x, Screen.height / 2 + zhunxinPoint.y, 0));
        
        layerMask = 1 << LayerMask.NameToLayer(ZombieLayerName.ZombieEnemy);
        endPos = Vector3.zero;
        // endPos is a fixed 80 units along the ray, not a hit point; subclasses aim their bullets
        // at it.
        endPos = player.cam.transform.position + ray.direction * 80f;
        player.CallCmdCreateHuohuaEff(gunPoint.position);
    }

    public virtual void Switch()
    {
        StopHuandan();
        // Broadcasts the current counts and HuandanOk at once, as a finished reload would.
        OnHuandanOk();

        isSwitching = true;
        anim.Stop();
        anim.Play(AnimationName.Switch);
        switchTime = Time.time;
        ResetZhunxin();
    }

    public virtual void StopFire()
    {
        if (anim.IsPlaying("Switch") || anim.IsPlaying("Huandan")) return;
        ResetZhunxin();
    }

    private void ResetZhunxin()
    {
        // player is only set by Shot, so before the first shot this does nothing, offsetVal
        // included.
        if (player == null)
            return;
        offsetVal = 0;
        player.ResetZhunxin();
    }

    private void AttackFinishHandle()
    {
    }

    private void OnSwitchComplete()
    {
    }

    private void Update()
    {
        // The 1 key on the keyboard also triggers a switch.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            Switch();
        }

        if(isSwitching && Time.time - switchTime >= switchLength)
        {
            isSwitching = false;
        }

        // Before InitData fireSpeed is 0, so the gap is infinite and canAtk stays false.
        if(Time.time - atkTime>= 1.0f / fireSpeed)
        {
            canAtk = true;
        }

        // While the game has not started, a gun that is cooling down and not switching is put back
        // to Idle.
        if(!(MonoSingleton<ZombieGameBase>.Instance as ZombieGame).IsStart)
        {
            AttackFinishHandler();
        }

        // Falls back to Idle once the Switch, Huandan and Attack clips are all stopped and at time
        // zero.
        if (!anim.IsPlaying("Switch") && anim["Switch"].normalizedTime == 0 &&
       !anim.IsPlaying("Huandan") && anim["Huandan"].normalizedTime == 0 &&
       !anim.IsPlaying("Attack") && anim["Attack"].normalizedTime == 0)
        {
            anim.Play(AnimationName.Idle);
        }
    }
}
