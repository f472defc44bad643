/*
 * Shows a modal message with either a single OK button or a confirm and deny pair. SetMessage must
 * be called before ShowMenu, which does nothing otherwise. It stores the text and callbacks, and a
 * null deny callback is what selects the single-button layout. Each button handler runs its
 * callback once, clears it and fades the menu out.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class MessageMenu : UIMenu
{
	[SerializeField]
	FadeUIItem backPanelFade;

	[SerializeField]
	FadeUIItem messagePanelFade;

	[SerializeField]
	TextMeshProUGUI messageText;
	FadeUIItem messageTextFade;

	[SerializeField]
	Button okButton;
	FadeUIItem okButtonFade;

	[SerializeField]
	Button confirmButton;
	FadeUIItem confirmButtonFade;

	[SerializeField]
	Button denyButton;
	FadeUIItem denyButtonFade;

	UnityAction action;
	UnityAction denyAction;

	Coroutine animateRoutine = null;
	
	Canvas canvas;

	void Awake()
	{
		canvas = GetComponent<Canvas>();

		messageTextFade = messageText.GetComponent<FadeUIItem>();

		okButtonFade = okButton.transform.GetChild(0).GetComponent<FadeUIItem>();
		confirmButtonFade = confirmButton.transform.GetChild(0).GetComponent<FadeUIItem>();
		denyButtonFade = denyButton.transform.GetChild(0).GetComponent<FadeUIItem>();
	}

	public void SetMessage(bool _isConfirmation, string _message, UnityAction _action, UnityAction _denyAction)
	{
		messageText.text = _message;
		action = _action;
		denyAction = _denyAction;

		// A confirmation without its own deny callback still gets two buttons, with deny just
		// closing the menu; a non-confirmation given a deny callback also gets two buttons.
		if (_isConfirmation && denyAction == null)
			denyAction = () => { HideMenu(); };

		// A missing confirm callback becomes a plain close, so ShowMenu's null check passes.
		if (action == null)
			action = () => { HideMenu(); };
	}

	public override void HideMenu()
	{
		if (animateRoutine != null)
			StopCoroutine(animateRoutine);

		animateRoutine = StartCoroutine(AnimateMenuOut());
	}

	IEnumerator AnimateMenuOut()
	{
		backPanelFade.Fade(false, 1f);
		messagePanelFade.Fade(false, 0.3f);
		messageTextFade.Fade(false, 0.1f);

		// Only the buttons left active by the last AnimateMenuIn are faded.
		if (okButton.gameObject.activeSelf)
		{
			okButton.interactable = false;
			okButtonFade.Fade(false, 0.1f);
		}

		if (confirmButton.gameObject.activeSelf)
		{
			confirmButton.interactable = false;
			confirmButtonFade.Fade(false, 0.1f);
		}

		if (denyButton.gameObject.activeSelf)
		{
			denyButton.interactable = false;
			denyButtonFade.Fade(false, 0.1f);
		}

		yield return Wait.Time(0.5f);

		canvas.enabled = false;
		animateRoutine = null;
	}

	public override void ShowMenu()
	{
		if (action == null)
			return;

		if (animateRoutine != null)
			StopCoroutine(animateRoutine);

		canvas.enabled = true;
		animateRoutine = StartCoroutine(AnimateMenuIn());
	}

	IEnumerator AnimateMenuIn()
	{
		// The third argument stops the back panel at 0.6 alpha, which the 0.33 s rate reaches
		// after about 0.2 s.
		backPanelFade.Fade(true, 0.33f, 0.6f);
		messagePanelFade.Fade(true, 0.33f);
		messageTextFade.Fade(true, 0.5f);

		yield return Wait.Time(0.2f);
		
		if (denyAction == null)
		{
			okButton.gameObject.SetActive(true);

			okButton.interactable = true;
			okButtonFade.Fade(true, 0.5f);

			confirmButton.gameObject.SetActive(false);
			denyButton.gameObject.SetActive(false);
		}
		else
		{
			confirmButton.gameObject.SetActive(true);

			confirmButton.interactable = true;
			confirmButtonFade.Fade(true, 0.5f);

			denyButton.gameObject.SetActive(true);

			denyButton.interactable = true;
			denyButtonFade.Fade(true, 0.5f);

			okButton.gameObject.SetActive(false);
		}
			

		animateRoutine = null;
	}

	public void ConfirmButtonPressed()
	{
		if (action == null)
			return;
		action.Invoke();
		// Cleared after running, so a second press does nothing and a later ShowMenu needs a fresh
		// SetMessage.
		action = null;

		AudioManager.RequestSound("Menu Sound Button");

		HideMenu();
	}

	public void DenyButtonPressed()
	{
		if (denyAction == null)
			return;

		AudioManager.RequestSound("Menu Sound Back");

		denyAction.Invoke();
		denyAction = null;

		HideMenu();
	}
}
