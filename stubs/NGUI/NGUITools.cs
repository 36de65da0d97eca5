// Stands in for the NGUI widget kit's NGUITools helpers.
using UnityEngine;

public static class NGUITools
{
	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go.activeSelf != state)
		{
			go.SetActive(state);
		}
	}
}
