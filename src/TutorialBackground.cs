/*
 * Dim overlay for tutorial steps. It fades its image to half alpha, fades out and then hides
 * itself through Gui, and shows a bouncing arrow rotated to point from the top, right or left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TutorialBackground : MonoBehaviour {

    [SerializeField] Image image;
    [SerializeField] Transform arrow;
    [SerializeField] RectTransform arrowSprite;

    [Dependency] private Gui _gui;

    float timer;

    private void Awake() {
        ContainerHolder.Container.BuildUp(this);
    }

    public void FadeIn() {
        Color c = image.color;
        c.a = 0;
        image.color = c;
        // Stopping coroutines first keeps a running fade-out from hiding the overlay after a new
        // fade-in.
        StopAllCoroutines();
        StartCoroutine("FadeInRoutine");
    }

    IEnumerator FadeInRoutine() {
        Color c = image.color;
        while(c.a < 0.5f) {
            yield return null;
            // Alpha rises by one unit per 1.5 seconds, so reaching 0.5 from zero takes 0.75
            // seconds.
            c.a = Mathf.MoveTowards(c.a, 0.5f, Time.deltaTime / 1.5f);
            image.color = c;
        }
    }

    public void FadeOut() {
        StopAllCoroutines();
        StartCoroutine("FadeOutRoutine");
    }

    IEnumerator FadeOutRoutine() {
        Color c = image.color;
        // Fades out 2.25 times faster (1.5 per second), then hides the overlay screen once alpha hits zero.
        while(c.a > 0) {
            yield return null;
            c.a = Mathf.MoveTowards(c.a, 0, Time.deltaTime * 1.5f);
            image.color = c;
        }
        _gui.Hide<TutorialBackground>();
    }

    Vector2 pivotUp = new Vector2(0.5f, 0);
    Vector2 anchorUp = new Vector2(0.5f, 1);

    public void ShowArrowTop(Vector3 pos) {
        arrow.gameObject.SetActive(true);
        arrow.localPosition = pos;
        arrow.localRotation = Quaternion.Euler(0, 0, 0);

        // Resetting the timer starts each arrow's bounce from its highest point.
        timer = 0f;
    }

    public void ShowArrowRight(Vector3 pos) {
        arrow.gameObject.SetActive(true);
        arrow.localPosition = pos;
        arrow.localRotation = Quaternion.Euler(0, 0, -90);

        timer = 0f;
    }
    public void ShowArrowLeft(Vector3 pos) {
        arrow.gameObject.SetActive(true);
        arrow.localPosition = pos;
        arrow.localRotation = Quaternion.Euler(0, 0, 90);

        timer = 0f;
    }

    public void HideArrow() {
        arrow.gameObject.SetActive(false);
    }

    void Update() {
        // PingPong keeps the value between 0 and 1 and back, and the timer advances at twice real
        // time, so each bounce lasts one second. The squared curve lifts the sprite 75 units at 0,
        // 56.25 at 0.5 and none at 1, on top of half its height.
        float offsetY = Mathf.PingPong(timer, 1);
        offsetY = 1f - offsetY * offsetY;
        arrowSprite.transform.localPosition = new Vector3(0, offsetY * 75f + arrowSprite.rect.height / 2f, 0);
        timer += Time.deltaTime * 2f;
    }

}
