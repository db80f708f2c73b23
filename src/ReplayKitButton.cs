/*
 * Button that injects its localization dependency and then deactivates its own GameObject in
 * Awake, so it stays hidden unless other code enables it again.
 */
using DarkTonic.MasterAudio;
using I2.Loc;
using I2.Loc.SimpleJSON;
using LordaraLib.Localization;
using LordaraLib.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class ReplayKitButton : MonoBehaviour
{
    public TextMeshProUGUI buttonText;

    [Dependency]
    private ILocalization _localization;

    private void Awake()
    {
        ContainerHolder.Container.BuildUp(this);
        gameObject.SetActive(false);
    }

    public void ToggleRecording()
    {
    }
}
