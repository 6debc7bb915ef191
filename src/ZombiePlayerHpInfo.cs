/*
 * One player's health row: Awake caches its slider, label and icon and hides the row, and SetData
 * fills it and shows it.
 */
using UnityEngine;

public class ZombiePlayerHpInfo:MonoBehaviour {
    private UISlider HpSlider;
    private UILabel PlayerLabel;
    private UISprite Icon;
    private ZombiePlayerHpData info;
    private bool hasSetIcon;

    void Awake()
    {
        HpSlider = transform.Find("HpSlider").GetComponent<UISlider>();
        PlayerLabel = transform.Find("PlayerLabel").GetComponent<UILabel>();
        Icon = transform.Find("Icon").GetComponent<UISprite>();
        gameObject.SetActive(false);
    }
    void OnEnable()
    {
    }

    public void SetData(int index, ZombiePlayerHpData info)
    {
        this.info = info;
        PlayerLabel.text = string.Format("{0}",info.Name);
        // Multiplying by 1.0f makes the division floating point, so 30 of 100 gives 0.3 rather
        // than 0.
        HpSlider.value = info.Hp * 1.0f / info.MaxHp;
        gameObject.SetActive(true);
        if (!hasSetIcon)
        {
            hasSetIcon = true;
            // Set only on the first SetData; index 0 picks touxiang1, and any index of 3 or more
            // picks touxiang4.
            Icon.spriteName = "touxiang" + Mathf.Clamp(index+1,1,4);
        }
    }

    public ZombiePlayerHpData Data
    {
        get { return info; }
    }
	// Update is called once per frame
	void Update () 
    {
	}
}
