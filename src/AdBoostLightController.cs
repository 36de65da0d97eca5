/*
 * Drives the light objects from Update: while spinning or rewarding, a timer advances a step
 * counter and ShowStep redraws every light for that step. StartSpinLights and ShowRewardLights
 * reset the timer and step, so each effect starts from its first frame. StopSpinLights and
 * ResetLights switch every light off.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The lights around the spin wheel: one light chases round while the wheel spins, and the lights
/// flash in two alternating halves after a win.
/// </summary>
public class AdBoostLightController : MonoBehaviour
{
	public List<GameObject> lights;
	public float spinStepTime = 0.1f;
	public float rewardBlinkTime = 0.4f;

	private bool _spinning;
	private bool _rewarding;
	private float _timer;
	private int _step;

	void Update()
	{
		if (!_spinning && !_rewarding)
			return;

		_timer += Time.deltaTime;
		if (_timer >= (_spinning ? spinStepTime : rewardBlinkTime))
		{
			_timer = 0f;
			_step++;
			ShowStep();
		}
	}

	public void StartSpinLights()
	{
		_rewarding = false;
		_spinning = true;
		_timer = 0f;
		_step = 0;
		ShowStep();
	}

	public void StopSpinLights()
	{
		_spinning = false;
		SetAllLights(false);
	}

	public void ShowRewardLights(bool show)
	{
		_rewarding = show;
		_timer = 0f;
		_step = 0;
		if (show)
			ShowStep();
		else
			SetAllLights(false);
	}

	public void ResetLights()
	{
		_spinning = false;
		_rewarding = false;
		SetAllLights(false);
	}

	private void ShowStep()
	{
		if (lights == null || lights.Count == 0)
			return;

		for (int i = 0; i < lights.Count; i++)
		{
			// While spinning, only the light at index _step % Count is on, so with 8 lights step
			// 10 lights index 2. While rewarding, the lights whose index parity matches _step are
			// on: even indices at step 0, odd at step 1.
			bool on = _spinning ? i == _step % lights.Count : (i + _step) % 2 == 0;
			if (lights[i] != null)
				lights[i].SetActive(on);
		}
	}

	private void SetAllLights(bool on)
	{
		if (lights == null)
			return;

		foreach (GameObject light in lights)
		{
			if (light != null)
				light.SetActive(on);
		}
	}
}
