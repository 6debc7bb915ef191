/*
 * Combo-kill badge that shows a one- or two-digit count with sprites and a countdown bar. Show
 * sets the digits and restarts a window of CombKillDelta seconds. Update drains the slider, slides
 * the star across as the window runs out, and reports through CanAdd whether the combo may still
 * grow. It also pauses the Animator near the end of its clip until the window closes, and the
 * object destroys itself when the clip finishes.
 */
using UnityEngine;

public class UI_Effect_lianji : MonoBehaviour
{
    float TimeDelta = 5f;
  private Animator anim;
    private bool canAdd = false;

    private UISprite leftSp;
    private UISprite rightSp;
    private UISlider slider;
    private Transform star;
    private float origPosX;
    private float normalizedTime;
    private float endTime;
    private float timeRate;
    private bool isPause;
    void Awake()
    {
        anim = GetComponent<Animator>();
        leftSp = transform.Find("lianji_bg/00").GetComponent<UISprite>();
        rightSp = transform.Find("lianji_bg/0").GetComponent<UISprite>();
        slider = transform.Find("lianji_bg/Percent").GetComponent<UISlider>();
        star = transform.Find("lianji_bg/Star");
        origPosX = star.localPosition.x;
        // The initial value of 5 for TimeDelta is always replaced here by the player-table row 0
        // value.
        TankPlayerData data = MonoSingleton<ConfigManager>.Instance.TankPlayerTable.Datas[0];
        TimeDelta = data.CombKillDelta;
    }
    // Use this for initialization
    void Start()
    {
    }

    public bool CanAdd
    {
        get
        {
            return canAdd;
        }
    }

    public void Show(int count) 
    {
        // Counts below 10 hide the tens sprite. Sprites are named by digit, so a count of 7 uses
        // sprite "7".
        if (count < 10)
        {
            leftSp.gameObject.SetActive(false);
            rightSp.gameObject.SetActive(true);
            rightSp.spriteName = count.ToString();
        }
        else
        {
            leftSp.gameObject.SetActive(true);
            rightSp.gameObject.SetActive(true);
            // For example, 23 gives tens sprite "2" and units sprite "3".
            int leftCount = count / 10;
            int rightCount = count % 10;
            leftSp.spriteName = leftCount.ToString();
            rightSp.spriteName = rightCount.ToString();
        }
        endTime = Time.time + TimeDelta;

    }
    // Update is called once per frame
    void Update()
    {
        // This is the fraction of the window left. A 5 s window with 2 s left gives 0.4, and the
        // star then sits 500 * (1 - 0.4) = 300 units right of its start.
        timeRate = (endTime - Time.time) / TimeDelta;
        slider.value = Mathf.Clamp(timeRate, 0, 1);
        star.localPosition = new Vector3(500*(1- slider.value)+origPosX, star.localPosition.y, star.localPosition.z);
        // Below 5% remaining, the combo can no longer be extended, and the Animator is re-enabled
        // so the clip plays to its end.
        if( slider.value > 0.05f )
        {
            canAdd = true;
        }
        else
        {
            canAdd = false;
            anim.enabled = true;
        }
        normalizedTime = anim.GetCurrentAnimatorStateInfo(0).normalizedTime;
        // isPause makes this a single stop between 90% and 95% of the clip. After the window
        // closes, the Animator resumes and is not paused again.
        if (!isPause && normalizedTime < 0.95f && normalizedTime > 0.9f)
        {
            anim.enabled = false;
            isPause = true;
       }
        
        // When the state reaches normalizedTime 1, the badge is destroyed.
        if (normalizedTime >= 1.0f)
        {
            GameObject.Destroy(gameObject);
        }
    }

}
