/*
 * Holds shared constants and stateless helpers. The helpers build asset paths from a fixed bundle
 * prefix, a per-type folder and a name. They also pick a weighted random index, sort parallel
 * arrays, and extend Transform and GameObject for depth-first name search, child removal and
 * snapping to a parent. Both search wrappers go through FindObject. ControlRotate is a separate
 * component that loops a UISprite's fill from 0 to 1 on its own timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;


public static class ConstHelper
{
    public const string kEmptyString = "";
    public const int kMaxRandomPosSearchCount = 100;

    public const string kXmlPath = "AIXml/{0}";
    public const string kUIRoot = "UIRoot";

    /// <summary>
    /// Ends in a slash, so GetPrefabFileId appends folder and name with no separator of its own.
    /// </summary>
    public const string kBundleFileIdPrefix = "Assets/BundleResources/Game/";
    public const string kMusicFileIdPrefix = "Assets/BundleResources/Musics/";

    //新增
    public const string MonsterTag = "Monster";
    public const string PlayerTag = "Player";
    public const string BarrierTag = "Barrier";
    public const string GroundTag = "Ground";

    public const int MaxRayCastDistance = 1000;
    //干扰器存活时间
    public const float InterPhoneDestroyTime = 15f;
    //干扰器推力加成
    public const float InterPhoneForceScale = 2.5f;
    //干扰器射线检测距离
    public const float InterPhoneRayMaxDistance = 150f;

    public const string Switch = "Switch";
    public const string Idle = "Idle";
    public const string AttackStart = "AttackStart";
    public const string Attack = "Attack";
    public const string AttackEnd = "AttackEnd";

    public const int AimObjCount = 4;

    public const int MaxBulletFlyDistance = 300;

    /// <summary>
    /// The MusicType member's name, as ToString returns it, becomes the extension after the dot,
    /// giving prefix + name + "." + member.
    /// </summary>
    public static string GetMusicFileId(MusicType musicType, string musicName)
    {
        return string.Format("{0}{1}.{2}", kMusicFileIdPrefix, musicName,
            musicType.ToString());
    }

    public static string GetPrefabFileId(FileIdType fileIdType, string prefabName)
    {
        var idStr = string.Empty;
        // Example: Weapon with "Gun01" gives
        // "Assets/BundleResources/Game/Model/Weapon/Gun01.prefab". A value with no case leaves
        // idStr empty, so the name sits directly under the Game folder.
        switch (fileIdType)
        {
            case FileIdType.Effects:
                idStr = "Effects/";
                break;
            case FileIdType.Monster:
                idStr = "Model/Monster/";
                break;
            case FileIdType.Weapon:
                idStr = "Model/Weapon/";
                break;
            case FileIdType.Bullet:
                idStr = "Model/Bullet/";
                break;
            case FileIdType.ScenePrefab:
                idStr = "ScenePrefab/";
                break;
            case FileIdType.UI:
                idStr = "UI/";
                break;
            case FileIdType.ShotGame:
                idStr = "Shot/";
                break;
            case FileIdType.ZombieGame:
                idStr = "Zombie/";
                break;
            case FileIdType.TankGame:
                idStr = "Tank/";
                break;
			
        }
        idStr = kBundleFileIdPrefix + idStr + prefabName + ".prefab";
        return idStr;
    }

	public static int RandomChoose(float[] probs)
	{
		float total = 0;

		for (int i = 0; i < probs.Length; i++) 
		{
			total += probs[i];
		}

		// Weights need not sum to 1 because the point is scaled by their total. Random.value can
		// reach 1, so the loop stops one short and the last index is returned untested; this also
		// absorbs float rounding. Example: probs {1,3} with value 0.5 gives point 2, which is not
		// below 1, so index 1 is returned.
		float randomPoint = UnityEngine.Random.value * total;
        for (int i = 0; i < probs.Length-1; i++)
        {
            if (randomPoint < probs[i])
                return i;
            else
                randomPoint -= probs[i];
        }
        return probs.Length - 1;
	}

    /// <summary>
    /// Sorts a ascending by exchanging pairs, O(n²), and mirrors every swap in index so index[k]
    /// still tells where a[k] came from. Example: a {3,1,2} with index {0,1,2} ends as a {1,2,3}
    /// and index {1,2,0}.
    /// </summary>
    public static void sort(int[] a,int[] index)
    {
        int alen = a.Length;
        for (int i = 0; i < alen - 1; i++)
        {
            for (int j = i + 1; j < alen; j++)
                if (a[i] > a[j])
                {
                    int tmp = a[i];
                    a[i] = a[j];
                    a[j] = tmp;
                    int tmp1 = index[i];
                    index[i] = index[j];
                    index[j] = tmp1;
                }
        }
    }

    /// <summary>
    /// 对字典排序
    /// </summary>
    /// <param name="dic">为需要排序的字典</param>
    public static void DictionarySort(Dictionary<int, float> dic, out int[] keys, out float[] values)
    {
        keys = new int[dic.Count];
        values = new float[dic.Count];
        if (dic.Count > 0)
        {
            List<KeyValuePair<int, float>> vList = new List<KeyValuePair<int, float>>(dic);
            vList.Sort(delegate(KeyValuePair<int, float> s1, KeyValuePair<int, float> s2)
            {
                // The arguments are reversed to sort by value, descending. Example: {1:0.2, 2:0.9}
                // yields keys {2,1} and values {0.9,0.2}. An empty dictionary still yields
                // zero-length arrays, and the order of tied values is not fixed.
                return s2.Value.CompareTo(s1.Value);
            });
            for (var i = 0; i < vList.Count; i++)
            {
                keys[i] = vList[i].Key;
                values[i] = vList[i].Value;
            }
        }
    }

    public static void ApplyAllItem<T>(this IEnumerable<T> collection, Action<T> action)
    {
        foreach (var item in collection)
        {
            action(item);
        }
    }

    public static bool RecursiveFindObject(this Transform sourceGameObject, string targetName, out Transform findResult)
    {
        findResult = FindObject(sourceGameObject, targetName);

        return findResult == null ? false : true;
    }

    public static void ClearChild(this Transform sourceGameObject)
    {
        var childCount = sourceGameObject.childCount;

        if (childCount > 0)
        {
            // Walks from the last child down because DestroyImmediate detaches a child at once and
            // shifts later indices, so a forward walk would skip children.
            for (var i = childCount - 1; i >= 0; i--)
            {
                Object.DestroyImmediate(sourceGameObject.GetChild(i).gameObject);
            }
        }
    }

    public static bool RecursiveObjectExist(this Transform sourceGameObject, string targetName)
    {
        var findResult = FindObject(sourceGameObject, targetName);

        return findResult == null ? false : true;
    }

    /// <summary>
    /// Pre-order depth-first search that never compares the parent itself. A match under an earlier
    /// sibling beats a direct child listed later, and no match returns null.
    /// </summary>
    private static Transform FindObject(Transform parent, string targetName)
    {
        Transform tar = null;

        foreach (Transform tran in parent)
        {
            if (tran.name == targetName)
            {
                tar = tran;
                break;
            }

            tar = FindObject(tran, targetName);
            if (tar != null)
            {
                break;
            }
        }

        return tar;
    }

    public static void SetParent(this GameObject Target, Transform Parent)
    {
        // SetParent keeps the world pose by default, so the local values are reset to sit exactly
        // on the parent's origin with its orientation and unit scale.
        Target.transform.SetParent(Parent);
        Target.transform.localPosition = Vector3.zero;
        Target.transform.localScale = Vector3.one;
        Target.transform.localRotation = Quaternion.identity;
    }

    public static void SetTrans(this GameObject Target, Transform Parent)
    {
        Target.transform.position = Parent.position;
        Target.transform.localScale = Vector3.one;
        Target.transform.rotation = Parent.rotation;
    }
}




/// <summary>
/// 控制旋转
/// </summary>
public class ControlRotate : MonoBehaviour
{
    UISprite uiSprite;
    float time=0;
    public float scaletime = 1f;
    // Use this for initialization
    void Start()
    {
        uiSprite = gameObject.GetComponent<UISprite>();

    }

    // Update is called once per frame
    void Update()
    {
        if (time<=1)
        {
            // Fill grows by scaletime per second, so 1 gives about one second per sweep and 2
            // about half a second.
            time += Time.deltaTime* scaletime;
            
            uiSprite.fillAmount = time;
        }
        else
        {
            // This frame resets time without writing the fill, so the sprite keeps its last value,
            // just over 1, for one frame.
            time = 0f;
        }
    }
}
