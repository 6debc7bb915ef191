/*
 * A one-shot prop that raises the sibling TankPlayerController's rank by the Junxian entry's Rank
 * through its network setter, then removes its own component.
 */
using System;
using UnityEngine;

public class TankAddRank : TankPropBase
{
	public int rank;

	public override void Execute()
	{
		base.Execute();
		TankPlayerController player = GetComponent<TankPlayerController>();
		data = MonoSingleton<ConfigManager>.Instance.TankGoodsTable.GetDataById((int)ETankProp.Junxian);
		player.NetworkcurrRank = player.currRank + data.Rank;
		UnityEngine.Object.Destroy(this);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
