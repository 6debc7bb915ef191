/*
 * A pop-up view that shows one message; SetMsg writes into the text that Init finds, so Init must
 * run first.
 */
using UnityEngine;
using U = UnityEngine.UI;

public class XCPopUpMsg : UGUIBaseView
{
    U.Text msgCtr;
    public XCPopUpMsg() { }
    protected override void Init()
    {
        CreateUi("XCPopUpMsg");
        msgCtr=UiTransform.Find("root/Msg").GetComponent<U.Text>();
    }
    public void SetMsg(string msg)
    {
         msgCtr.text=msg;   
    }
  
    protected override void SetIDS()
    {
    
    }

}
