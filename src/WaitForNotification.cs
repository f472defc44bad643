/*
 * Yield instruction that asks UIManager to show a message and keeps the coroutine waiting until
 * Viewed is called.
 */
using UnityEngine;
using UnityEngine.Events;

public class WaitForNotification : CustomYieldInstruction
{
	private bool hasViewed = false;

	public WaitForNotification(string _message)
	{
		UIManager.DisplayMessage(false, _message, () => { Viewed(); }, null);
	}

	public override bool keepWaiting
	{
		get { return !hasViewed; }
	}

	public void Viewed()
	{
		hasViewed = true;
	}
}
