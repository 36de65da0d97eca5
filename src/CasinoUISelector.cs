/*
 * Pages a horizontal grid of casino panels left and right, one 640-unit step per page across pages
 * 1 to 6, and cross-fades one background texture per page. ShiftLeft and ShiftRight only record a
 * target position and set doSwitch. The next FixedUpdate then starts MoveFunction, which slides
 * the grid, snaps it into place and hands over the background. Each FixedUpdate also fades the
 * backgrounds, greys the arrow at either end, and pulses an arrow when the casino on that side is
 * unpurchased and affordable. The doSwitch and switchComplete flags stop a second shift from
 * starting while one is pending or running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CasinoUISelector : MonoBehaviour 
{
	private const int PageCount = 6;
	public float speed = 0.3f;
	public Transform mainGrid;
	public UISprite leftArrow;
	public UISprite rightArrow;
	public List<UITexture> backgrounds;
	public Transform nameObjects;

	public string enabledLeftImageName = "ArrowLeft";
    public string disabledLeftImageName = "VegaJankyGreyArrowLeft";
	public bool CanShowTutorial { get; set; }
	
	public string enabledRightImageName = "ArrowRight";
	
    public string disabledRightImageName = "VegaJankyGreyArrowRight";

	
	/// <summary>
	/// One-based page number, so backgrounds[currentPage - 1] is the background of the shown page.
	/// </summary>
	private int currentPage;
	/// <summary>
	/// doSwitch marks a requested move not yet started; switchComplete is false while MoveFunction
	/// is running.
	/// </summary>
	private bool doSwitch;
	private bool switchComplete;
	private bool shiftingRight;
	
	private Vector3 newPosition;
	private TweenScale arrowScaleRight;
	private TweenScale arrowScaleLeft;
	
	private UITexture currentBackground;
	private UITexture nextDisplayBackground;
	private List<CasinoController> casinoList;
	private bool lerpBackgrounds;

	
	
	// Use this for initialization
	void Start () 
	{
		currentPage = 1;
		switchComplete = true;
		SetStartingAlpha();
		
		if(backgrounds != null && backgrounds[0] != null)
			currentBackground = backgrounds[0];
	}
	
	public void ShiftLeft()
	{
		if (TutorialManager.Instance.IsFTEActive)
            return;
		
		if(mainGrid != null && switchComplete && !doSwitch && currentPage < PageCount)
		{
			// Moving the grid left by one page width reveals the next page, so the page number
			// rises.
			newPosition = new Vector3(mainGrid.localPosition.x - 640, mainGrid.localPosition.y, mainGrid.localPosition.z);
			currentPage++;
			doSwitch = true;
			shiftingRight = false;
			
			if (!TutorialManager.Instance.HasTutorialSeen(ClickerConstants.TutorialType.Casinos))
            {
			    // Restores the arrow's rest scale and drops the tween reference, so FixedUpdate
			    // can start a fresh pulse afterwards.
			    this.rightArrow.transform.localScale = new Vector3(0.56f, 0.3834997f, 0.85f);
                this.arrowScaleRight = null;

                TutorialManager.Instance.ShowTutorial(ClickerConstants.TutorialType.Casinos, true, true, true);
            }
			
			if(backgrounds != null && backgrounds[currentPage - 1] != null)
				nextDisplayBackground = backgrounds[currentPage - 1];
		}
	}
		
	
	public void ShiftRight()
	{
        if (TutorialManager.Instance.IsFTEActive)
            return;
		
		if(mainGrid != null && switchComplete && !doSwitch && currentPage > 1)
		{
			newPosition = new Vector3(mainGrid.localPosition.x + 640, mainGrid.localPosition.y, mainGrid.localPosition.z);
			currentPage--;
			doSwitch = true;
			shiftingRight = true;
			
			if(backgrounds != null && backgrounds[currentPage - 1] != null)
				nextDisplayBackground = backgrounds[currentPage - 1];
		}
	}
	
	void FixedUpdate () 
	{
		// StartCoroutine runs MoveFunction up to its first yield, which clears doSwitch, so each
		// shift starts only one coroutine.
		if(mainGrid != null && doSwitch) 
			StartCoroutine(MoveFunction());
		
		if(lerpBackgrounds)
			LerpBackgrounds();
		
		SetButtonImages();
		
		// Index currentPage is the casino one page to the right; on page 3 the right arrow checks
		// casinoList[3] and the left arrow below checks casinoList[1].
		int index = currentPage;
		if(casinoList != null && casinoList.Count > index)
		{
			Casino casino = casinoList[index].Casino;
			if(casino != null && !casino.IsPurchased && casino.CasinoCost <= ClickerGameController.Instance.CurrentCashTotal)
			{
				// A new ping-pong tween starts only when none is running, so the pulse is not
				// restarted on every tick.
				if(arrowScaleRight == null || !arrowScaleRight.isActiveAndEnabled)
				{
					arrowScaleRight = TweenScale.Begin(rightArrow.gameObject, 0.5f, new Vector3(0.42f, 0.285f, 0.807f));
					arrowScaleRight.method = UITweener.Method.EaseInOut;
					arrowScaleRight.style = UITweener.Style.PingPong;
				}
			}
		}
		
		index = currentPage - 2;
		if(casinoList != null && index >= 0 && casinoList.Count > index)
		{
			Casino casino = casinoList[index].Casino;
			if(casino != null && !casino.IsPurchased && casino.CasinoCost <= ClickerGameController.Instance.CurrentCashTotal)
			{
				if(arrowScaleLeft == null || !arrowScaleLeft.isActiveAndEnabled)
				{
					arrowScaleLeft = TweenScale.Begin(leftArrow.gameObject, 0.5f, new Vector3(0.42f, 0.285f, 0.807f));
					arrowScaleLeft.method = UITweener.Method.EaseInOut;
					arrowScaleLeft.style = UITweener.Style.PingPong;
				}
			}
		}
		
		// The list is fetched lazily, so the arrow checks are skipped on the first tick.
		if(casinoList == null)
			casinoList = CasinoManager.Instance.casinoControllers;
	}
	
	IEnumerator MoveFunction()
	{
		switchComplete = false;
		doSwitch = false;
		
		float timeSinceStarted = 0;
		lerpBackgrounds = true;

		while(true)
		{
			timeSinceStarted += Time.deltaTime;
	        // Lerps from the current position with a growing factor, so the motion eases toward
	        // the target; at speed 0.3 the factor reaches 1 after about 3.3 seconds.
	        mainGrid.transform.localPosition = Vector3.Lerp(mainGrid.transform.localPosition, newPosition, timeSinceStarted * speed);
			if(nameObjects != null)
				nameObjects.localPosition = mainGrid.transform.localPosition;
			
			// Snaps once within 10 units in the direction of travel; moving left from x 0, the
			// target is -640 and the snap happens at x -630 or less.
			if((!shiftingRight && mainGrid.transform.localPosition.x <= newPosition.x + 10) || (shiftingRight && mainGrid.transform.localPosition.x >= newPosition.x - 10))
			{
				mainGrid.transform.localPosition = newPosition;
				if(nameObjects != null)
					nameObjects.localPosition = mainGrid.transform.localPosition;
				
				switchComplete = true;
				newPosition = Vector3.zero;
				
				// Sets the final alphas because the per-tick fade may not have finished, then the
				// incoming background becomes current.
				currentBackground.alpha = 0;
				nextDisplayBackground.alpha = 1;
				lerpBackgrounds = false;
				currentBackground = nextDisplayBackground;
				
				yield break;
			}
			
			yield return null;
		}
	}
	
	private void LerpBackgrounds()
	{
		if(currentBackground != null && nextDisplayBackground != null)
		{
			// Each tick closes 15% of the remaining gap, so the fade slows and never reaches 0 or
			// 1 by itself; MoveFunction sets the end values.
			currentBackground.alpha = Mathf.Lerp(currentBackground.alpha, 0, 0.15f);
			nextDisplayBackground.alpha = Mathf.Lerp(nextDisplayBackground.alpha, 1, 0.15f);
		}
	}
	
	private void SetButtonImages()
	{
		if(leftArrow != null)
			leftArrow.spriteName = currentPage == 1 ? disabledLeftImageName : enabledLeftImageName;
		
		if(rightArrow != null)
			rightArrow.spriteName = currentPage == PageCount ? disabledRightImageName : enabledRightImageName;
	}
	
	public void ResetToStartingPosition()
	{
		// Returns the grid to the first page's position; the arrow scales restored below are the
		// same rest scale that ShiftLeft uses.
		mainGrid.transform.localPosition = new Vector3(0, -1.192093e-07f, 0);
		
		if(nameObjects != null)
			nameObjects.localPosition = mainGrid.transform.localPosition;
		currentPage = 1;
		
		SetStartingAlpha();
		if(backgrounds != null && backgrounds[0] != null)
		{
			currentBackground = backgrounds[0];
			currentBackground.alpha = 1;
		}
		
		// Stops any pulse tweens before the scales are restored, so a running tween cannot
		// overwrite them.
		if(arrowScaleLeft != null)
			arrowScaleLeft.enabled = false;
		if(arrowScaleRight != null)
			arrowScaleRight.enabled = false;
		
		rightArrow.transform.localScale = new Vector3(0.56f, 0.3834997f, 0.85f);
		leftArrow.transform.localScale = new Vector3(0.56f, 0.3834997f, 0.85f);
	}
	
	
	private void SetStartingAlpha()
	{
		if(backgrounds != null)
		{
			for(int index = 0; index < backgrounds.Count; index++)
			{
				// Hides every background but the first; the first keeps its current alpha, which
				// ResetToStartingPosition then forces to 1.
				if(backgrounds[index] != null && index != 0)
					backgrounds[index].alpha = 0;
			}
		}
	}
}
