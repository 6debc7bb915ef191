/*
 * Serializable BaseConfigData row with Count plus Content, Keyword and Sound strings.
 */
using System;

[Serializable]
public class TankCombData : BaseConfigData
{
    public int Count;
    public string Content;
    public string Keyword;
    public string Sound;
}
