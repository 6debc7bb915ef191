/*
 * Animated gun that takes rounds from the shared TankModel.GunBullet pool and drives the Idle,
 * Attack, Switch and Huandan animation clips. Fire is refused while a Switch or Huandan clip
 * plays, before the fire interval passes, or while the magazine is empty. Otherwise it spends one
 * round from the magazine and the pool and shoots through OnAtkNode. An emptied magazine is
 * refilled by Huandan, either at once when GameConfig.OpenHuandan is set or after a three-second
 * coroutine kept in delayHd, which StopHuandan cancels. Update replaces the base loop and adds a
 * return to Idle when no clip is playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class TankPlayerGun1002 : TankPlayerGunBase
{
    private int tempTotal;
    protected override void AwakeHandler() {
        base.AwakeHandler();
        // The muzzle is a bone in the model hierarchy. AwakeHandler runs from the base Awake, so
        // the muzzle is found before InitData or Fire.
        gunPoint = transform.Find("Bone001/Bone002/GunPoint");
        anim = GetComponentInChildren<Animation>();
        anim.Play("Idle");
        // The switch pause lasts exactly as long as the Switch clip, and Update compares the
        // elapsed time against it.
        switchLength = anim.GetClip("Switch").length;
    }

    void Start()
    {
        tempTotal = Singleton<TankModel>.Instance.GunBullet;
    }

    int GetBullet() {
        int bulletLeft = Singleton<TankModel>.Instance.GunBullet;
        if (bulletLeft <= 0) {
            return 0;
        }
        if (bulletLeft < bulletCapacity) {
            return bulletLeft;
        }
        return bulletCapacity;
        
    }
    public override void InitData(TankWeaponData data,NetworkInstanceId netId)
    {
        base.InitData(data, netId);
        tempTotal = Singleton<TankModel>.Instance.GunBullet;
        // base.InitData set both capacity and magazine to data.Bullet, and here the magazine is
        // cut down to what the pool still holds.
        bullet = GetBullet();
        Singleton<NotificationCenter_Ref<int[]>>.Instance.ExecuteRegisteredFunc(NotifyType.UpdateBullet, new int[] { bullet, Singleton<TankModel>.Instance.GunBullet });
    }

    public override void Fire(NetworkInstanceId netId)
    {
        // The bullet == 0 check blocks firing while a delayed refill is still pending.
        if (anim.IsPlaying("Switch") || anim.IsPlaying("Huandan") || !canAtk||bullet==0)
            return;
        if (Singleton<TankModel>.Instance.GunBullet <= 0) {
            Debug.Log("没有子弹！");
            Singleton<ViewManager>.Instance.PopupView(MultiLangHelper.GetUIInfo(121),2,false);
            return;
        }
        // A running Attack clip is not restarted, so rapid shots share one clip.
        if (!anim.IsPlaying("Attack")) anim.Play("Attack");
        ownerNetId = netId;
        bullet -= 1;
        Singleton<TankModel>.Instance.GunBullet -= 1;
        OnAtkNode();
        canAtk = false;
        if (bullet == 0)
        {
            Debug.Log("换弹！");
            // Without OpenHuandan the refill waits. Listeners get NoBullet, any earlier pending
            // refill is cancelled so that only one coroutine runs, and a new delayed refill
            // starts.
            if (!GameConfig.OpenHuandan)
            {
                Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.NoBullet);
                StopHuandan();
                delayHd = StartCoroutine(DelayHuandan());   
            }
            else 
            {
                Huandan();
            }
        }

        Singleton<NotificationCenter_Ref<int[]>>.Instance.ExecuteRegisteredFunc(NotifyType.UpdateBullet, new int[] { bullet, tempTotal });
    }

    IEnumerator DelayHuandan()
    {
        yield return new WaitForSeconds(3);
        Huandan();
    }

    public void Huandan()
    {
        StopHuandan();
        // The magazine is refilled from the GunBullet pool (which counts the rounds in it) up to its
        // capacity. The pool is only decremented per shot.
        if (bullet < bulletCapacity)
        {
            Debug.Log("换弹！");
            bullet = GetBullet();
            tempTotal = Singleton<TankModel>.Instance.GunBullet;
            // Stopping first makes Huandan restart from its beginning, even if another clip was
            // playing.
            anim.Stop();
            anim.Play("Huandan");
            ResetZhunxin();
            SoundManager.Instance.PlayAudioEffect("huandan", 1);
            Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.Huandan);
            // The refreshed counts are sent two seconds later, from OnHuandanOk, not when the clip
            // starts.
            Invoke("OnHuandanOk",2);
        }
    }

    protected override void OnHuandanOk()
    {
        Singleton<NotificationCenter_Ref<int[]>>.Instance.ExecuteRegisteredFunc(NotifyType.UpdateBullet, new int[] { bullet, tempTotal });
        base.OnHuandanOk();

    }

    /// <summary>
    /// Unlike the base method, this checks the clips rather than isSwitching, so the crosshair is
    /// not reset during either animation.
    /// </summary>
    public override void StopFire()
    {
        if (anim.IsPlaying("Switch") || anim.IsPlaying("Huandan"))
            return;
        ResetZhunxin();
    }
    protected override void Shot()
    {
        base.Shot();
        player.CallCmdCreateBullet(data,endPos, gunPoint.position);
        player.ShakeCamera(0.2f, 0.1f);
    }

    /// <summary>
    /// Update calls this only while the game has not started. It returns to Idle when a shot is
    /// still cooling down and no switch is running.
    /// </summary>
    protected override void AttackFinishHandler()
    {
        if (!canAtk && !isSwitching)
            anim.Play("Idle");
    }

    /// <summary>
    /// This override does not call OnHuandanOk, so switching to this gun sends no HuandanOk
    /// notification. It still cancels a pending delayed refill.
    /// </summary>
    public override void Switch()
    {
        StopHuandan();
        isSwitching = true;
        anim.Stop();
        anim.Play("Switch");
        switchTime = Time.time;
        ResetZhunxin();
        Debug.Log("Switch"+switchLength);
    }

    /// <summary>
    /// Replaces the base Update completely. There is no Alpha1 switch key, and canAtk comes back on
    /// time alone, even during a switch. For example, fireSpeed 4 plus a PlayerAddAtkSpd of 1 gives
    /// 1/5 = 0.2 s between shots.
    /// </summary>
    protected virtual void Update()
    {
        if (isSwitching && Time.time - switchTime >= switchLength)
        {
            isSwitching = false;
        }

        if ((Time.time - atkTime) >= (1 / (fireSpeed + Singleton<TankModel>.Instance.PlayerAddAtkSpd)))
        {
            canAtk = true;
        }

        if(!(TankGameBase.Instance as TankGame).IsStart)
        AttackFinishHandler();

        // Idle is replayed each frame only when none of the three clips is playing and each of
        // them reports a normalized time of zero.
        if(!anim.IsPlaying("Switch")&&anim["Switch"].normalizedTime == 0 
            &&!anim.IsPlaying("Huandan")&& anim["Huandan"].normalizedTime == 0
            && !anim.IsPlaying("Attack")&& anim["Attack"].normalizedTime == 0)
            anim.Play("Idle");
    }
}
