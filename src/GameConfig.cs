/// <summary>
/// Settings of the config screen, kept for the run: sound, vibration, reload at once when the
/// magazine is empty, and whether the language picker was shown.
/// </summary>
public static class GameConfig
{
    public static bool OpenSFX = true;
    public static bool OpenVibrate = true;
    public static bool OpenHuandan = true;
    public static bool OpenLangView = false;
}
