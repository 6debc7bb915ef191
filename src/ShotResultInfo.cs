/*
 * One row of the results list: Awake finds three labels, and SetData writes the rank, player
 * number and score as localized text.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ShotResultInfo : MonoBehaviour
{
    private UILabel NameLabel;
	private UILabel PlayerLabel;
	private UILabel ScoreLabel;	

	// Use this for initialization
	void Awake()
	{
		NameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
		PlayerLabel = transform.Find("PlayerLabel").GetComponent<UILabel>();
		ScoreLabel = transform.Find("ScoreLabel").GetComponent<UILabel>();
	}

    public void SetData(int index, ShotWinInfo info)
    {
        // Ranks are shown one-based, so index 0 displays as rank 1.
        NameLabel.text = MultiLangHelper.GetUIInfo(UIInfoID.ShotRanking, index + 1);
		PlayerLabel.text = MultiLangHelper.GetUIInfo(UIInfoID.PlayerNumber, info.NetId);
        ScoreLabel.text = MultiLangHelper.GetUIInfo(UIInfoID.ShotPlayerScore, info.Score);
    }
	// Update is called once per frame
	void Update()
	{

	}
}
