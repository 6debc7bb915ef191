/*
 * Fills a scroll list with one clickable item per entry in ArGunImpl.GunDic and passes each item
 * that entry's key and OnGunItemClick. A click opens Searching, which closes this list, and
 * connects to that gun.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ble连接列表
/// </summary>
public class BLEList : UGUIBaseView
{
    private GameObject gunItemPrefab;
    private GridLayoutGroup grid;
    protected override void Init()
    {
        CreateUi("BLEList");
        gunItemPrefab = Resources.Load<GameObject>("ArGun/ListItem");
        grid = UiTransform.Find("ScrollView/Viewport/Content").GetComponent<GridLayoutGroup>();
        SetIDS();
    }

    public void ShowList()
    {
        foreach(KeyValuePair<int,ArGunInfo> gun in ArGunImpl.Instance.GunDic)
        {
            GameObject item = GameObject.Instantiate(gunItemPrefab);
            item.transform.SetParent(grid.transform, false);
            item.transform.localScale = Vector3.one;
            GunItemBehaviour gunItem = item.AddComponent<GunItemBehaviour>();
            gunItem.SetData(gun.Key, OnGunItemClick);
        }

        // The height is the child count times the row pitch; e.g. 3 children with a cell height of
        // 100 and spacing of 10 give 3 * 110 = 330.
        float newHeight = Mathf.CeilToInt(grid.transform.childCount) * (grid.cellSize.y + grid.spacing.y);

        grid.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newHeight);
    }

    protected override void SetIDS()
    {
        SetUIIDS("bg/Text", 7);
        SetUIIDS("List0/NameCap", 8);
    }

    private void OnGunItemClick(int gunId)
    {
        // OpenView with its default arguments closes and disposes this list before the connection
        // starts.
        Searching searching = UGUIViewManager.Instance.OpenView(UGUIViewType.Searching) as Searching;
        searching.ConnectBLE(gunId);
    }
}
