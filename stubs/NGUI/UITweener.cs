// Stands in for the NGUI widget kit's tweens (UITweener, TweenScale): each frame while enabled the tween moves its
// factor by Time.deltaTime / duration, eases it and applies it (TweenScale: to the transform's localScale).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseInOut }
	public enum Style { Once, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;

	private float _factor;
	private float _direction = 1f;

	private float AmountPerDelta
	{
		get { return (duration > 0f ? 1f / duration : 1000f) * _direction; }
	}

	void Update()
	{
		_factor += AmountPerDelta * Time.deltaTime;

		if (style == Style.PingPong && (_factor > 1f || _factor < 0f))
		{
			_factor = _factor > 1f ? 1f - (_factor - Mathf.Floor(_factor)) : -_factor - Mathf.Floor(-_factor);
			_direction = -_direction;
		}

		// A finished Once tween only samples its end and disables itself; NGUI's UITweener also
		// runs its onFinished callbacks at that point, and this stub has none.
		if (style == Style.Once && (duration == 0f || _factor > 1f || _factor < 0f))
		{
			_factor = Mathf.Clamp01(_factor);
			Sample(_factor);
			enabled = false;
		}
		else
		{
			Sample(_factor);
		}
	}

	public void ResetToBeginning()
	{
		_factor = _direction < 0f ? 1f : 0f;
		Sample(_factor);
	}

	private void Sample(float factor)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseInOut)
		{
			const float pi2 = Mathf.PI * 2f;
			val = val - Mathf.Sin(val * pi2) / pi2;
		}
		OnUpdate(val);
	}

	protected abstract void OnUpdate(float factor);

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.duration = duration;
		comp._factor = 0f;
		comp._direction = 1f;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		if (duration <= 0f)
		{
			comp.OnUpdate(1f);
			comp.enabled = false;
		}
		return comp;
	}
}
