/*
 * Shared gun behaviour: ammo counting, fire-rate gating, reload and switch animations, and a
 * recoil that drifts the aim point upward with each shot. Awake caches clip lengths, then
 * subclasses finish setup in AwakeHandler; InitData must run before Fire, since it fills ammo,
 * fire rate and recoil range. Fire spends a round and calls Shot, which finds the owner's
 * controller, shakes the camera and raycasts from the offset screen centre into endPos for
 * subclasses to use. Update re-arms canAtk after 1/fireSpeed seconds and falls back to Idle when
 * Switch, Huandan and Attack are all stopped at their start.
 */
using System;
using System.Collections;
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 武器基类
/// </summary>
public class ShotPlayerGunBase : NetworkBehaviour, ShotIWeapon
{
	protected Transform gunPoint;

	protected NetworkInstanceId ownerNetId;

	protected Animation anim;
	protected ShotWeaponData data;

	protected bool isSwitching;
	protected bool isHuandan;
	protected bool canAtk;

	protected float switchLength;
	protected float huandanLength;
	protected float switchTime;
	protected float huandanTime;
	protected float atkTime;

	private int maxBullet;
	private int bullet;
	private int fireSpeed;
	protected Vector3 endPos;
	
	private float offsetMax;
	private float offsetInterval;
	private float offsetVal;

	protected ShotPlayerController player;

	private Coroutine delayHd;
	protected Vector2 zhunxinPoint;
	protected int  layerMask;

	private void Awake()
	{
		anim = GetComponent<Animation>();
		anim.Play("Idle");
		switchLength = anim.GetClip("Switch").length;
		huandanLength = anim.GetClip("Huandan").length;

		// Layer collision settings are global, so every gun that wakes makes player colliders and
		// player bullets ignore each other.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer(LayerName.ShotPlayer), LayerMask.NameToLayer(LayerName.ShotPlayerBullet));
		AwakeHandler(); 
	}

	protected virtual void AwakeHandler()
	{
	}
	public virtual void InitData(ShotWeaponData data, NetworkInstanceId netId)
	{
		this.data = data;

		maxBullet = bullet = data.Bullet;
		fireSpeed = data.AtkGap;

		Singleton<NotificationCenter_Ref<int[]>>.Instance.ExecuteRegisteredFunc(NotifyType.UpdateBullet, new int[] { bullet , maxBullet});

		// Recoil range in pixels is half the screen height times ZxOffset, split into ZxOffsetGap
		// steps; e.g. height 1080 and ZxOffset 0.2 give offsetMax 108, and a gap of 10 gives 10.8
		// per step.
		offsetMax = Screen.height / 2f * data.ZxOffset;
		offsetInterval = offsetMax / data.ZxOffsetGap;
		offsetVal = 0;
	}

	public virtual void Fire(NetworkInstanceId netId)
    {
		// Firing is refused while switching or reloading, before Update has re-armed canAtk, or
		// with an empty magazine.
		if (anim.IsPlaying("Switch") || anim.IsPlaying("Huandan") || !canAtk || bullet == 0)
		{
			return;
		}

		ownerNetId = netId;

		bullet--;
		anim.Play("Attack");
		OnAtkNode();

		// Cleared after each shot; Update sets it again once 1/fireSpeed seconds have passed since
		// atkTime.
		canAtk = false;

		if (bullet == 0)
		{
			Debug.Log("换弹！");
			// With OpenHuandan off, an empty magazine sends NoBullet and reloads by itself after
			// three seconds; with it on, the reload starts at once.
			if (!GameConfig.OpenHuandan)
			{
				Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.NoBullet);

				// Any earlier pending delayed reload is stopped first, so at most one such
				// coroutine is waiting.
				StopHuandan();
				delayHd = StartCoroutine(DelayHuandan());
			}
            else
			{
				Huandan();
			}
        }

