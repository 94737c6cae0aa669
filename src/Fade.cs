/*
 * Pulses the RGB of an Image or RawImage on the same object, leaving alpha untouched. Update lerps
 * each channel toward targetAlpha and flips the target every second: 0 first, then 1 and 0.2 in
 * turn. RunFade and PauseFade switch the updates on and off, and StopFade also restores white with
 * the starting alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fade: MonoBehaviour {

	private float defaultAlpha;
	private float startTime;
	private Color color = Color.white;
	private float targetAlpha;
	private bool canUpdate = true;
    private void Start() {
		if(GetComponent<Image>()) {
			color = GetComponent<Image>().color;
		} else if(GetComponent<RawImage>()) {
			color = GetComponent<RawImage>().color;
		}
		defaultAlpha = color.a;
    }

    void Update() {
		if(canUpdate == false) {
			return;
		}
		startTime += Time.deltaTime;
		// t grows from 0 to 1 over a second and lerps from the current colour, so the change eases
		// in and reaches the target exactly at t ≥ 1.
		float t = startTime * 1.0f;
		color.r = Mathf.Lerp(color.r,targetAlpha,t);
		color.g = Mathf.Lerp(color.g,targetAlpha,t);
		color.b = Mathf.Lerp(color.b,targetAlpha,t);
		if(GetComponent<Image>()) {
			GetComponent<Image>().color = color;
		} else if(GetComponent<RawImage>()) {
			GetComponent<RawImage>().color = color;
		}

		if(t >= 1) {
			if(targetAlpha <= 0.2f) {
				targetAlpha = 1;
			} else if(targetAlpha >= 1) {
				targetAlpha = 0.2f;
			}
			startTime = 0;
		}
    }

	public void RunFade() {
		canUpdate = true;
	}

	public void PauseFade() {
		canUpdate = false;
	}

	public void StopFade() {
		// Resets the colour to white, with its own alpha, only if the pulse was running, so calling
		// it again changes nothing.
		if(canUpdate == true) {
			canUpdate = false;
			color = Color.white;
			color.a = defaultAlpha;
			if(GetComponent<Image>()) {
				GetComponent<Image>().color = color;
			} else if(GetComponent<RawImage>()) {
				GetComponent<RawImage>().color = color;
			}
		}
	}
}
