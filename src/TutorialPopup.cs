/*
 * Marks a popup with the tutorial step whose showing activates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPopup : MonoBehaviour {

    public TutorialStep step;
}