		Singleton<NotificationCenter_Ref<int[]>>.Instance.ExecuteRegisteredFunc(NotifyType.UpdateBullet, new int[] { bullet, maxBullet });

	}

	IEnumerator DelayHuandan()
	{
		yield return new WaitForSeconds(3);
		Huandan();
	}

	void StopHuandan()
	{
		if (delayHd != null)
		{
			StopCoroutine(delayHd);
		}
	}

	public void Huandan()
    {
		StopHuandan();

		// A full magazine skips the reload, so repeated calls do nothing.
		if (bullet < maxBullet)
		{
			Debug.Log("换弹！");

			bullet = maxBullet;
			isHuandan = true;
			anim.Stop();
			anim.Play("Huandan");
			huandanTime = Time.time;
			ResetZhunxin();

			Debug.Log("Huandan" + huandanLength);

			Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.Huandan);

			// HuandanOk and the HUD refresh arrive two seconds later, not when the Huandan clip
			// ends.
			Invoke("OnHuandanOk", 2.0f);

			SoundManager.Instance.PlayAudioEffect("huandan", 1f);
		}
	}

	protected void OnHuandanOk()
	{
		Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.HuandanOk);
		Singleton<NotificationCenter_Ref<int[]>>.Instance.ExecuteRegisteredFunc(NotifyType.UpdateBullet, new int[] { bullet, maxBullet });
	}

	protected void OnAtkNode()
	{
		atkTime = Time.time;

		Shot();
	}

	protected virtual void Shot()
	{
		// The owner is looked up by netId among the players under PlayerRoot on every shot; with
		// no match the shot stops here and endPos keeps its last value.
		player = null;

		ShotPlayerController[] players = (MonoSingleton<ShotGameBase>.Instance as ShotGame).PlayerRoot.GetComponentsInChildren<ShotPlayerController>();

		for (int i = 0; i < players.Length; ++i)
		{
			if (players[i].netId == ownerNetId)
			{
				player = players[i];
				break;
			}
		}

		if (player == null)
		{
			return;
		}
		
		player.ShakeCamera(data.Shake);
		player.CallCmdCreateHuohuaEff(gunPoint.position);

		// Horizontal spread is up to two steps either way; the vertical offset climbs by one to
		// two steps per shot and caps at offsetMax, so with steps of 10.8 it reaches the 108 cap
		// within ten shots.
		zhunxinPoint = new Vector2(offsetInterval * UnityEngine.Random.Range(-2f, 2f), offsetVal);
		offsetVal += offsetInterval * UnityEngine.Random.Range(1f, 2f);

		if (offsetVal >= offsetMax)
		{
			offsetVal = offsetMax;
		}


		player.ShakeZhunxin(zhunxinPoint);

		Ray ray = player.cam.ScreenPointToRay(new Vector3(Screen.width / 2 + zhunxinPoint.x, Screen.height / 2 + zhunxinPoint.y, 0));

		// Only the ShotEnemy layer is hit; a miss puts endPos six units from the camera along the
		// ray.
		layerMask = 1 << LayerMask.NameToLayer(LayerName.ShotEnemy);

		endPos = Vector3.zero;
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, 10000, layerMask))
		{
			endPos = hit.point;
		}
		else
		{
            endPos = player.cam.transform.position + ray.direction * 6;
        }
	}

	public virtual void Switch()
    {
		StopHuandan();
		// A reload cut short by a switch sends HuandanOk and refreshes the HUD now, not again later.
		CancelInvoke("OnHuandanOk");
		OnHuandanOk();

		// isSwitching is cleared in Update after switchLength seconds; Fire checks the playing
		// clip rather than this flag.
		isSwitching = true;
		anim.Stop();
		anim.Play("Switch");
		switchTime = Time.time;

		ResetZhunxin();

		Debug.Log("Switch" + switchLength);
	}

	public virtual void StopFire()
    {
		if (anim.IsPlaying("Switch") || anim.IsPlaying("Huandan"))
		{
			return;
		}

		anim.Play("Idle");

		ResetZhunxin();
	}

	private void ResetZhunxin()
	{
		// Until a shot has found the owner, player is null and the recoil offset is not reset.
		if (player == null)
		{
			return;
		}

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
		// Pressing 1 replays the switch on this gun without changing weapons.
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			Switch();
		}

		if (isSwitching && Time.time - switchTime >= switchLength)
		{
			isSwitching = false;
		}

	    // fireSpeed is shots per second, e.g. 5 allows one shot every 0.2 s; a fireSpeed of zero
	    // makes the interval infinite, so canAtk is never set.
	    if(Time.time - atkTime >= 1.0f / fireSpeed)
	    {
	        canAtk = true;
	    }

		if (!anim.IsPlaying("Switch") && anim["Switch"].normalizedTime == 0 &&
			!anim.IsPlaying("Huandan") && anim["Huandan"].normalizedTime == 0 &&
			!anim.IsPlaying("Attack") && anim["Attack"].normalizedTime == 0)
		{
			anim.Play("Idle");
		}

	}
}
