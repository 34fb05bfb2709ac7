/*
 * Pauses the game, shows this screen, passes the reward to the double-reward component and plays
 * the win sound. It then counts the displayed money up from 0 to the reward over money_anim_time
 * seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WinScreen : MonoBehaviour
{
	public Text money;
	private int reward;
	public DoubleReward doubleReward;
	private float money_anim_time = 1f;

	[ContextMenu("Show")]
	public void Show(int reward)
	{
		GameManager.Instance.Pause();
		gameObject.SetActive(true);
		doubleReward.reward = reward;

		AudioManager.instance.PlaySound("win");

		this.reward = reward;
		AE_ShowMoney();
	}


	public void AE_ShowMoney()
	{
		// The coroutine is started by name.
		StartCoroutine("cr_MoneyTick");
	}

	IEnumerator cr_MoneyTick()
	{
		float t = 0;
		int val_at_tick = 0;
		while (t < money_anim_time)
		{
			float percent = t / money_anim_time;
			// Truncates toward zero. For example, a reward of 300 at t = 0.5 shows 150.
			val_at_tick = (int)((reward) * percent);
			money.text = val_at_tick.ToString();
			// Unscaled time keeps the count advancing even when the time scale is zero.
			t += Time.unscaledDeltaTime;
			yield return null;
		}
		// The loop exits before reaching 100%, so the exact reward is written last.
		money.text = reward.ToString();
	}
}
