/*
 * Holds one banner ad's state: position, test flag, load state, click flag and height. Show, Hide,
 * Refresh and Destroy are empty virtuals for subclasses, and setting Height raises HeightChanged
 * with the banner itself.
 */
using System;
using UnityEngine;

namespace MelriLor.Advertising
{
	public class Banner 
	{
		public enum AdPosition
		{
			TopLeft,
			TopCenter,
			TopRight,
			BottomLeft,
			BottomCenter,
			BottomRight
		}

		public enum AdSize
		{
			Size_320x50,
			Size_300x250,
			Size_728x90,
			Size_160x600
		}
		
		public enum AdState
		{
			Invalid,
			Loading,
			Ready,
			Showing,
			Hidden
		}

		/// <summary>
		/// Height = 0 matches the field's default, so the setter raises nothing here.
		/// </summary>
		public Banner(Banner.AdPosition position, bool testAds)
		{
			TestAd = testAds;
			Height = 0;
			Position = position;
			State = AdState.Invalid;
		}

		public event Action<Banner> HeightChanged;

		public string Provider { get; protected set; }

		public string Error { get; protected set; }

		public bool Clicked { get; protected set; }

		public bool TestAd { get; protected set; }

		/// <summary>
		/// Unlike the other properties, State has a public setter, so code outside subclasses can
		/// move a banner between states.
		/// </summary>
		public AdState State { get; set; }

		public AdPosition Position { get; protected set; }

		private float m_height;
		public float Height
		{
			get { return m_height; }
			set
			{
				// Only a real change fires the event: setting 50 twice raises HeightChanged once.
				if (m_height != value)
				{
					m_height = value;
					if (HeightChanged != null) HeightChanged(this);
				}
			}
		}

		public virtual void Show() { }

		public virtual void Hide() { }

		public virtual void Refresh() { }

		public virtual void OnClicked()
		{
			Clicked = true;
		}

		public virtual void Destroy() { }
	}
}
