// Stands in for the NGUI widget kit's UILocalize: sets the label beside it to the text for its key, which this game
// keeps in LocalizationManager (the label's own text, or the key, when the key has no text).
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;

	private bool _started;

	void OnEnable()
	{
		if (_started)
		{
			OnLocalize();
		}
	}

	void Start()
	{
		_started = true;
		OnLocalize();
	}

	public void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(key))
		{
			label.text = LocalizationManager.Instance.GetLocalizedText(key, string.IsNullOrEmpty(label.text) ? key : label.text);
		}
	}
}
