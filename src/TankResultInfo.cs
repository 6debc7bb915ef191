/*
 * Result row for the end screen, filled by SetData with a localized rank, the player name and a
 * localized kill count.
 */
using UnityEngine;

public class TankResultInfo : MonoBehaviour
{
    private UILabel NameLabel;
    private UILabel PlayerLabel;
    private UILabel ScoreLabel;
    void Awake()
    {
        NameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
        PlayerLabel = transform.Find("PlayerLabel").GetComponent<UILabel>();
        ScoreLabel = transform.Find("ScoreLabel").GetComponent<UILabel>();
    }
    public void SetData(int index,TankWinInfo info)
    {
        // index is zero-based, and the rank text gets index + 1, so the first row shows rank 1.
        NameLabel.text = MultiLangHelper.GetUIInfo(60, index + 1);
        PlayerLabel.text = info.Name;
        ScoreLabel.text = MultiLangHelper.GetUIInfo(73, info.KillCount);
    }
    // Update is called once per frame
    void Update()
    {
    }
}
