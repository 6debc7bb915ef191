using System;
using System.Collections.Generic;

public class MsgLogin : Message
{
    public MsgLogin(delegateOnResponse _delegate, Dictionary<string, string> _parameters)
        : base(MESSAGE_ID.REQ_LOGIN, MESSAGE_ID.RES_LOGIN, "login.aspx",  _parameters, _delegate) { }

    public override bool ProcessResponse(Dictionary<string, string> _parameters)
    {
        // Throws if "mobileNumber" is missing from the response.
        string tel = Convert.ToString(_parameters["mobileNumber"]);

        return base.ProcessResponse(_parameters);
    }
}
