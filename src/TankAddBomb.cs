/*
 * A one-shot prop that adds the configured Paodan bomb count to the shared TankModel, then removes
 * its own component.
 */
using System;
using UnityEngine;

public class TankAddBomb : TankPropBase
{
	public override void Execute()
	{
		base.Execute();
		data = MonoSingleton<ConfigManager>.Instance.TankGoodsTable.GetDataById((int)ETankProp.Paodan);
		Singleton<TankModel>.Instance.BombBullet += data.Bomb;
		UnityEngine.Object.Destroy(this);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
