// Stand-in for the XiaoC SDK's GyroscopeCtr (a motion sensor device): the counts of waist, neck
// and rotation movements it has measured.
using UnityEngine;

public class GyroscopeCtr : MonoBehaviour
{
    public int waist;
    public int neck;
    public int rotate;
}
