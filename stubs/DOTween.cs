// Stand-in for the DOTween library (DG.Tweening), which no registry serves: only DOVirtual.DelayedCall, which calls back
// once after the delay, counted in the engine stand-in's frames on a hidden "[DOTween]" object, on unscaled time when
// asked, so that it fires while the game is paused.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback ();

	public static class DOVirtual
	{
		static MonoBehaviour runner;

		public static void DelayedCall (float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			if (runner == null)
			{
				GameObject tweens = new GameObject ("[DOTween]");
				Object.DontDestroyOnLoad (tweens);
				runner = tweens.AddComponent<MonoBehaviour> ();
			}
			runner.StartCoroutine (Wait (delay, callback, ignoreTimeScale));
		}

		static IEnumerator Wait (float delay, TweenCallback callback, bool ignoreTimeScale)
		{
			for (float waited = 0; waited < delay; waited += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime)
			{
				yield return null;
			}
			callback ();
		}
	}
}
