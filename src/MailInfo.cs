/*
 * Two mail records with identical fields; MailInfo stores the date as a DateTime, while
 * LocalMailInfo keeps it as a string.
 */
using System;

public class MailInfo
{
    public int Id;
    public string Title;
    public string SubTitle;
    public string Content;
    public string RewardInfo;
    public DateTime Date;
    public int State;
}

public class LocalMailInfo
{
    public int Id;
    public string Title;
    public string SubTitle;
    public string Content;
    public string RewardInfo;
    public string Date;
    public int State;
}
