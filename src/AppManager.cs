using UnityEngine;

/// <summary>
/// The app's object: the language the NGUI views show, their font and whether the device has a
/// gyroscope.
/// </summary>
public class AppManager : MonoSingleton<AppManager>
{
    [SerializeField]
    private Font m_Font;

    public bool DeviceSupportsGyroscope = true;

    public IDS IDS { get; set; }

    public Font GetFont()
    {
        return m_Font;
    }
}
