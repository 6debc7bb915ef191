/*
 * A pickup box: when a collider tagged as a tank player enters its trigger, it adds and runs the
 * prop component matching its type, asks the player to play the matching effect, and shows a popup
 * only if that player is the local one. The box then requests its removal effect, turns off its
 * collider and destroys itself, even when no TankPlayerController was found.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class TankBaoxiang : NetworkBehaviour
{
	public ETankProp type;

	private void Start()
	{
	}

	public void Pickup()
	{
	}

	private void Update()
	{
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == TankTagName.TankPlayer)
		{
			TankPlayerController player = other.gameObject.GetComponent<TankPlayerController>();
			if (player)
			{
				if (type == ETankProp.Banshou)
				{
					TankAddHp tankAddHp = other.gameObject.AddComponent<TankAddHp>();
					tankAddHp.Execute();
					player.CallCmdAddHpEff();
					if(player.netId == (MonoSingleton<TankGameBase>.Instance as TankGame).Player.netId)
					{
						Singleton<ViewManager>.Instance.PopupView("[FF0000]" + MultiLangHelper.GetUIInfo(UIInfoID.AddHp) + "[-]", 2, false);
					}
				}
				else if (type == ETankProp.Paodan)
				{
					TankAddBomb tankAddBomb = other.gameObject.AddComponent<TankAddBomb>();
					tankAddBomb.Execute();
					player.CallCmdAddBombEff();
					if (player.netId == (MonoSingleton<TankGameBase>.Instance as TankGame).Player.netId)
					{
						Singleton<ViewManager>.Instance.PopupView("[FF0000]" + MultiLangHelper.GetUIInfo(UIInfoID.AddBomb) + "[-]", 2, false);
					}
				}
				else if (type == ETankProp.Junxian)
				{
					TankAddRank tankAddRank = other.gameObject.AddComponent<TankAddRank>();
					tankAddRank.Execute();
					player.CallCmdAddJunxianEff();
					if (player.netId == (MonoSingleton<TankGameBase>.Instance as TankGame).Player.netId)
					{
						Singleton<ViewManager>.Instance.PopupView(MultiLangHelper.GetUIInfo(UIInfoID.AddLife), 2, false);
					}
				}
			}
			CmdBaoxiangRemoveEff(transform.position);
			// Destroy takes effect at the end of the frame, so the collider is switched off first
			// to stop further trigger events meanwhile.
			GetComponent<Collider>().enabled = false;
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	[Command]
	private void CmdBaoxiangRemoveEff(Vector3 pos)
	{
		// Only the server creates the removal effect, parents it under EffectRoot and spawns it to
		// clients.
		if (!isServer)
		{
			return;
		}
		GameObject effect = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.TankGame, "Effects/Eff_bujixiang_Death", false);
		effect.transform.SetParent((MonoSingleton<TankGameBase>.Instance as TankGame).EffectRoot);
		effect.transform.position = pos;
		NetworkServer.Spawn(effect);
	}
}
