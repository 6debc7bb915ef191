/*
 * Drives one NGUI screen with three panels: a lobby for hosting or finding LAN rooms, an in-game
 * HUD, and a result panel. OnResourceLoaded resolves every child object by path and must finish
 * before any handler runs, because all handlers use those fields. OpenView subscribes the handlers
 * to typed notification centers keyed by NotifyType, and CloseView unsubscribes the same thirteen
 * and cancels the combo timer. The isStart flag, set by OnStartGame and cleared by OnEndGame,
 * decides in SetText whether Game or Lobby is shown. HUD values come from ZombieModel or from the
 * notification payloads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class FieldrunnersView : BaseView
{
	/// <summary>
	/// Lobby panel objects; like every UI field here, they stay null until OnResourceLoaded assigns
	/// them.
	/// </summary>
	private GameObject Lobby;
	private GameObject BackBtn;
	private GameObject StartHost;
	private GameObject DiscoveryBtn;
	private UIGrid RoomGrid;

	/// <summary>
	/// True from StartGame until EndGame; SetText shows Game when true and Lobby when false.
	/// </summary>
	private bool isStart;

	private GameObject Game;
	private GameObject ExitBtn;
	private UILabel ScoreLabel;
	private UILabel HpLabel;
	private UILabel WaveLabel;
	private UILabel MemberLabel;


	private UILabel SelfPlayerLabel;
	private UILabel BulletLabel;
	private UILabel CombMsgLabel;
	private UISlider HpSlider;
	private GameObject CombMsg;
	private GameObject Zhunxin;
	private GameObject Zhunxin1;
	private GameObject SwitchWeaponBtn;
	private UIGrid PlayerList;



	private GameObject ResultPanel;
	private GameObject ToLobbyBtn;
	private UIGrid ResultGrid;
	/// <summary>
	/// One handle is reused for every combo message, so a pending hide can be cancelled before a
	/// new one is scheduled.
	/// </summary>
	private vp_Timer.Handle CombMsgTimer = new vp_Timer.Handle();

	public FieldrunnersView()
	{
		
	}

	protected override void Init()
	{
		CreateUi("FieldrunnersView", true);
	}

	public override void OnResourceLoaded(string strFileID, string strResourceName, UnityEngine.Object go)
	{
		// The base call runs first because every lookup below is resolved against UiTransform.
		base.OnResourceLoaded(strFileID, strResourceName, go);

		// Each path must exist in the prefab: Transform.Find returns null for a missing child, and
		// the .gameObject or GetComponent after it then throws.
		Lobby = UiTransform.Find("Lobby").gameObject;

		BackBtn = UiTransform.Find("Lobby/TopLeft/BackBtn").gameObject;
		StartHost = UiTransform.Find("Lobby/Center/StartHost").gameObject;
		DiscoveryBtn = UiTransform.Find("Lobby/Center/DiscoveryBtn").gameObject;

		RoomGrid = UiTransform.Find("Lobby/Center/Room/Grid").GetComponent<UIGrid>();


		ScoreLabel = UiTransform.Find("Game/TopRight/Score/Label").GetComponent<UILabel>();
		HpLabel = UiTransform.Find("Game/Top/Hp/HpLabel").GetComponent<UILabel>();

		WaveLabel = UiTransform.Find("Game/Top/Wave/Label").GetComponent<UILabel>();
		// The wave label starts as "0/0" passed into the 600016 text; OnEndGame resets it the same
		// way.
		WaveLabel.text = GetUIInfo((int)UIIdType.FieldrunnersView_600016, 0 + "/" + 0);

		HpSlider = UiTransform.Find("Game/Top/Hp/HpSlider").GetComponent<UISlider>();
		MemberLabel = UiTransform.Find("Game/BottomRight/Member/Label").GetComponent<UILabel>();
		SelfPlayerLabel = UiTransform.Find("Game/TopRight/Player/SelfPlayerLabel").GetComponent<UILabel>();
		BulletLabel = UiTransform.Find("Game/BottomLeft/Bullet/BulletLabel").GetComponent<UILabel>();
		SwitchWeaponBtn = UiTransform.Find("Game/BottomRight/SwitchBtn").gameObject;

		Zhunxin = UiTransform.Find("Game/Center/Zhunxin").gameObject;
		Zhunxin1 = UiTransform.Find("Game/Center/Zhunxin1").gameObject;

		Game = UiTransform.Find("Game").gameObject;
		ExitBtn = UiTransform.Find("Game/TopLeft/ExitBtn").gameObject;

		CombMsgLabel = UiTransform.Find("Game/Bottom/CombMsg/Label").GetComponent<UILabel>();
		CombMsg = UiTransform.Find("Game/Bottom/CombMsg").gameObject;


		PlayerList = UiTransform.Find("Game/Left/PlayerList/Grid").GetComponent<UIGrid>();

		ResultGrid = UiTransform.Find("ResultPanel/Result/Grid").GetComponent<UIGrid>();
		ToLobbyBtn = UiTransform.Find("ResultPanel/TopLeft/ToLobbyBtn").gameObject;
		ResultPanel = UiTransform.Find("ResultPanel").gameObject;

		// With isStart still false, SetText shows Lobby, hides Game and ResultPanel, and clears
		// leftover result rows.
		SetText();
		SetIDS();
	}

	void initData()
	{
		// Reads current values from ZombieModel. The float cast keeps the slider ratio fractional:
		// Hp 75 with MaxHp 100 gives 0.75, where integer division would give 0.
		HpLabel.text = Singleton<ZombieModel>.Instance.HpInfo;
		ScoreLabel.text = GetUIInfo((int)UIIdType.FieldrunnersView_600010, Singleton<ZombieModel>.Instance.CurrScore);
		HpSlider.value = Singleton<ZombieModel>.Instance.Hp / (float)Singleton<ZombieModel>.Instance.MaxHp;
	}


	protected override void SetIDS()
	{
		// Binds text ids to labels by path under UiTransform.
		SetUIIDS ("Lobby/Center/Bg/Label", (int)UIIdType.FieldrunnersView_600018);
		SetUIIDS ("Lobby/Center/StartHost/Label", (int)UIIdType.FieldrunnersView_600019);
		SetUIIDS ("Lobby/Center/DiscoveryBtn/Label", (int)UIIdType.FieldrunnersView_600020);
		SetUIIDS ("ResultPanel/Bg/Label", (int)UIIdType.FieldrunnersView_600031);
	}

	protected virtual void OnStartGame()
	{
		// isStart must be set before SetText runs, or the lobby would stay visible.
		isStart = true;
		initData();
		SetText();
	}

	void SetText()
	{
		// The Game and Lobby panels are always opposite, and ResultPanel is hidden on every call.
		Game.SetActive(isStart);
		Lobby.SetActive(!isStart);
		ResultPanel.SetActive(false);
		NGUITools.DestroyChildren(ResultGrid.transform);
		// activeSelf checks only the grid's own flag, not whether Lobby is currently shown.
		if(RoomGrid.gameObject.activeSelf)
		{
			NGUITools.DestroyChildren(RoomGrid.transform);
		}
	}

	private void OnOtherPlayerJoin(string name)
	{

	}

	private void OnSelfPlayerJoin(string name)
	{
		// The "{0}" format renders a null name as an empty string.
		SelfPlayerLabel.text = string.Format("{0}", name);
	}

	private void OnMonsterBeKilled(int argus)
	{
		// The argument is not used; the score is read again from ZombieModel.
		ScoreLabel.text = GetUIInfo((int)UIIdType.FieldrunnersView_600010, Singleton<ZombieModel>.Instance.CurrScore);
	}

	private void OnPlayerBeHit(ZombieHitPlayerInfo argus)
	{
		// Two hit effects go under UiEffectRoot. The integer Random.Range excludes its upper
		// bound, so the second one is variant _01, _02 or _03.
		GameObject EffectSM = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ZombieGame, "Effects/UI_Eff_Corpse_zombie_SG", true);
		EffectSM.transform.SetParent(MonoSingleton<RootManager>.Instance.UiEffectRoot, false);

		GameObject EffectPM = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ZombieGame, "Effects/UI_Eff_Corpse_lieping_0" + UnityEngine.Random.Range(1, 4), false);
		EffectPM.transform.SetParent(MonoSingleton<RootManager>.Instance.UiEffectRoot, false);

		// Current health comes from the payload and the maximum from ZombieModel, e.g. 40 of 100
		// shows "40/100" and a slider at 0.4.
		HpLabel.text = argus.currentHealth + "/" + Singleton<ZombieModel>.Instance.MaxHp;
		HpSlider.value = (float)argus.currentHealth / (float)Singleton<ZombieModel>.Instance.MaxHp;
	}

	private void OnShakeZhunxin(Vector2 argus)
	{
		GameObject Zx = null;
		ZombieWeaponAimBehaviour wab = null;
		// The aim behaviour is reinitialised for the player's current weapon on every call, before
		// the move or reset.
		int wId = (MonoSingleton<ZombieGameBase>.Instance as ZombieGame).Player.WeaponId;

		Zx = Zhunxin;
		wab = Zx.GetComponent<ZombieWeaponAimBehaviour>();

		if (wab)
		{
			wab.InitData(wId);
		}

		// A zero vector means reset: snap to the centre, stop any running tween and revert the aim
		// point. Any other value tweens in local space to (x, y, 0) over 0.1 s; for example (12,
		// -5) moves it to (12, -5, 0).
		if (argus == Vector2.zero)
		{
			Zx.transform.localPosition = Vector3.zero;
			iTween.Stop(Zx);

			if (wab)
			{
				wab.RevertAimPoint();
			}

			return;
		}
			
		iTween.MoveTo(Zx, iTween.Hash("islocal", true,
			"position", new Vector3(argus.x, argus.y, 0f),
			"time", 0.1f));

		if (wab)
		{
			wab.UpdateAimObj();
		}
	}

	/// <summary>
	/// Turns LAN broadcast results into room rows. A packet is used only if it splits into exactly
	/// three colon fields with "NetworkManager" first, and only while no client exists yet. The
	/// third field is the port; the second is only logged. A port outside [PORT1, PORT2) or an
	/// address and port already listed is skipped.
	/// </summary>
	private void OnDiscoveryRoom(ZombieDiscoveryData data)
	{
		foreach(string fromAddress in data.Result.Keys)
		{
			NetworkBroadcastResult bResult = data.Result[fromAddress];
			string packetStr = ZombieClientDiscovery.BytesToString(bResult.broadcastData);
			string[] packet = packetStr.Split(':');
			if(packet.Length == 3 && packet[0] == "NetworkManager" && NetworkManager.singleton != null && NetworkManager.singleton.client == null)
			{
				// The host IP is read from the fourth colon-separated field of this result's sender
				// address; an address with fewer fields would throw here.
				string[] ipPort = bResult.serverAddress.Split(':');
				string hostIp = ipPort[3];
				// Convert.ToInt32 throws FormatException if the third field is not numeric.
				int port = Convert.ToInt32(packet[2]);
				if (!HasRoomInfo(hostIp, port) && port >= ZombieNetworkMgr.PORT1 && port < ZombieNetworkMgr.PORT2)
				{
					GameObject infoItem = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.UI, "ZombieRoomInfoItem", false);
					infoItem.transform.parent = RoomGrid.transform;
					infoItem.transform.localPosition = Vector3.zero;
					infoItem.transform.localScale = Vector3.one;
					ZombieRoomInfo ri = infoItem.GetComponent<ZombieRoomInfo>();
					ri.SetData(hostIp, port);
					// After each added row the grid is laid out again and every row is renumbered,
					// so numbers follow child order.
					RoomGrid.Reposition();
					RoomGrid.repositionNow = true;
					SetRoomInfoIndex();
					Debug.Log("MyNetManager [" + packet[1] + "];[" + Convert.ToInt32(packet[2]) + "]");
				}
			}
		}
	}

	private void OnShowGameResult(ZombieWinInfo[] argus)
	{
		// The results replace the HUD. Old rows are destroyed first, then one row is added per
		// entry in array order, each given its array index from 0.
		ResultPanel.SetActive(true);
		Game.SetActive(false);
		NGUITools.DestroyChildren(ResultGrid.transform);
		for(int i = 0;i < argus.Length; i++)
		{
			GameObject resultItem = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.UI, "ZombieResultInfoItem", false);
			resultItem.transform.parent = ResultGrid.transform;
			resultItem.transform.localPosition = Vector3.zero;
			resultItem.transform.localScale = Vector3.one;
			ZombieResultInfo ri = resultItem.GetComponent<ZombieResultInfo>();
			ri.SetData(i, argus[i]);
			ResultGrid.Reposition();
		}
	}

	/// <summary>
	/// Keeps one row per player, matched by NetId. A matching row is updated with its index in
	/// argus, a missing player gets a new row, and rows absent from argus are removed. Example:
	/// rows A, B with argus [B, C]: B is updated with index 0, C is added with index 2, then A is
	/// removed.
	/// </summary>
	private void OnShowPlayerHp(ZombiePlayerHpData[] argus)
	{
		for(int i = 0;i < argus.Length; i++)
		{
			bool exist = false;
			for(int j=0;j<PlayerList.transform.childCount;j++)
			{
				ZombiePlayerHpInfo pi = PlayerList.transform.GetChild(j).GetComponent<ZombiePlayerHpInfo>();
				if(pi.Data.NetId == argus[i].NetId)
				{
					exist = true;
					pi.SetData(i, argus[i]);
					break;
				}
			}
			if(!exist)
			{
				GameObject playerHpItem = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.UI, "ZombiePlayerHpItem", false);
				playerHpItem.transform.parent = PlayerList.transform;
				playerHpItem.transform.localPosition = Vector3.zero;
				playerHpItem.transform.localScale = Vector3.one;
				ZombiePlayerHpInfo pi = playerHpItem.GetComponent<ZombiePlayerHpInfo>();
				// New rows are indexed by their place in the list, from 0.
				pi.SetData(PlayerList.transform.childCount - 1, argus[i]);
				PlayerList.Reposition();
				PlayerList.repositionNow = true;
			}
		}

		// Stale rows are collected first so that removing them does not change childCount while
		// the list is scanned.
		List<ZombiePlayerHpInfo> needClosePy = new List<ZombiePlayerHpInfo>();

		for(int j=0;j<PlayerList.transform.childCount;j++)
		{
			ZombiePlayerHpInfo pi = PlayerList.transform.GetChild(j).GetComponent<ZombiePlayerHpInfo>();
			bool exist = false;
			for(int i = 0;i < argus.Length; i++)
			{
				if(pi.Data.NetId == argus[i].NetId)
				{
					exist = true;
					break;
				}
			}
			if(!exist)
			{
				needClosePy.Add(pi);
			}
		}

		for(int i = 0;i<needClosePy.Count;i++)
		{
			// GameObject.Destroy is deferred to the end of the frame, so the row leaves the list
			// first.
			needClosePy[i].transform.parent = null;
			GameObject.Destroy(needClosePy[i].gameObject);
		}
		PlayerList.Reposition();
	}

	//重新排序
	void SetRoomInfoIndex()
	{
		// Numbers start at 1 and follow the rows' order under the grid.
		int childCount = RoomGrid.transform.childCount;
		for(int i = 0;i < childCount; i++)
		{
			ZombieRoomInfo ri = RoomGrid.transform.GetChild(i).GetComponent<ZombieRoomInfo>();
			ri.SetIndex(i+1);
		}
	}

	//检查是否存在房间信息
	bool HasRoomInfo(string networkAddress, int networkPort)
	{
		// Linear scan; a row matches when its Compare accepts both address and port.
		int childCount = RoomGrid.transform.childCount;
		for(int i = 0;i < childCount; i++)
		{
			ZombieRoomInfo ri = RoomGrid.transform.GetChild(i).GetComponent<ZombieRoomInfo>();
			if(ri.Compare(networkAddress, networkPort))
			{
				return true;
			}
		}
		return false;
	}

	protected override void OnClickHandler (GameObject go)
	{
		base.OnClickHandler (go);
		// Buttons are matched by object reference; ExitBtn and ToLobbyBtn both lead to ExitGame.
		if (go == StartHost)
		{
			(NetworkManager.singleton as ZombieNetworkMgr).StartAsHost();
		}
		else if(go == DiscoveryBtn)
		{
			(NetworkManager.singleton as ZombieNetworkMgr).ListenerRoom();
		}
		else if (go == BackBtn)
		{
			// Leaving the lobby loads the main scene with its main view.
			MonoSingleton<GameSceneManager>.Instance.ChangeScene(SceneType.MainScene, ViewType.MainView);
		}
		else if(go == ExitBtn)
		{
			ExitGame();
		}
		else if(go == SwitchWeaponBtn)
		{
			SwitchWeapon();
		}
		else if(go == ToLobbyBtn)
		{
			ExitGame();
		}
	}

	public void ExitGame()
	{
		// Player rows are cleared here; the rest of leaving the game follows from stopping the
		// player.
		NGUITools.DestroyChildren(PlayerList.transform);
		(MonoSingleton<ZombieGameBase>.Instance as ZombieGame).Player.Stop();
	}

	public void SwitchWeapon()
	{
		// The view does not switch weapons itself; it only raises the SwitchWeapon notification
		// for listeners.
		Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.SwitchWeapon);
	}

	public override void CloseView(bool dispose = true)
	{
		// Each observer must be removed from the same typed notification center it was registered
		// with in OpenView.
		Singleton<NotificationCenter_Val<ZombieHitPlayerInfo>>.Instance.UnregisterObserver(NotifyType.PlayerBeHit, OnPlayerBeHit);
		Singleton<NotificationCenter_Val<int>>.Instance.UnregisterObserver(NotifyType.MonsterBeKilled, OnMonsterBeKilled);

		Singleton<NotificationCenter_Ref<string>>.Instance.UnregisterObserver(NotifyType.ShowWave, OnShowWave);
		Singleton<NotificationCenter_Val<int>>.Instance.UnregisterObserver(NotifyType.ShowMember, OnShowMember);

		Singleton<NotificationCenter_Val<GameState>>.Instance.UnregisterObserver(NotifyType.EndGame, OnEndGame);

		Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.StartGame, OnStartGame);
		Singleton<NotificationCenter_Ref<string>>.Instance.UnregisterObserver(NotifyType.SelfPlayerJoin, OnSelfPlayerJoin);
		Singleton<NotificationCenter_Ref<ZombieWinInfo[]>>.Instance.UnregisterObserver(NotifyType.ShowGameResult, OnShowGameResult);
		Singleton<NotificationCenter_Val<ZombieDiscoveryData>>.Instance.UnregisterObserver(NotifyType.DiscoveryRoom, OnDiscoveryRoom);
		Singleton<NotificationCenter_Ref<int[]>>.Instance.UnregisterObserver(NotifyType.UpdateBullet, OnUpdateBullet);
		Singleton<NotificationCenter_Ref<ZombiePlayerHpData[]>>.Instance.UnregisterObserver(NotifyType.ShowPlayerHp, OnShowPlayerHp);
		Singleton<NotificationCenter_Val<Vector2>>.Instance.UnregisterObserver(NotifyType.ShakeZhunxin, OnShakeZhunxin);
		Singleton<NotificationCenter_Ref<string>>.Instance.UnregisterObserver(NotifyType.ZombieCombKill, OnZombieCombKill);
		// Cancelling the combo-hide timer stops it from touching CombMsg after the view is closed.
		CombMsgTimer.Cancel();
		base.CloseView(dispose);
	}

	private void OnZombieCombKill(string argus)
	{
		CombMsg.SetActive(true);
		CombMsgLabel.text = argus;
		// The earlier hide timer is cancelled so each new combo message stays up for the full
		// BroadingDelta.
		CombMsgTimer.Cancel();
		// Hides CombMsg after ZombieGame.BroadingDelta; the handle lets the next combo or
		// CloseView cancel it.
		vp_Timer.In(ZombieGame.BroadingDelta, delegate()
			{
				CombMsg.SetActive(false);
			}, CombMsgTimer);
	}

	private void OnUpdateBullet(int[] argus)
	{
		// Expects at least two values, e.g. [12, 30] shows "12/30".
		BulletLabel.text = string.Format("{0}/{1}", argus[0], argus[1]);
	}

	private void OnShowMember(int argus)
	{
		// Unity's bool conversion skips the update when the label is null or destroyed.
		if (MemberLabel)
		{
			MemberLabel.text = GetUIInfo((int)UIIdType.FieldrunnersView_600030, argus);
		}
	}

	private void OnShowWave(string argus)
	{
		WaveLabel.text = GetUIInfo((int)UIIdType.FieldrunnersView_600016, argus);
	}

	private void OnEndGame(GameState argus)
	{
        // isStart is cleared for every state, but only Game_Exit calls SetText to switch the
        // panels back; other states leave the current panels showing.
        isStart = false;
		if (argus == GameState.Game_Success)
		{
            Singleton<ViewManager>.Instance.PopupView(GetUIInfo((int)UIIdType.FieldrunnersView_600047), 2f, false);

			GameObject Effect = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ZombieGame, "Effects/UI_Eff_lihua", true);
			Effect.transform.SetParent(MonoSingleton<RootManager>.Instance.UiEffectRoot, false);
        }
		else if(argus == GameState.Game_Player_Failure)
		{
            Singleton<ViewManager>.Instance.PopupView(GetUIInfo((int)UIIdType.FieldrunnersView_600044), 2f, false);			
        }
        else if (argus == GameState.Game_Failure)
		{
            Singleton<ViewManager>.Instance.PopupView(GetUIInfo((int)UIIdType.FieldrunnersView_600045), 2f, false);
        }
        else if(argus == GameState.Game_Exit)
		{
			SetText();
            Singleton<ViewManager>.Instance.PopupView(GetUIInfo((int)UIIdType.FieldrunnersView_600046), 2f, false);
        }

		// The wave label goes back to "0/0" whatever the end state.
		WaveLabel.text = GetUIInfo((int)UIIdType.FieldrunnersView_600016, 0 + "/" + 0);
    }

	public override void OpenView()
	{
		// Handlers are registered before base.OpenView, and CloseView removes these same
		// observers.
		Singleton<NotificationCenter_Val<ZombieHitPlayerInfo>>.Instance.RegisterObserver(NotifyType.PlayerBeHit, OnPlayerBeHit);
		Singleton<NotificationCenter_Val<int>>.Instance.RegisterObserver(NotifyType.MonsterBeKilled, OnMonsterBeKilled);


		Singleton<NotificationCenter_Val<GameState>>.Instance.RegisterObserver(NotifyType.EndGame, OnEndGame);

		Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.StartGame, OnStartGame);
		Singleton<NotificationCenter_Ref<string>>.Instance.RegisterObserver(NotifyType.SelfPlayerJoin, OnSelfPlayerJoin);

		Singleton<NotificationCenter_Val<ZombieDiscoveryData>>.Instance.RegisterObserver(NotifyType.DiscoveryRoom, OnDiscoveryRoom);

		Singleton<NotificationCenter_Ref<string>>.Instance.RegisterObserver(NotifyType.ShowWave, OnShowWave);
		Singleton<NotificationCenter_Val<int>>.Instance.RegisterObserver(NotifyType.ShowMember, OnShowMember);
		Singleton<NotificationCenter_Ref<ZombieWinInfo[]>>.Instance.RegisterObserver(NotifyType.ShowGameResult, OnShowGameResult);
		Singleton<NotificationCenter_Ref<int[]>>.Instance.RegisterObserver(NotifyType.UpdateBullet, OnUpdateBullet);
		Singleton<NotificationCenter_Ref<ZombiePlayerHpData[]>>.Instance.RegisterObserver(NotifyType.ShowPlayerHp, OnShowPlayerHp);
		Singleton<NotificationCenter_Val<Vector2>>.Instance.RegisterObserver(NotifyType.ShakeZhunxin, OnShakeZhunxin);
		Singleton<NotificationCenter_Ref<string>>.Instance.RegisterObserver(NotifyType.ZombieCombKill, OnZombieCombKill);
		base.OpenView();
	}
}
