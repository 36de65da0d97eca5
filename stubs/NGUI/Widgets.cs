// Stands in for the NGUI widget kit's widgets (UIWidget, UILabel, UISprite, UITexture, UIPanel, UISlider, UIAtlas):
// they keep their state; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UIPanel : MonoBehaviour
{
	private float _alpha = 1f;

	public float alpha
	{
		get { return _alpha; }
		set { _alpha = Mathf.Clamp01(value); }
	}
}

public class UISlider : MonoBehaviour
{
	private float _value = 1f;

	public float value
	{
		get { return _value; }
		set { _value = Mathf.Clamp01(value); }
	}
}

public class UIAtlas : MonoBehaviour
{
	public UIAtlas replacement;
}
