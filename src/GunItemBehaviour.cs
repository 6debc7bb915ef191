/*
 * Fills one list row with a gun's name and id from GunDic and passes that id to a callback when
 * the row is clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class GunItemBehaviour : MonoBehaviour
{
	
	private int gunId;
	private Action<int> m_clickCB;

	
	internal void SetData(int deviceId, Action<int> clickCB)
	{
		gunId = deviceId;
		ArGunInfo gun = ArGunImpl.Instance.GunDic[deviceId];
		transform.Find("Name").GetComponent<Text>().text = gun.name;
		transform.Find("ID").GetComponent<Text>().text = gun.id.ToString();
		m_clickCB = clickCB;
		// deviceId must be in GunDic; each SetData call adds another click listener.
		GetComponent<Button>().onClick.AddListener(OnItemClick);
	}

	private void OnItemClick()
	{
		if (m_clickCB != null) {
			m_clickCB(gunId);
		}
	}
}
