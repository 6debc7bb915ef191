/*
 * Drives the zombie mode's NGUI screen, which has a lobby panel for hosting or finding rooms, an
 * in-game HUD and a result panel. OnResourceLoaded caches the UI nodes once the prefab has loaded,
 * and SetText uses isStart to choose between the lobby and the HUD. OpenView subscribes sixteen
 * handlers to the notification centers, and CloseView removes the same sixteen. Room discovery
 * runs through ZombieClientDiscovery, which republishes every broadcast it has collected;
 * OnDiscoveryRoom then parses each packet and adds one row for each new ip and port.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;
using Random=UnityEngine.Random;
/// <summary>
/// The fields stay null until OnResourceLoaded looks them up, and the handlers below read them, so
/// those handlers need the UI resource to have loaded.
/// </summary>
public class ZombieView:BaseView
{
	private GameObject BackBtn;
	private GameObject ExitBtn;
	private GameObject StartHost;
	private GameObject DiscoveryBtn;
	private GameObject ToLobbyBtn;
	private GameObject HuandanBtn;
	private UILabel ScoreLabel;
	private UILabel HpLabel;
	private UILabel WaveLabel;
	private UILabel MemberLabel;
	private UILabel SelfPlayerLabel;
	private UILabel BulletLabel;
	private UILabel CombMsgLabel;
	private GameObject CombMsg;
	private GameObject SwitchWeaponBtn;
	private GameObject Game;
	private GameObject Lobby;
	private GameObject ResultPanel;
	/// <summary>
	/// Decides which panel SetText shows: true shows the HUD and false shows the lobby. OnStartGame
	/// sets it and OnEndGame clears it.
	/// </summary>
	private bool isStart;
	private UIGrid RoomGrid;
	private UIGrid ResultGrid;
	private UIGrid PlayerList;
	private UISlider HpSlider;
	private GameObject Zhunxin;
	private GameObject Zhunxin1;
	private GameObject Huandan;
	private GameObject meizidantixing;
	private GameObject Danjiatishi;
	/// <summary>
	/// Shared by OnZombieCombKill and CloseView. Cancelling it in CloseView stops a pending hide
	/// callback from running after the view is closed.
	/// </summary>
	private vp_Timer.Handle CombMsgTimer = new vp_Timer.Handle();
	public ZombieView ():base(){
	}
	override protected void Init(){
		this.CreateUi("ZombieView",true);
	}
	public override void OnResourceLoaded(string strFileID,string strResourceName,UnityEngine.Object go){
		base.OnResourceLoaded(strFileID, strResourceName, go);
		// Transform.Find returns null for a path that doesn't exist, so each path here must match
		// the prefab, or the chained .gameObject or GetComponent call throws.
		this.BackBtn = UiTransform.Find("Lobby/TopLeft/BackBtn").gameObject;
		this.ExitBtn = UiTransform.Find("Game/TopLeft/ExitBtn").gameObject;
		this.StartHost = UiTransform.Find("Lobby/Center/StartHost").gameObject;
		this.DiscoveryBtn = UiTransform.Find("Lobby/Center/DiscoveryBtn").gameObject;
		this.RoomGrid = UiTransform.Find("Lobby/Center/Room/Grid").GetComponent<UIGrid>();
		this.ScoreLabel = UiTransform.Find("Game/TopRight/Score/Label").GetComponent<UILabel>();
		this.HpLabel = UiTransform.Find("Game/Top/Hp/HpLabel").GetComponent<UILabel>();
		this.WaveLabel = UiTransform.Find("Game/Top/Wave/Label").GetComponent<UILabel>();
		this.HpSlider = UiTransform.Find("Game/Top/Hp/HpSlider").GetComponent<UISlider>();
		this.MemberLabel = UiTransform.Find("Game/BottomRight/Member/Label").GetComponent<UILabel>();
		this.SelfPlayerLabel = UiTransform.Find("Game/TopRight/Player/SelfPlayerLabel").GetComponent<UILabel>();
		this.BulletLabel = UiTransform.Find("Game/BottomLeft/Bullet/BulletLabel").GetComponent<UILabel>();
		this.SwitchWeaponBtn = UiTransform.Find("Game/BottomRight/SwitchBtn").gameObject;
		this.HuandanBtn = UiTransform.Find("Game/BottomRight/HuandanBtn").gameObject;
		this.meizidantixing = UiTransform.Find ("Game/BottomRight/HuandanBtn/meizidantixing").gameObject;
		this.Zhunxin = UiTransform.Find ("Game/Center/Zhunxin").gameObject;
		this.Zhunxin1 = UiTransform.Find ("Game/Center/Zhunxin1").gameObject;
		this.Danjiatishi = UiTransform.Find ("Game/Center/Danjiatishi").gameObject;
		this.Game = UiTransform.Find("Game").gameObject;
		this.Lobby = UiTransform.Find("Lobby").gameObject;
		this.ResultGrid = UiTransform.Find("ResultPanel/Result/Grid").GetComponent<UIGrid>();
		this.PlayerList = UiTransform.Find("Game/Left/PlayerList/Grid").GetComponent<UIGrid>();
		this.ToLobbyBtn = UiTransform.Find("ResultPanel/TopLeft/ToLobbyBtn").gameObject;
		this.ResultPanel = UiTransform.Find("ResultPanel").gameObject;
		this.CombMsgLabel = UiTransform.Find("Game/Bottom/CombMsg/Label").GetComponent<UILabel>();
		this.CombMsg = UiTransform.Find("Game/Bottom/CombMsg").gameObject;
		this.Huandan = UiTransform.Find ("Game/Bottom/Huandan").gameObject;
		// 0 + "/" + 0 is string concatenation and gives "0/0", the wave text shown before any
		// ShowWave event. OnEndGame writes the same value.
		WaveLabel.text = GetUIInfo (91,0 + "/" + 0);
		// While isStart is still false, as on first load, this shows the lobby and hides the HUD.
		SetText ();
		SetIDS ();
	}
	/// <summary>
	/// Fills the HUD's HP text, score and HP slider from ZombieModel. OnStartGame calls it before
	/// it switches to the HUD.
	/// </summary>
	void initData(){
		HpLabel.text = Singleton<ZombieModel>.Instance.HpInfo;
		ScoreLabel.text = GetUIInfo (73, Singleton<ZombieModel>.Instance.CurrScore);
		HpSlider.value = Singleton<ZombieModel>.Instance.Hp / Singleton<ZombieModel>.Instance.MaxHp;
	}
	/// <summary>
	/// Binds text ids to four labels by their paths in the prefab.
	/// </summary>
	protected override void SetIDS(){
		SetUIIDS ("Lobby/Center/Bg/Label", 87);
		SetUIIDS ("Lobby/Center/StartHost/Label", 88);
		SetUIIDS ("Lobby/Center/DiscoveryBtn/Label", 89);
		SetUIIDS ("ResultPanel/Bg/Label", 94);
	}
	protected virtual void OnStartGame(){
		// isStart has to be set before SetText runs, so that the HUD is shown and the lobby is
		// hidden.
		this.isStart = true;
		initData();
		SetText ();
	}
	/// <summary>
	/// Switches between the HUD and the lobby according to isStart, hides the result panel and
	/// clears its rows. Room rows are cleared only when RoomGrid's own object is active, because
	/// activeSelf ignores whether a parent is hidden.
	/// </summary>
	private void SetText(){
		Game.SetActive(isStart);
		Lobby.SetActive(!isStart);
		ResultPanel.SetActive (false);
		NGUITools.DestroyChildren(ResultGrid.transform);
		if (RoomGrid.gameObject.activeSelf) {
			NGUITools.DestroyChildren(RoomGrid.transform);
		}
	}
	private void OnOtherPlayerJoin(string name){
	}
	private void OnSelfPlayerJoin(string name){
		SelfPlayerLabel.text = string.Format ("{0}", name);
	}
	private void OnMonsterBeKilled(int argus){
		ScoreLabel.text = GetUIInfo (73, Singleton<ZombieModel>.Instance.CurrScore);
	}
	private void OnPlayerBeHit(ZombieHitPlayerInfo argus){
		// Each hit spawns two UI effects under UiEffectRoot. SetParent with false keeps each
		// effect's local position and scale instead of its world position.
		GameObject Blood_zombie = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ZombieGame, "Effects/UI_Eff_Corpse_zombie_SG", true);
		Blood_zombie.transform.SetParent(MonoSingleton<RootManager>.Instance.UiEffectRoot, false);
		// Random.Range with int bounds excludes the upper bound, so the suffix is 1, 2 or 3, which
		// gives _01 to _03.
		GameObject xuepingObj = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ZombieGame, "Effects/UI_Eff_Corpse_lieping_0" + Random.Range(1, 4), false);
		xuepingObj.transform.SetParent(MonoSingleton<RootManager>.Instance.UiEffectRoot, false);
		HpLabel.text = argus.currentHealth + "/" + Singleton<ZombieModel>.Instance.MaxHp;
		// Both values are cast to float, so the slider gets a fraction: 30 health out of 100 gives
		// 0.3.
		HpSlider.value = ((float)argus.currentHealth) / ((float)Singleton<ZombieModel>.Instance.MaxHp);
	}
	private void OnShakeZhunxin(Vector2 argus){
		GameObject zhunxin;
		ZombieWeaponAimBehaviour _aimBehaviour = null;
		// The aim behaviour is given the current weapon id on every event, before either branch
		// runs.
		int weaponID = (MonoSingleton<ZombieGameBase>.Instance as ZombieGame).Player.WeaponId;
		zhunxin = this.Zhunxin;
		_aimBehaviour = zhunxin.GetComponent<ZombieWeaponAimBehaviour>();
		if (_aimBehaviour) {
			_aimBehaviour.InitData(weaponID);
		}

		// A zero offset means reset: the node returns to its local origin, any running tween
		// stops, and the aim point reverts. Any other offset tweens the node's local position to
		// (x, y, 0) over 0.1 seconds and then updates the aim object.
		if(argus == Vector2.zero){
			zhunxin.transform.localPosition = Vector3.zero;
			iTween.Stop(zhunxin);
			if (_aimBehaviour) {
				_aimBehaviour.RevertAimPoint();
			}
		}else{
			iTween.MoveTo(zhunxin, iTween.Hash(
				"islocal", true,
				"position", new Vector3(argus.x, argus.y, 0),
				"time", 0.1f));
			if (_aimBehaviour) {
				_aimBehaviour.UpdateAimObj();
			}
		}
	}
	private void OnDiscoveryRoom(ZombieDiscoveryData data){
		// Every collected entry is checked on each call, so HasRoomInfo is what stops the same ip
		// and port from getting a second row.
		foreach(string fromAddress in data.Result.Keys) {
			NetworkBroadcastResult info = data.Result[fromAddress];
			string packetStr = ZombieClientDiscovery.BytesToString(info.broadcastData);
			string[] packet = packetStr.Split(':');
			// A packet is used only if it splits into exactly three colon-separated parts with
			// "NetworkManager" first, and only while a NetworkManager exists with no client yet.
			// The second part is only logged, and the third is the port.
			if(packet.Length == 3 && packet[0] == "NetworkManager" && NetworkManager.singleton != null && NetworkManager.singleton.client == null) {
				var extras = info.serverAddress.Split(':');
				string ip=extras[3];
				// Convert.ToInt32 throws FormatException if the port part is not numeric.
				int port=Convert.ToInt32(packet[2]);
				// The port range is half-open: PORT1 is accepted and PORT2 is not.
				if(HasRoomInfo(ip,port)==false
				   && port >= ZombieNetworkMgr.PORT1
				   && port < ZombieNetworkMgr.PORT2){
					GameObject infoItem = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.UI, "ZombieRoomInfoItem", false);
					infoItem.transform.parent = RoomGrid.transform;
					infoItem.transform.localPosition = Vector3.zero;
					infoItem.transform.localScale = Vector3.one;
					ZombieRoomInfo roomInfo = infoItem.GetComponent<ZombieRoomInfo>();
					roomInfo.SetData(ip,port);
					// After a row is added, the grid is laid out again and all rows are
					// renumbered, so the indices stay 1 to n in child order.
					RoomGrid.Reposition();
					RoomGrid.repositionNow = true;
					SetRoomInfoIndex();

					Debug.Log("MyNetManager [" + packet[1] + "];[" + Convert.ToInt32(packet[2]) + "]");
				}
			}
		}
	}
	/// <summary>
	/// Replaces the HUD with the result panel and rebuilds its rows from scratch. Row i gets index
	/// i, starting from 0, and an empty array leaves the grid empty.
	/// </summary>
	private void OnShowGameResult(ZombieWinInfo[] argus){
		this.ResultPanel.SetActive (true);
		Game.SetActive (false);
		NGUITools.DestroyChildren(ResultGrid.transform);
		for (int i = 0; i < argus.Length; i++) {
			GameObject resultItem = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.UI, "ZombieResultInfoItem", false);
			resultItem.transform.parent = ResultGrid.transform;
			resultItem.transform.localPosition = Vector3.zero;
			resultItem.transform.localScale = Vector3.one;
			ZombieResultInfo resultInfo = resultItem.GetComponent<ZombieResultInfo>();
			resultInfo.SetData(i, argus[i]);
			ResultGrid.Reposition();
		}
	}
	/// <summary>
	/// Matches the HP rows to argus by NetId in two passes: first update or add rows, then remove
	/// rows whose NetId no longer appears. A matched row gets its position in argus. Duplicate
	/// NetIds collapse into one row, because the first one creates the row and the next one finds
	/// it, so the last duplicate's data wins.
	/// </summary>
	private void OnShowPlayerHp(ZombiePlayerHpData[] argus){
		for (int i = 0; i < argus.Length; i++) {
			var isFind = false;
			for (int j = 0; j < PlayerList.transform.childCount; j++) {
				var item = PlayerList.transform.GetChild(j).GetComponent<ZombiePlayerHpInfo>();
				if(item.Data.NetId == argus[i].NetId){
					isFind = true;
					item.SetData(i, argus[i]);
					break;
				}
			}

			if(isFind == false){
				GameObject playerHpItem = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.UI, "ZombiePlayerHpItem", false);
				playerHpItem.transform.parent = PlayerList.transform;
				playerHpItem.transform.localPosition = Vector3.zero;
				playerHpItem.transform.localScale = Vector3.one;
				ZombiePlayerHpInfo playerHpInfo = playerHpItem.GetComponent<ZombiePlayerHpInfo>();
				// The new row is parented before this call, so its place in the list, from 0, is
				// childCount - 1.
				playerHpInfo.SetData(PlayerList.transform.childCount - 1, argus[i]);
				PlayerList.Reposition();
				PlayerList.repositionNow = true;
			}
		}

		// Removals are collected first and destroyed afterwards, so the loop over children never
		// runs while rows are being destroyed. Unity's Destroy takes effect at the end of the
		// frame, so each row leaves the list first.
		List<ZombiePlayerHpInfo> destroyQueue = new List<ZombiePlayerHpInfo>();
		for (int i = 0; i < PlayerList.transform.childCount; i++) {
			var isFind = false;
			var item = PlayerList.transform.GetChild(i).GetComponent<ZombiePlayerHpInfo>();
			for(int j = 0; j < argus.Length; j++){
				if(item.Data.NetId == argus[j].NetId){
					isFind = true;
					break;
				}
			}

			if(isFind == false){
				destroyQueue.Add(item);
			}
		}

		for (int i = 0; i < destroyQueue.Count; i++) {
			destroyQueue[i].transform.parent = null;
			UnityEngine.Object.Destroy(destroyQueue[i].gameObject);
		}
		PlayerList.Reposition();
	}

	/// <summary>
	/// Numbers the rows from 1 in child order, so the third child gets 3.
	/// </summary>
	void SetRoomInfoIndex(){
		int roomCount = RoomGrid.transform.childCount;
		for (int i = 0; i < roomCount; i++) {
			ZombieRoomInfo roomInfo = RoomGrid.transform.GetChild(i).GetComponent<ZombieRoomInfo>();
			roomInfo.SetIndex(i + 1);
		}
	}

	/// <summary>
	/// Checks each room row in turn; ZombieRoomInfo.Compare decides whether a row matches the given
	/// ip and port.
	/// </summary>
	bool HasRoomInfo(string networkAddress,int networkPort){
		int roomCount = RoomGrid.transform.childCount;
		for(int i = 0; i < roomCount; i++) {
			ZombieRoomInfo roomInfo = RoomGrid.transform.GetChild(i).GetComponent<ZombieRoomInfo>();
			if(roomInfo.Compare(networkAddress, networkPort)) {
				return true;
			}
		}

		return false;
	}
	protected override void OnClickHandler (GameObject go)
	{
		// The base handler runs first, and then the clicked object is matched by reference.
		// ExitBtn and ToLobbyBtn both leave through ExitGame.
		base.OnClickHandler (go);
		if (go == StartHost) {
			(NetworkManager.singleton as ZombieNetworkMgr).StartAsHost ();
		}else if(go == DiscoveryBtn){
			(NetworkManager.singleton as ZombieNetworkMgr).ListenerRoom ();
		}else if(go == BackBtn){
			MonoSingleton<GameSceneManager>.Instance.ChangeScene(SceneType.MainScene, ViewType.MainView);
		}else if(go == ExitBtn){
			ExitGame ();
		}else if(go == SwitchWeaponBtn){
			SwitchWeapon();
		}else if(go == ToLobbyBtn){
			ExitGame ();
		}else if(go == HuandanBtn){
			(MonoSingleton<ZombieGameBase>.Instance as ZombieGame).PressKey2();
		}
	}
	/// <summary>
	/// Clears the HP rows, then stops the local player through the running ZombieGame.
	/// </summary>
	public void ExitGame(){
		NGUITools.DestroyChildren (PlayerList.transform);
		(MonoSingleton<ZombieGameBase>.Instance as ZombieGame).Player.Stop ();
	}
	public void SwitchWeapon(){
		// The view does not change weapons itself. It posts SwitchWeapon to whatever observers are
		// registered.
		Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.SwitchWeapon);
	}
	public override void CloseView (bool dispose=true)
	{
		// Removes the same sixteen handlers that OpenView adds, each one through the same center
		// type and NotifyType. It then cancels the pending hide timer before the base close runs.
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
		Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.Huandan, OnHuandan);
		Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.HuandanOk, OnHuandanOk);
		Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.NoBullet, OnNoBullet);
		CombMsgTimer.Cancel ();
		base.CloseView (dispose);
	}
	/// <summary>
	/// Shows the streak text and hides it after BroadingDelta. The view's own pending hide timer
	/// is cancelled, so a newer message restarts the hide delay instead of being hidden early by
	/// the older timer.
	/// </summary>
	void OnZombieCombKill(string argus){
		CombMsg.SetActive (true);
		CombMsgLabel.text = argus;
		CombMsgTimer.Cancel ();
		vp_Timer.In (ZombieGame.BroadingDelta, () => {
			CombMsg.SetActive(false);
		}, CombMsgTimer);
	}
	void OnUpdateBullet(int[] argus){
		// argus must hold at least two values, shown as first/second: {12, 60} gives "12/60".
		BulletLabel.text = string.Format ("{0}/{1}", argus [0], argus [1]);
	}
	private void OnShowMember(int argus){
		// The Unity object check skips the update while the label is missing or destroyed.
		if (MemberLabel) {
			MemberLabel.text = GetUIInfo (93, argus);
		}
	}
	private void OnShowWave(string argus){
		WaveLabel.text = GetUIInfo (91, argus);
	}
	private void OnEndGame(GameState argus){
		// Only Game_Exit calls SetText, which now shows the lobby because isStart is false. For
		// the other states the panels stay as they are, and only Game_Success spawns the effect.
		isStart = false;
		if (argus == GameState.Game_Success) {
			Singleton<ViewManager>.Instance.PopupView (GetUIInfo (70), 2, false);
			GameObject lihuaObj = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ZombieGame, "Effects/UI_Eff_lihua", true);
			lihuaObj.transform.SetParent(MonoSingleton<RootManager>.Instance.UiEffectRoot, false);
		} else if (argus == GameState.Game_Player_Failure) {
			Singleton<ViewManager>.Instance.PopupView (GetUIInfo (67), 2, false);
		} else if (argus == GameState.Game_Failure) {
			Singleton<ViewManager>.Instance.PopupView (GetUIInfo (68), 2, false);
		} else if (argus == GameState.Game_Exit) {
			SetText ();
			Singleton<ViewManager>.Instance.PopupView (GetUIInfo (69), 2, false);
		}
		// Every end state resets the wave text to "0/0".
		WaveLabel.text = GetUIInfo (91, 0 + "/" + 0);
	}
	public override void OpenView ()
	{
		// Observers are registered before the base open runs. Any handler added here needs a
		// matching removal in CloseView.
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
		Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.Huandan, OnHuandan);
		Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.HuandanOk, OnHuandanOk);
		Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.NoBullet, OnNoBullet);
		base.OpenView ();
	}
	/// <summary>
	/// These three handlers toggle meizidantixing, Danjiatishi and Huandan. NoBullet shows the
	/// first two, Huandan hides those two and shows Huandan, and HuandanOk hides all three.
	/// </summary>
	void OnNoBullet(){
		meizidantixing.SetActive (true);
		Danjiatishi.SetActive (true);
	}
	void OnHuandan(){
		meizidantixing.SetActive (false);
		Danjiatishi.SetActive (false);
		Huandan.SetActive (true);
	}
	void OnHuandanOk(){
		Huandan.SetActive (false);
		meizidantixing.SetActive (false);
		Danjiatishi.SetActive (false);
	}
}
/// <summary>
/// Client-side NetworkDiscovery that passes the broadcasts it has collected to ZombieView through
/// the DiscoveryRoom notification.
/// </summary>
public class ZombieClientDiscovery : NetworkDiscovery {
	
	void Start () {
	}
	public static string BytesToString(byte[] bytes) {
		// byte[] => char[] conversion
		char[] chars = new char[bytes.Length / sizeof(char)];
		
		// BlockCopy copies raw bytes, so each pair of bytes becomes one UTF-16 char in memory
		// order: 6 bytes give a 3-char string.
		System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
		
		return new string(chars);
	}
	// 接收到服务器端广播通知
	public override void OnReceivedBroadcast(string fromAddress, string data) {
		Debug.Log("Got broadcast from [" + fromAddress + "] " + data);
		// The whole broadcastsReceived dictionary is sent, not just this message, and data is only
		// logged. Nothing is sent while the dictionary is null.
		if(this.broadcastsReceived != null) {
			Singleton<NotificationCenter_Val<ZombieDiscoveryData>>.Instance.ExecuteRegisteredFunc(NotifyType.DiscoveryRoom, new ZombieDiscoveryData{
				Result = this.broadcastsReceived,
				FromAddress = fromAddress
			});
		}
	}
}
