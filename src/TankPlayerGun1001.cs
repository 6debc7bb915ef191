/*
 * Cannon weapon that fires from its own transform and takes every shot from the shared
 * TankModel.BombBullet pool. InitData fills the magazine with at most its capacity from the pool
 * and broadcasts the counts. Fire spends one round from both the magazine and the pool and
 * triggers the shot through OnAtkNode; when the magazine empties, it starts a switch and refills
 * it. Each successful Fire sends an UpdateBullet notification with the magazine count and a pool
 * total.
 */
using UnityEngine;
using UnityEngine.Networking;

public class TankPlayerGun1001 : TankPlayerGunBase
{
    /// <summary>
    /// Pool total sent to the UI. It is refreshed only in InitData and on a refill, so between
    /// refills the reported total keeps the value it had at the last refill.
    /// </summary>
    private int tempTotal;
    protected override void AwakeHandler() {
        base.AwakeHandler();
        gunPoint = transform;
    }

    public override void InitData(TankWeaponData data,NetworkInstanceId netId)
    {
        base.InitData(data, netId);
        bulletCapacity = data.Bullet;
        bullet = GetBullet();
        tempTotal = Singleton<TankModel>.Instance.BombBullet;
        Singleton<NotificationCenter_Ref<int[]>>.Instance.ExecuteRegisteredFunc(NotifyType.UpdateBullet, new int[] { bullet, Singleton<TankModel>.Instance.BombBullet });
    }
    /// <summary>
    /// Magazine size for a refill is the pool size clamped to 0..bulletCapacity. For example, with
    /// capacity 5, a pool of 3 gives 3 and a pool of 8 gives 5.
    /// </summary>
    int GetBullet() {
        int bulletLeft = Singleton<TankModel>.Instance.BombBullet;
        if (bulletLeft <= 0) {
            return 0;
        }
        if (bulletLeft<bulletCapacity) {
            return bulletLeft;
        }
        return bulletCapacity;
        
    }
    public override void Fire(NetworkInstanceId netId)
    {
        if (isSwitching || !canAtk)
            return;
        ownerNetId = netId;
        if (Singleton<TankModel>.Instance.BombBullet <= 0) {
            Debug.Log("没有子弹！");
            Singleton<ViewManager>.Instance.PopupView(MultiLangHelper.GetUIInfo(121),2,false);
            return;
        }
        // The reload sound plays one second after the shot, through Invoke by method name.
        Invoke("PlayAddBullet", 1);
        bullet -= 1;
        Singleton<TankModel>.Instance.BombBullet -= 1;
        OnAtkNode();
        canAtk = false;
        if (bullet == 0)
        {
            Debug.Log("换弹！");
            // Switch sets isSwitching, which makes Fire return early until Update clears the flag.
            Switch();
            bullet = GetBullet();
            tempTotal = Singleton<TankModel>.Instance.BombBullet;
        }

        Singleton<NotificationCenter_Ref<int[]>>.Instance.ExecuteRegisteredFunc(NotifyType.UpdateBullet, new int[] { bullet, tempTotal });
    }

    void PlayAddBullet() {
        SoundManager.Instance.PlayAudioEffect("Tank_add_pao", 1f);
    }

    protected override void Shot()
    {
        base.Shot();
        // endPos and the shot spread were set by base.Shot. The bullet starts at gunPoint, which
        // is this object's own transform.
        player.CallCmdCreateBullet(data,endPos, gunPoint.position);
        player.ShakeOnAtk();
        player.ShakeCamera(1, 0.1f);
    }

    public override void StopFire()
    {
        base.StopFire();
    }
}
