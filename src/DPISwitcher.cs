/*
 * Scales the screen resolution down once, to match a target DPI chosen by the current quality
 * level. Start injects dependencies, subscribes to quality changes and records the starting width,
 * height and DPI. When the platform reports no DPI, 340 is recorded instead. It then applies the
 * current quality at once. Quality 0, 1 and 2 each map to a DPI that SetFixedResolution turns into
 * a scaled fullscreen resolution. The backing fields and the done flag are static, so they are
 * shared by every instance for the life of the process.
 */
using LordaraLib.QualitySwitcher;
using UnityEngine;
using UnityDI;

public class DPISwitcher : MonoBehaviour
{
    [Dependency]
    private QualitySettingsManager _qualitySettingsManager;

    /// <summary>
    /// Zero means "not recorded yet", so each getter falls back to the live Screen value until a
    /// value is stored.
    /// </summary>
    private static int _OriginalScreenWidth = 0;
    private static int _OriginalScreenHeight = 0;
    private static float _OriginalScreenDPI = 0;
    /// <summary>
    /// Because this flag is static and never reset, only the first call to SetFixedResolution in
    /// the process changes the resolution; later quality changes and later instances leave it
    /// alone.
    /// </summary>
    private static bool _FixedDpiSet = false;

    public static int OriginalScreenWidth
    {
        get
        {
            if (_OriginalScreenWidth == 0)
                return Screen.width;
            else
                return _OriginalScreenWidth;
        }
        set
        {
            _OriginalScreenWidth = value;
        }
    }
    public static int OriginalScreenHeight
    {
        get
        {
            if (_OriginalScreenHeight == 0)
                return Screen.height;
            else
                return _OriginalScreenHeight;
        }
        set
        {
            _OriginalScreenHeight = value;
        }
    }
    public static float OriginalScreenDPI
    {
        get
        {
            if (_OriginalScreenDPI == 0)
                return Screen.dpi;
            else
                return _OriginalScreenDPI;
        }
        set
        {
            _OriginalScreenDPI = value;
        }
    }

    void Start()
    {
        // Injection must come first: _qualitySettingsManager stays null until BuildUp fills it.
        ContainerHolder.Container.BuildUp(this);
        _qualitySettingsManager.OnChangeQuality += OnChangeQuality;

        // Recorded before OnChangeQuality runs, so the scale is computed from the size before any
        // change.
        OriginalScreenWidth = Screen.width;
        OriginalScreenHeight = Screen.height;
        // Screen.dpi can be zero or negative when unknown; the fallback keeps the division in
        // SetFixedResolution from yielding infinity or a negative scale.
        OriginalScreenDPI = Screen.dpi <= 0.0f ? 340.0f : Screen.dpi;

        OnChangeQuality(_qualitySettingsManager.CurrentQuality);
    }

    void OnDestroy()
    {
        // Guards the case where the object is destroyed before Start has injected the manager.
        if (_qualitySettingsManager != null)
        {
            _qualitySettingsManager.OnChangeQuality -= OnChangeQuality;
        }
    }

    void OnChangeQuality(int quality)
    {
        // Any other quality value leaves the resolution unchanged.
        switch (quality)
        {
            case 0:
                SetFixedResolution(225.0f);
                break;
            case 1:
                SetFixedResolution(290.0f);
                break;
            case 2:
                SetFixedResolution(325.0f);
                break;
        }
    }

    void SetFixedResolution(float dpi)
    {
        if (_FixedDpiSet == false)
        {
            // The clamp means the resolution is never raised. With an original DPI of 450 and a
            // target of 225, the scale is 0.5 and 1920x1080 becomes 960x540. With an original DPI
            // of 200, 225/200 is clamped to 1 and the size stays the same.
            float scale = Mathf.Clamp(dpi / OriginalScreenDPI, 0.0f, 1.0f);
            int width = (int)(OriginalScreenWidth * scale);
            int height = (int)(OriginalScreenHeight * scale);
            float targetDpi = OriginalScreenDPI * scale;

            Screen.SetResolution(width, height, true);
            // Read after SetResolution only so the log line can show it beside the target.
            float realDpi = Screen.dpi;

            Debug.Log($"Set screen params: OriginalDPI:{OriginalScreenDPI}; TargetDPI:{targetDpi}; CurrentDPI:{realDpi}; OriginalWidth:{OriginalScreenWidth}; OriginalHeight:{OriginalScreenHeight}; CurrentWidth:{width}; CurrentHeight:{height};");
            _FixedDpiSet = true;
        }
    }
}
