/*
 * Language codes Zh and En as string constants.
 */
using UnityEngine;

public class LanguageType
{
    public const string Zh = "Zh";
    public const string En = "En";
}
