/*
 * One row of the results list, showing a row number, the player's name and the kill count through
 * localized UI text.
 */
using UnityEngine;

public class ZombieResultInfo : MonoBehaviour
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

    public void SetData(int index,ZombieWinInfo info)
    {
        // Numbers start at 1: index 0 is passed as 1.
        NameLabel.text = MultiLangHelper.GetUIInfo(60, index + 1);
        PlayerLabel.text = info.Name;
        // The kill count is passed as the argument for UI text id 73.
        ScoreLabel.text = MultiLangHelper.GetUIInfo(73, info.KillCount);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
