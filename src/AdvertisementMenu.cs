using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

/// <summary>
/// Shown between a run's end and the game-over screen every few runs: plays an ad if one is ready,
/// then moves on to GameOver.
/// </summary>
public class AdvertisementMenu : UIMenu
{
	Canvas canvas;

	void Awake()
	{
		canvas = GetComponent<Canvas>();
	}

	public override void HideMenu()
	{
		canvas.enabled = false;
	}

	public override void ShowMenu()
	{
		canvas.enabled = true;

		if (Advertisement.IsReady())
			Advertisement.Show(new ShowOptions { resultCallback = HandleShowResult });
		else
			StartCoroutine(GoToGameOver());
	}

	void HandleShowResult(ShowResult _result)
	{
		// A failed ad is reported as neither watched nor skipped.
		if (_result == ShowResult.Finished)
			AnalyticsUtil.AdCompleted();
		else if (_result == ShowResult.Skipped)
			AnalyticsUtil.AdSkipped();

		StartCoroutine(GoToGameOver());
	}

	/// <summary>
	/// UIManager.SetState stores the new State only after ShowMenu returns, and the result can come
	/// back before then. Switching at once would be undone by State = Advertisement afterwards, so
	/// the switch waits a frame.
	/// </summary>
	IEnumerator GoToGameOver()
	{
		yield return null;

		UIManager.SetState(UIState.GameOver);
	}
}
