/*
 * Drives the main menu. ShowMenu enables the canvas and staggers the logo and five buttons in,
 * while HideMenu disables the buttons, fades them out and then switches the canvas off. The button
 * handlers play a sound and hand off to UIManager or GameManager. Show and Hide both stop any
 * running animation first, so the latest request wins.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MainMenu : UIMenu
{
	[Header("Logo")]
	[SerializeField] FadeUIItem Logo;

	[Header("Menu Buttons")]
	[SerializeField] Button PlayButton;
	[SerializeField] Button TroveButton;
	[SerializeField] Button AchievementButton;
	[SerializeField] Button SettingsButton;
	[SerializeField] Button ExitButton;

	Canvas canvas;

	FadeUIItem PlayButtonFade;
	FadeUIItem TroveButtonFade;
	FadeUIItem AchievementButtonFade;
	FadeUIItem SettingsButtonFade;
	FadeUIItem ExitButtonFade;

	Coroutine animateRoutine = null;

	void Awake()
	{
		canvas = GetComponent<Canvas>();

		// Each button's first child must carry the FadeUIItem used for its label.
		PlayButtonFade = PlayButton.transform.GetChild(0).GetComponent<FadeUIItem>();
		TroveButtonFade = TroveButton.transform.GetChild(0).GetComponent<FadeUIItem>();
		AchievementButtonFade = AchievementButton.transform.GetChild(0).GetComponent<FadeUIItem>();
		SettingsButtonFade = SettingsButton.transform.GetChild(0).GetComponent<FadeUIItem>();
		ExitButtonFade = ExitButton.transform.GetChild(0).GetComponent<FadeUIItem>();
	}

	public override void HideMenu()
	{
		// A stopped AnimateMenuOut never reaches its canvas switch-off, so a show that interrupts
		// a hide leaves the canvas enabled.
		if (animateRoutine != null)
			StopCoroutine(animateRoutine);

		animateRoutine = StartCoroutine(AnimateMenuOut());
	}

	IEnumerator AnimateMenuOut()
	{
		// Everything fades out together over 0.5 s, matching the wait before the canvas is
		// disabled.
		Logo.Fade(false, 0.5f);

		PlayButton.interactable = false;
		PlayButtonFade.Fade(false, 0.5f);

		TroveButton.interactable = false;
		TroveButtonFade.Fade(false, 0.5f);

		AchievementButton.interactable = false;
		AchievementButtonFade.Fade(false, 0.5f);

		SettingsButton.interactable = false;
		SettingsButtonFade.Fade(false, 0.5f);

		ExitButton.interactable = false;
		ExitButtonFade.Fade(false, 0.5f);

		yield return Wait.Time(0.5f);

		canvas.enabled = false;

		animateRoutine = null;
	}

	public override void ShowMenu()
	{
		if (animateRoutine != null)
			StopCoroutine(animateRoutine);

		canvas.enabled = true;
		animateRoutine = StartCoroutine(AnimateMenuIn());
	}

	IEnumerator AnimateMenuIn()
	{
		UIManager.FadePanel(true, 0.5f);

		yield return Wait.Time(0.5f);

		Logo.Fade(true, 1f);

		// Buttons come in 0.1 s apart after the logo, and each becomes clickable as soon as its
		// fade starts rather than when it ends.
		yield return Wait.Time(0.1f);

		PlayButton.interactable = true;
		PlayButtonFade.Fade(true, 1f);

		yield return Wait.Time(0.1f);

		TroveButton.interactable = true;
		TroveButtonFade.Fade(true, 1f);

		yield return Wait.Time(0.1f);

		AchievementButton.interactable = true;
		AchievementButtonFade.Fade(true, 1f);

		yield return Wait.Time(0.1f);

		SettingsButton.interactable = true;
		SettingsButtonFade.Fade(true, 1f);

		yield return Wait.Time(0.1f);

		ExitButton.interactable = true;
		ExitButtonFade.Fade(true, 1f);

		animateRoutine = null;
	}

	public void PlayButtonPressed()
	{
		AudioManager.RequestSound("Menu Sound Button");

		UIManager.SetState(UIState.Playing);
	}

	public void TroveButtonPressed()
	{
		AudioManager.RequestSound("Menu Sound Button");

		UIManager.SetState(UIState.Trove);
	}

	public void AchievementButtonPressed()
	{
		AudioManager.RequestSound("Menu Sound Button");

		UIManager.SetState(UIState.Achievements);
	}

	public void SettingsButtonPressed()
	{
		AudioManager.RequestSound("Menu Sound Button");

		UIManager.SetState(UIState.Settings);
	}

	public void ExitButtonPressed()
	{
		AudioManager.RequestSound("Menu Sound Back");

		// Exit uses the back sound, unlike the other menu buttons, and leaves the quit sequence to
		// GameManager.
		GameManager.BeginExitRoutine();
	}
}
