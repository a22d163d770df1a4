/*
 * Turns four on-screen buttons into input that other scripts can poll. Each pointer-down handler
 * sets a one-frame "pressed" flag and a "held" flag, and the matching pointer-up handler clears
 * only "held". A coroutine started on press clears "pressed" at the end of that frame, so readers
 * see ButtonNPressed true during one frame only. ButtonNHeld stays true until release.
 * EnableButton shows or hides the buttons as children of this transform.
 */
using UnityEngine;
using System.Collections;

public class ButtonPad : MonoBehaviour {

	/// <summary>
	/// Each Pressed/Held pair is written only by its own button's handlers and reset coroutine.
	/// </summary>
	private bool button1Pressed = false;
	private bool button1Held = false;
	private bool button2Pressed = false;
	private bool button2Held = false;
	private bool button3Pressed = false;
	private bool button3Held = false;
	private bool button4Pressed = false;
	private bool button4Held = false;

	public bool Button1Pressed { get { return button1Pressed; }}
	public bool Button1Held { get { return button1Held; }}

	public bool Button2Pressed { get { return button2Pressed; }}
	public bool Button2Held { get { return button2Held; }}

	public bool Button3Pressed { get { return button3Pressed; }}
	public bool Button3Held { get { return button3Held; }}

	public bool Button4Pressed { get { return button4Pressed; }}
	public bool Button4Held { get { return button4Held; }}

	public void Button1_OnPinterDown() {
		button1Pressed = true;
		button1Held = true;
		// The reset waits for WaitForEndOfFrame, so Pressed stays true through the rest of this
		// frame's Update and LateUpdate calls and is false by the next frame.
		StartCoroutine(ResetButton1());
	}

	public void Button1_OnPointerUp() {
		button1Held = false;
	}

	public void Button2_OnPinterDown() {
		button2Pressed = true;
		button2Held = true;
		StartCoroutine(ResetButton2());
	}

	public void Button2_OnPointerUp() {
		button2Held = false;
	}

	public void Button3_OnPinterDown() {
		button3Pressed = true;
		button3Held = true;
		StartCoroutine(ResetButton3());
	}

	public void Button3_OnPointerUp() {
		button3Held = false;
	}

	public void Button4_OnPinterDown() {
		button4Pressed = true;
		button4Held = true;
		StartCoroutine(ResetButton4());
	}

	public void Button4_OnPointerUp() {
		button4Held = false;
	}

	public void EnableButton (int btnNumber, bool enable) {
		// btnNumber is 1-based, so button 1 maps to child index 0 and the children must be ordered
		// button 1 through 4; 0 or a number above the child count is out of range.
		this.transform.GetChild(btnNumber-1).gameObject.SetActive(enable);
	}

	IEnumerator ResetButton1() {
		yield return new WaitForEndOfFrame ();
		button1Pressed = false;
	}

	IEnumerator ResetButton2() {
		yield return new WaitForEndOfFrame ();
		button2Pressed = false;
	}

	IEnumerator ResetButton3() {
		yield return new WaitForEndOfFrame ();
		button3Pressed = false;
	}

	IEnumerator ResetButton4() {
		yield return new WaitForEndOfFrame ();
		button4Pressed = false;
	}
}
