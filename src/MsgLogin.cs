using System;
using System.Collections.Generic;

public class MsgLogin : Message
{
    public MsgLogin(delegateOnResponse _delegate, Dictionary<string, string> _parameters)
        : base(MESSAGE_ID.REQ_LOGIN, MESSAGE_ID.RES_LOGIN, "login.aspx",  _parameters, _delegate) { }

    public override bool ProcessResponse(Dictionary<string, string> _parameters)
    {
        // An error result comes with no keys, so "mobileNumber" may be missing.
        string tel = _parameters.ContainsKey("mobileNumber") ? Convert.ToString(_parameters["mobileNumber"]) : string.Empty;

        return base.ProcessResponse(_parameters);
    }
}
