/*
 * Finds the UI effect root and the UI camera by hierarchy path when the singleton initialises, and
 * exposes them alongside the other scene roots. ClearBattleUIEffect empties the UI effect root.
 */
using UnityEngine;

public class RootManager : MonoSingleton<RootManager>
{
    protected override void Init()
    {
        // GameObject.Find returns null for a missing or inactive object, so "UI Root" must be
        // active when Init runs.
        UiEffectRoot = GameObject.Find("UI Root/UiEffectRoot").transform;
        UiCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
    }

    public Transform WeaponRoot { get; private set; }
    public Transform PlayerRoot { get; private set; }
    public Transform BulletRoot { get; private set; }
    public Transform EffectRoot { get; private set; }
    public Transform UiEffectRoot { get; private set; }
    public Camera UiCamera { get; private set; }


    /// <summary>
    /// 游戏暂停后清楚战斗中UI特效
    /// </summary>
    public void ClearBattleUIEffect()
    {
        ConstHelper.ClearChild(UiEffectRoot);
    }
}
