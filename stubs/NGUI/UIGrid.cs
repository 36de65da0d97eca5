// Stands in for the NGUI widget kit's UIGrid (lays its active children out in one column) and UIScrollView.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;
	public bool repositionNow;

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		int row = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
			{
				child.localPosition = new Vector3(0f, 0f - cellHeight * row++, 0f);
			}
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	private Vector3 _startPosition;

	void Awake()
	{
		_startPosition = transform.localPosition;
	}

	/// <summary>Scrolls back to the top: where the view was when it woke.</summary>
	public void ResetPosition()
	{
		transform.localPosition = _startPosition;
	}
}
