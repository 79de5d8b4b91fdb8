// Stand-in for the LeanTween library: delayedCall only, on unscaled time (every caller asks for estimated
// time), run by an object kept across scenes.
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
	internal float delay;
	internal System.Action action;

	public LTDescr setUseEstimatedTime(bool useEstimatedTime) { return this; }
}

public static class LeanTween
{
	static LeanTweenRunner runner;

	public static LTDescr delayedCall(float delay, System.Action action)
	{
		if (!runner)
		{
			GameObject go = new GameObject("LeanTween");
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTweenRunner>();
		}
		LTDescr call = new LTDescr { delay = delay, action = action };
		runner.calls.Add(call);
		return call;
	}
}

class LeanTweenRunner : MonoBehaviour
{
	internal List<LTDescr> calls = new List<LTDescr>();

	void Update()
	{
		foreach (LTDescr call in calls.ToArray())
		{
			call.delay -= Time.unscaledDeltaTime;
			if (call.delay <= 0)
			{
				calls.Remove(call);
				call.action();
			}
		}
	}
}
