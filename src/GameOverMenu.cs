/*
 * Runs the game-over screen. ShowMenu enables the canvas and starts AnimateMenuIn, which waits on
 * the shared fade panel, saves data and shows any achievement or one-time reward notifications one
 * at a time. It then fills in and fades in the end saying, region count, coins earned and
 * highscore before enabling the buttons. HideMenu fades everything out and disables the canvas.
 * Both share animateRoutine, and while it is set any further Show or Hide request is dropped
 * rather than interrupting the running animation.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class GameOverMenu : UIMenu
{

	[Header("End Text Properties")]
	[SerializeField]
	TextMeshProUGUI EndText;
	[SerializeField]
	List<string> EndTextSayings;
	FadeUIItem EndTextFade;

	[Header("Region Text Properties")]
	[SerializeField]
	TextMeshProUGUI RegionText;
	[SerializeField]
	TextMeshProUGUI RegionNumberText;
	FadeUIItem RegionTextFade;
	FadeUIItem RegionNumberTextFade;

	[Header("Earned Text Properties")]
	[SerializeField]
	TextMeshProUGUI EarnedText;
	[SerializeField]
	TextMeshProUGUI EarnedNumberText;
	FadeUIItem EarnedTextFade;
	FadeUIItem EarnedNumberTextFade;

	[Header("Highscore Text Properties")]
	[SerializeField]
	TextMeshProUGUI HighscoreText;
	[SerializeField]
	TextMeshProUGUI HighscoreNumberText;
	FadeUIItem HighscoreTextFade;
	FadeUIItem HighscoreNumberTextFade;

	[Header("Button Properties")]
	[SerializeField]
	Button HomeButton;
	[SerializeField]
	Button ReplayButton;
	[SerializeField]
	Button AdFreeButton;
	FadeUIItem HomeButtonTextFade;
	FadeUIItem ReplayButtonTextFade;
	FadeUIItem AdFreeButtonTextFade;

	Coroutine animateRoutine = null;

	Canvas canvas;

	void Awake()
	{
		// Guarantees at least one saying, so the random pick in AnimateMenuIn always has a valid
		// index.
		if (EndTextSayings.Count < 1)
			EndTextSayings.Add("Game Over");

		canvas = GetComponent<Canvas>();

		EndTextFade = EndText.GetComponent<FadeUIItem>();

		RegionTextFade = RegionText.GetComponent<FadeUIItem>();
		RegionNumberTextFade = RegionNumberText.GetComponent<FadeUIItem>();

		EarnedTextFade = EarnedText.GetComponent<FadeUIItem>();
		EarnedNumberTextFade = EarnedNumberText.GetComponent<FadeUIItem>();

		HighscoreTextFade = HighscoreText.GetComponent<FadeUIItem>();
		HighscoreNumberTextFade = HighscoreNumberText.GetComponent<FadeUIItem>();

		// Each button's first child must carry a FadeUIItem, since only that child is faded.
		HomeButtonTextFade = HomeButton.transform.GetChild(0).GetComponent<FadeUIItem>();
		ReplayButtonTextFade = ReplayButton.transform.GetChild(0).GetComponent<FadeUIItem>();
		AdFreeButtonTextFade = AdFreeButton.transform.GetChild(0).GetComponent<FadeUIItem>();

		// The buttons stay disabled until AnimateMenuIn has finished revealing them.
		HomeButton.interactable = false;
		ReplayButton.interactable = false;
		AdFreeButton.interactable = false;
	}

	public override void HideMenu()
	{
		// Unlike MainMenu, a running animation is not stopped, so a hide requested while
		// AnimateMenuIn is still running is ignored.
		if (animateRoutine != null)
			return;

		animateRoutine = StartCoroutine(AnimateMenuOut());
	}

	IEnumerator AnimateMenuOut()
	{
		EndTextFade.Fade(false, 0.5f);

		RegionTextFade.Fade(false, 0.5f);
		RegionNumberTextFade.Fade(false, 0.5f);

		EarnedTextFade.Fade(false, 0.5f);
		EarnedNumberTextFade.Fade(false, 0.5f);

		HighscoreTextFade.Fade(false, 0.5f);
		HighscoreNumberTextFade.Fade(false, 0.5f);

		HomeButton.interactable = false;
		HomeButtonTextFade.Fade(false, 0.5f);

		ReplayButton.interactable = false;
		ReplayButtonTextFade.Fade(false, 0.5f);

		// The ad-free button is only shown while the item is inactive, so it is only faded out in
		// that case.
		if (!Trove.IsItemActive("Ad_Free"))
		{
			AdFreeButton.interactable = false;
			AdFreeButtonTextFade.Fade(false, 0.5f);
		}

		yield return Wait.Time(0.5f);

		canvas.enabled = false;

		animateRoutine = null;
	}

	public override void ShowMenu()
	{
		if (animateRoutine != null)
			return;

		canvas.enabled = true;
		animateRoutine = StartCoroutine(AnimateMenuIn());
	}

	IEnumerator AnimateMenuIn()
	{
		yield return Wait.Time(0.5f);

		UIManager.FadePanel(true, 1f);

		yield return Wait.Time(1f);

		Trove.SaveData();

		yield return null;

		// Each completed achievement is reported and gets its own notification, and the coroutine
		// pauses on each until it is viewed, with a 0.15 s gap before the next.
		List<Achievement> achievements = AchievementManager.CheckForCompletedAchievements();
		if (achievements != null && achievements.Count > 0)
		{
			foreach (Achievement achievement in achievements)
			{
				AnalyticsUtil.AchievementAcquired(achievement.data);

				yield return new WaitForNotification("You have completed the achievement \"" + achievement.Name + "\"!");

				yield return Wait.Time(0.15f);
			}
		}
		else
		{
			int playTime = Trove.GetStat("play_time");
			int gamesPlayed = Trove.GetStat("games_played");

			// These one-time messages only appear on a game over that completed no achievement;
			// setting each stat flag to 1 stops its message from repeating, and both can show in
			// the same game over.
			if (playTime > 300 && Trove.GetStat("reward_five_min") != 1)
			{
				Trove.SetStat("reward_five_min", 1);
				Trove.AddCurrency(50);

				yield return new WaitForNotification("Hey!\nHere's 50 coins as a thanks for playing.\nHope you're having fun!");
				yield return Wait.Time(0.15f);
			}
			if (gamesPlayed >= 8 && Trove.GetStat("message_trove_reminder") != 1)
			{
				Trove.SetStat("message_trove_reminder", 1);

				yield return new WaitForNotification("Be sure to check out the Trove! You can unlock cool new stuff there!");
				yield return Wait.Time(0.15f);
			}
		}

		// Random.Range with int arguments excludes the maximum, so the index runs from 0 to Count
		// - 1.
		EndText.text = EndTextSayings[Random.Range(0, EndTextSayings.Count)];
		EndTextFade.Fade(true, 1f);

		// Reveals are staggered from the end text: region at 0.6 s, earned at 0.7 s, highscore at
		// 0.8 s and buttons at 0.9 s, each fading over 1 s.
		yield return Wait.Time(0.6f);

		// The "n0" format adds group separators and no decimals, for example 12345 becomes
		// "12,345" under an English culture.
		RegionNumberText.text = GameManager.Instance.numRegionsPassed.ToString("n0");
		RegionTextFade.Fade(true, 1f);
		RegionNumberTextFade.Fade(true, 1f);

		yield return Wait.Time(0.1f);

		EarnedNumberText.text = GameManager.Instance.coinsEarned.ToString("n0");
		EarnedTextFade.Fade(true, 1f);
		EarnedNumberTextFade.Fade(true, 1f);

		yield return Wait.Time(0.1f);

		HighscoreNumberText.text = Trove.GetStat("highscore").ToString("n0");
		HighscoreTextFade.Fade(true, 1f);
		HighscoreNumberTextFade.Fade(true, 1f);

		yield return Wait.Time(0.1f);

		HomeButtonTextFade.Fade(true, 1f);
		ReplayButtonTextFade.Fade(true, 1f);
		// Read once so the fade-in and the interactable switch below agree for the ad-free button.
		bool ad_free = Trove.IsItemActive("Ad_Free");
		if (!ad_free)
			AdFreeButtonTextFade.Fade(true, 1f);

		yield return Wait.Time(0.2f);

		HomeButton.interactable = true;
		ReplayButton.interactable = true;
		if (!ad_free)
			AdFreeButton.interactable = true;

		// Cleared last, so a HideMenu or ShowMenu is only accepted once the buttons are live.
		animateRoutine = null;
	}

	public void HomeButtonPressed()
	{
		AudioManager.RequestSound("Menu Sound Back");
		
		UIManager.SetState(UIState.Menu);
	}

	public void RestartButtonPressed()
	{
		AudioManager.RequestSound("Menu Sound Button");

		UIManager.SetState(UIState.Playing);
	}
	public void AdFreeButtonPressed()
	{
		AudioManager.RequestSound("Menu Sound Button");

		UIManager.JumpToAdFreeMenu();
	}
}
