using UnityEngine;
using System;

/// <summary>
/// Serializable so Unity can save it with objects that contain it.
/// </summary>
[Serializable]
public class GoodsItem
{
    /// <summary>
    /// 道具ID
    /// </summary>
    public int GoodsId;

    /// <summary>
    /// 道具上限
    /// </summary>
    public int GoodsCnt;

    /// <summary>
    /// 道具的技能描述
    /// </summary>
    public int ItemSkill;
}
