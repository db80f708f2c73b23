/*
 * Shows the terms-of-use and privacy-policy links; on acceptance it records consent in the Agreed
 * field and in PlayerPrefs, logs the step, and closes itself through the injected Gui.
 */
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class AgreementPopup : MonoBehaviour {
    [Dependency] private Gui _gui;
    [Dependency] DesertWars.FlurryIntegration _flurryIntegration;

    public const string ToUUrl = "http://publisher.example/terms-of-use/";
    public const string PPUrl = "http://publisher.example/privacy-policy/";
    
    public const string agreed_key = "agreed_key";

    [System.NonSerialized]
    public bool Agreed;

    void Awake() {
        ContainerHolder.Container.BuildUp(this);
    }

    void Start() {
        DesertWars.GameStatistics.OnTutorialStatStep("AgreementShow");
    }

    public void ToUClick() {
        Application.OpenURL(ToUUrl);
    }

    public void PPClick() {
        Application.OpenURL(PPUrl);
    }

    public void AcceptClick() {
        Agreed = true;
        // The 1 stored under agreed_key persists across sessions, while Agreed lives only on this
        // instance and is not serialized.
        PlayerPrefs.SetInt(agreed_key, 1);
        DesertWars.GameStatistics.OnTutorialStatStep("AgreementAccept");
        _gui.Close(this.gameObject);
    }
}
