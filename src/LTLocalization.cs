/*
 * Maps the device language reported by Unity's Application.systemLanguage to a short code string,
 * with English as the default.
 */
using UnityEngine;

public class LTLocalization
{
    public const string LANGUAGE_ENGLISH = "EN";
    public const string LANGUAGE_CHINESE = "CN";
    public const string LANGUAGE_JAPANESE = "JP";
    public const string LANGUAGE_FRENCH = "FR";
    public const string LANGUAGE_GERMAN = "GE";
    public const string LANGUAGE_ITALY = "IT";
    public const string LANGUAGE_KOREA = "KR";
    public const string LANGUAGE_RUSSIA = "RU";
    public const string LANGUAGE_SPANISH = "SP";
    public const string LANGUAGE_ROMANIAN = "RO";
    public const string LANGUAGE_CROATIAN = "HR";
    /// <summary>
    /// Only the RU, CN, KR, JP, SP, RO, HR and EN codes can be returned; FR, GE and IT are
    /// declared, but no case yields them.
    /// </summary>
    public static string GetLanguageAB()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian: return LANGUAGE_RUSSIA;
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Chinese: return LANGUAGE_CHINESE;
            case SystemLanguage.Korean: return LANGUAGE_KOREA;
            case SystemLanguage.Japanese: return LANGUAGE_JAPANESE;
            case SystemLanguage.Spanish: return LANGUAGE_SPANISH;
            case SystemLanguage.Romanian: return LANGUAGE_ROMANIAN;
            // Serbo-Croatian and Slovenian both map to HR.
            case SystemLanguage.SerboCroatian:
            case SystemLanguage.Slovenian: return LANGUAGE_CROATIAN;
            // Every language without a case, including French, German and Italian, gets EN.
            default: return LANGUAGE_ENGLISH;
        }
    }
}
