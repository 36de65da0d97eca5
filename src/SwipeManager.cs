/*
 * Turns horizontal drags into left or right shifts of the casino selector, reading both the first
 * touch and the left mouse button each frame. A press records its start point, and the release
 * measures the drag from it. Drags shorter than minSwipeLength, or mostly vertical, shift nothing.
 * Both detectors write the same start, end and swipe fields.
 */
using UnityEngine;

/// <summary>
/// Swipe manager - Keeps track of the users swipe gestures
/// </summary>
public class SwipeManager : MonoBehaviour 
{
	public CasinoUISelector casinoSelector;
	/// <summary>
	/// Minimum drag distance, in screen pixels, for a release to count as a swipe.
	/// </summary>
	public float minSwipeLength = 50f;

	Vector2 firstPressPos;
	Vector2 secondPressPos;
	Vector2 currentSwipe;

	/// <summary>
	/// Static and shared, but both detectors here only ever set it to None.
	/// </summary>
	public static Swipe swipeDirection;
	
	private static SwipeManager _instance;

	public static SwipeManager Instance 
	{
		get 
		{
			if(_instance == null) 
			{
				_instance = GameObject.FindObjectOfType<SwipeManager>();              
			}
			return _instance;
		}
	}

	void Update()
	{
		DetectSwipe();
		DetectButtonSwipe();
	}

	public void DetectSwipe()
	{
        // Track swipes
		if (Input.touches.Length > 0)
		{
			// Only the first finger is followed, and its begin and end must both be seen for a
			// swipe to register.
			Touch t = Input.GetTouch(0);
			if (t.phase == TouchPhase.Began)
			{
				firstPressPos = new Vector2(t.position.x,t.position.y);
			}
			if (t.phase == TouchPhase.Ended)
			{
				secondPressPos = new Vector2(t.position.x,t.position.y);
				currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
                
				// For example, a drag from (100, 200) to (130, 220) has length about 36, under the
				// default 50, so it is dropped.
				if(currentSwipe.magnitude < minSwipeLength)
				{
					swipeDirection = Swipe.None;
					return;
				}

				currentSwipe.Normalize();

				if(secondPressPos != firstPressPos)
				{
					// Horizontal wins only when |x| is strictly larger than |y|. A negative x, a
					// leftward drag, calls ShiftLeft, and a rightward drag calls ShiftRight. Equal
					// or vertical drags return without shifting.
					if(Mathf.Abs(currentSwipe.x) > Mathf.Abs(currentSwipe.y)) 
					{
                        if(currentSwipe.x < 0) 
						{
							casinoSelector.ShiftLeft();
						} 
						else 
						{
							casinoSelector.ShiftRight();
						}
                    }
					else 
					{
						if (currentSwipe.y < 0) 
							return;
                    }
				}
			}
		}
		else
		{
			swipeDirection = Swipe.None;
		}
	}

	/*
	 * Buttons need to be treated differently because if we do not limit the fingers to 1
	 * we end up treating every arrow button as a swipe instead of just executing the button pressed
	 */
	public void DetectButtonSwipe()
	{
		// Track button swipes
		if (Input.GetMouseButtonDown(0))
		{
			firstPressPos = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
		}

		// Same rules as the touch path, but using the mouse position at the left button's press
		// and release.
		if (Input.GetMouseButtonUp(0))
		{
			secondPressPos = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
			currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
			
			if(currentSwipe.magnitude < minSwipeLength)
			{
				swipeDirection = Swipe.None;
				return;
			}
			
			currentSwipe.Normalize();
			
			if(secondPressPos != firstPressPos)
			{
				if(Mathf.Abs(currentSwipe.x) > Mathf.Abs(currentSwipe.y)) 
				{
					if(currentSwipe.x < 0) 
					{
						casinoSelector.ShiftLeft();
					} 
					else 
					{
						casinoSelector.ShiftRight();
					}
				}
				else 
				{
					if (currentSwipe.y < 0) 
						return;
				}
			}
			else
			{
				swipeDirection = Swipe.None;
			}
		}
	}
}
