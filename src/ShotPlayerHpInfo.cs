/*
 * One player's health row: Awake finds its slider, label and icon and hides the row until SetData
 * fills it from ShotPlayerHpData and shows it.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ShotPlayerHpInfo : MonoBehaviour
{
	private UISlider HpSlider;
	private UILabel PlayerLabel;
	private UISprite Icon;
	private ShotPlayerHpData info;

	bool hasSetIcon;

	// Use this for initialization
	void Awake()
	{
		HpSlider = transform.Find("HpSlider").GetComponent<UISlider>();
		PlayerLabel = transform.Find("PlayerLabel").GetComponent<UILabel>();
		Icon = transform.Find("Icon").GetComponent<UISprite>();

		gameObject.SetActive(false);
	}

	private void OnEnable()
	{
	}

	public void SetData(int index, ShotPlayerHpData info)
	{
		this.info = info;

		PlayerLabel.text = MultiLangHelper.GetUIInfo(UIInfoID.PlayerNumber, info.NetId);
		// Hp over MaxHp as a float fraction, e.g. 30 of 120 gives 0.25.
		HpSlider.value = (info.Hp) * 1.0f / (info.MaxHp);

		gameObject.SetActive(true);

		// The icon is chosen once, from the first index seen: indexes 0 to 3 map to touxiang1 to
		// touxiang4, and larger ones clamp to touxiang4.
		if (!hasSetIcon)
		{
			hasSetIcon = true;
			Icon.spriteName = ("touxiang" + (Mathf.Clamp(index + 1, 1, 4)));
		}
	}

	public ShotPlayerHpData Data
	{
		get
		{
			return info;
		}
	}
	// Update is called once per frame
	void Update()
	{

	}
}
