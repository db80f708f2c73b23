/*
 * Spins a horizontal strip of chest cells that slows to a stop, then glows the landing cell and
 * calls back. Spin resets the position and speed and rotates the cells so the chosen rarity's cell
 * comes first. Update scrolls the strip and moves passed cells to the end until the speed decays,
 * and Animate then plays the glow and calls the callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

public class Roulette : MonoBehaviour {
    public GridLayoutGroup grid;
    Vector2 startingPos;
    private float speed, baseSpeed = 3000;
    private int count;
    private Action _onDone;

    private string[] chestRarities = { "Common", "Rare", "Epic", "Legendary" };

    public void Spin(ChestType type, Action onDone) {
        speed = baseSpeed;
        count = 0;
        grid.transform.localPosition = startingPos;
        _onDone = onDone;
        while (true) {
            Transform t = grid.transform.GetChild(0);
            // Index (2 + type) % 4: type value 0 puts "Epic" first and 3 puts "Rare" first.
            if (t.name == chestRarities[(2 + (int)type) % 4])
                break;
            t.SetAsLastSibling();
        }
    }

    void Start() {
        startingPos = grid.transform.localPosition;
    }

    void Update() {
        // Speed starts at 0, so the strip stays still until Spin is called.
        if (speed == 0)
            return;

        grid.transform.localPosition -= Vector3.right * speed * Time.deltaTime;

        // Once a full cell has passed, the first cell moves to the end and the strip shifts back
        // one cell, so the scroll never runs out.
        if (grid.transform.localPosition.x < startingPos.x - grid.cellSize.x) {
            grid.transform.GetChild(0).SetAsLastSibling();
            grid.transform.localPosition += Vector3.right * grid.cellSize.x;
            if (speed < 200) {
                speed = 0;
                StartCoroutine(Animate());
                return;
            }
        }

        // Speed drops to about 35% each second: from 3000 it is under 200 after about 2.6s and
        // under 50 after about 3.9s.
        speed *= Mathf.Exp(-1.046f * Time.deltaTime);

        if (speed < 50) {
            speed = 0;
            StartCoroutine(Animate());
        }
    }

    Animation currentAnimation;
    IEnumerator Animate() {
        // The second child is the cell the strip rests on.
        currentAnimation = grid.transform.GetChild(1).GetComponent<Animation>();
        currentAnimation.enabled = true;
        currentAnimation.Play("roulette_glow");
        while (currentAnimation.IsPlaying("roulette_glow")) {
            yield return null;
        }
        currentAnimation.Stop();
        currentAnimation.enabled = false;
        var glowImage = currentAnimation.transform.Find("Glow").GetComponent<Image>();
        var color = glowImage.color;
        color.a = 0;
        glowImage.color = color;

        _onDone();
    }
}
