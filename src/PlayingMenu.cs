/*
 * Runs the in-game display. ShowMenu resets the tutorial overlay, plays a timed tutorial when the
 * stored highscore is zero or less, shows the score text chosen in settings and only then calls
 * GameManager.StartGame. AnimateScoreText counts the shown number from an old score to a new one.
 * HideMenu fades the score out and disables the canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class PlayingMenu : UIMenu
{
	[Header("Tutorial")]
	[SerializeField]
	FadeUIItem FadePanel;
	[SerializeField]
	FadeUIItem LeftTutorialText;
	[SerializeField]
	FadeUIItem RightTutorialText;
	[SerializeField]
	FadeUIItem BottomTutorialText;
	[SerializeField]
	RectTransform TutorialBarrier;

	[Header("Score Texts")]
	[SerializeField]
	TextMeshProUGUI TopScoreText;
	[SerializeField]
	TextMeshProUGUI BottomScoreText;
	[SerializeField]
	Color normalColor;
	[SerializeField]
	Color antiColor;

	FadeUIItem TopScoreFade;
	FadeUIItem BottomScoreFade;

	Animator TopScoreTextAnimator;
	Animator BottomScoreTextAnimator;

	Coroutine animateRoutine = null;

	Canvas canvas;

	void Awake()
	{
		canvas = GetComponent<Canvas>();
		TopScoreFade = TopScoreText.GetComponent<FadeUIItem>();
		BottomScoreFade = BottomScoreText.GetComponent<FadeUIItem>();
		TopScoreTextAnimator = TopScoreText.GetComponent<Animator>();
		BottomScoreTextAnimator = BottomScoreText.GetComponent<Animator>();
	}

	public override void HideMenu()
	{
		if (animateRoutine != null)
			StopCoroutine(animateRoutine);

		animateRoutine = StartCoroutine(AnimateMenuOut());
	}

	IEnumerator AnimateMenuOut()
	{
		// With the score display off neither text is faded, but the canvas still waits the full
		// second.
		switch (SettingsMenu.scoreDisplay)
		{
			case ScoreDisplay.Top:
				TopScoreFade.Fade(false, 1f);
				break;
			case ScoreDisplay.Bottom:
				BottomScoreFade.Fade(false, 1f);
				break;
		}

		yield return Wait.Time(1f);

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
		// FadeUIItem turns a zero time into a tiny fade time, so these elements snap to
		// transparent on their next Update.
		FadePanel.Fade(false, 0f);
		LeftTutorialText.Fade(false, 0f);
		RightTutorialText.Fade(false, 0f);
		BottomTutorialText.Fade(false, 0f);

		TutorialBarrier.sizeDelta = Vector2.zero;

		yield return Wait.Time(0.5f);

		UIManager.FadePanel(false, 0.5f);

		// Only shown to a player with no highscore yet, and it adds about 9.25 s of waits before
		// the game starts.
		if (Trove.GetStat("highscore") <= 0)
		{
			// Snaps the overlay straight to half opacity.
			FadePanel.Fade(true, 0f, 0.5f);

			yield return Wait.Time(0.25f);

			LeftTutorialText.Fade(true);

			yield return Wait.Time(1.5f);

			// The barrier is 1% of the screen wide and grows over one second, eased, to the full
			// screen height, so on a 1920x1080 screen it ends at 19.2 by 1080.
			float barrierWidth = Screen.width * 0.01f;
			float barrierHeight = Screen.height;
			float timer = 0f;

			Vector2 size = new Vector2(barrierWidth, 0f);
			while (timer < 1f)
			{
				timer += Time.deltaTime;
				size.y = Mathf.SmoothStep(0f, barrierHeight, timer);
				TutorialBarrier.sizeDelta = size;

				yield return null;
			}
			size.y = barrierHeight;
			TutorialBarrier.sizeDelta = size;

			RightTutorialText.Fade(true);
			yield return Wait.Time(2f);

			// These 2 s fades and the later ones are not waited on, so they finish while the
			// barrier shrinks or while the game runs.
			LeftTutorialText.Fade(false, 2f);
			RightTutorialText.Fade(false, 2f);

			timer = 0f;

			while (timer < 1f)
			{
				timer += Time.deltaTime;
				size.y = Mathf.SmoothStep(barrierHeight, 0f, timer);
				TutorialBarrier.sizeDelta = size;

				yield return null;
			}
			size.y = 0f;
			TutorialBarrier.sizeDelta = size;

			yield return Wait.Time(1.5f);

			BottomTutorialText.Fade(true);

			yield return Wait.Time(2f);

			FadePanel.Fade(false, 2f);
			BottomTutorialText.Fade(false, 2f);
		}
		// Both texts are hidden first so only the one picked in settings shows, and with the
		// display off neither appears.
		TopScoreText.gameObject.SetActive(false);
		BottomScoreText.gameObject.SetActive(false);
		switch (SettingsMenu.scoreDisplay)
		{
			case ScoreDisplay.Top:
				TopScoreText.gameObject.SetActive(true);
				TopScoreText.text = "0";
				TopScoreText.color = normalColor;
				if (Trove.IsItemActive("Antimatter"))
					TopScoreText.color = antiColor;
				TopScoreFade.Fade(true);
				break;
			case ScoreDisplay.Bottom:
				BottomScoreText.gameObject.SetActive(true);
				BottomScoreText.text = "0";
				BottomScoreText.color = normalColor;
				if (Trove.IsItemActive("Antimatter"))
					BottomScoreText.color = antiColor;
				BottomScoreFade.Fade(true);
				break;
		}

		// Runs only after the tutorial, so the game does not start before it ends; if a ShowMenu
		// or HideMenu stops this routine first, StartGame is not called.
		GameManager.StartGame();

		animateRoutine = null;
	}

	Coroutine scoreAnimateRoutine;
	int targetScore;

	public void AnimateScoreText(int _oldScore, int _newScore)
	{
		if (SettingsMenu.scoreDisplay == ScoreDisplay.Off)
			return;

		// Cache score for ongoing animation
		if (scoreAnimateRoutine != null)
			targetScore = _newScore;

		targetScore = _newScore;

		// Animate the score text by swelling
		switch (SettingsMenu.scoreDisplay)
		{
			case ScoreDisplay.Top:
				TopScoreTextAnimator.SetTrigger(AnimUtil.GetState("Swell"));
				break;
			case ScoreDisplay.Bottom:
				BottomScoreTextAnimator.SetTrigger(AnimUtil.GetState("Swell"));
				break;
			case ScoreDisplay.Off:
				break;
		}

		// One still running is stopped, so only the new routine writes the text.
		if (scoreAnimateRoutine != null)
			StopCoroutine(scoreAnimateRoutine);
		// The new animation counts from the old score passed in, not from the number currently
		// shown.
		scoreAnimateRoutine = StartCoroutine(ScoreTextAnimate(_oldScore));
	}

	IEnumerator ScoreTextAnimate(int _oldScore)
	{
		float timer = 0f;

		while (timer < 1f)
		{
			timer += Time.deltaTime;

			// Reads targetScore each frame, so a later value moves the end point; counting from 10
			// to 20, a timer of 0.5 eases to 15.
			int currentScore = Mathf.RoundToInt(Mathf.SmoothStep(_oldScore, targetScore, timer));
			switch (SettingsMenu.scoreDisplay)
			{
				case ScoreDisplay.Top:
					TopScoreText.text = currentScore.ToString();
					break;
				case ScoreDisplay.Bottom:
					BottomScoreText.text = currentScore.ToString();
					break;
			}

			yield return null;
		}

		// Once the second is up, the text ends on the exact target score.
		switch (SettingsMenu.scoreDisplay)
		{
			case ScoreDisplay.Top:
				TopScoreText.text = targetScore.ToString();
				break;
			case ScoreDisplay.Bottom:
				BottomScoreText.text = targetScore.ToString();
				break;
		}

		scoreAnimateRoutine = null;
	}
}
