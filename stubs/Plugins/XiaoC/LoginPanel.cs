// Stand-in for the XiaoC SDK's LoginPanel (a sign-in service): signs in only the account and
// password it is set up with, and holds the SDK's motion sensor (GyroscopeCtr).
using UnityEngine;

public class LoginPanel : MonoBehaviour
{
    public GyroscopeCtr gyroscope;
    public string account = "";
    public string password = "";

    /// <summary>True when the account and password are the ones set up; anything else is refused.</summary>
    public bool Login(string account, string password)
    {
        return !string.IsNullOrEmpty(this.account) && account == this.account && password == this.password;
    }
}
