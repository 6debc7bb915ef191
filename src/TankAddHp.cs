/*
 * A one-shot prop that heals the TankHealth on the same object by the Banshou entry's Hp, then
 * removes itself.
 */
using System;
using UnityEngine;

public class TankAddHp : TankPropBase
{
	public override void Execute()
	{
		base.Execute();
		TankHealth health = GetComponent<TankHealth>();
		data = MonoSingleton<ConfigManager>.Instance.TankGoodsTable.GetDataById((int)ETankProp.Banshou);
		Debug.Log("TankAddHp" + data.Hp);
		health.AddHp(data.Hp);
		UnityEngine.Object.Destroy(this);
	}
}
