/*
 * One player's HP row in an NGUI list. Awake finds the slider, name label and icon and hides the
 * row, and SetData fills the row and shows it.
 */
using UnityEngine;

public class TankPlayerHpInfo : MonoBehaviour
{
    private UISlider HpSlider;
    private UILabel PlayerLabel;
    private UISprite Icon;
    private TankPlayerHpData info;
    bool hasSetIcon = false;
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
    public void SetData(int index,TankPlayerHpData info)
    {
        this.info = info;
        PlayerLabel.text = string.Format("{0}", info.Name);
        // The float cast makes 30 of 120 give 0.25 rather than the integer 0.
        HpSlider.value = (float)info.Hp / (float)info.MaxHp;
        gameObject.SetActive(true);
        // The icon is chosen once per row from index + 1 clamped to 1..4. Index 0 gives touxiang1
        // and index 5 gives touxiang4, and later calls keep the first icon even with a new index.
        if (!hasSetIcon)
        {
            hasSetIcon = true;
            Icon.spriteName = "touxiang" + Mathf.Clamp(index + 1, 1, 4);
        }
    }
    public TankPlayerHpData Data
    {
        get
        {
            return info;
        }
    }
    void Update()
    {
    }
}
