using UnityEngine;

public class AnimateUV : MonoBehaviour {

	public UITexture xTexture;
	
	public Vector2 uvAnimationRate = new Vector2( -0.01f, 0.0f );
	public float speed = 0.002f;

	void FixedUpdate ()
	{

		 if( xTexture != null )
		 {
		 	// Example: a rate of -0.01, a fixedDeltaTime of 0.02 and a speed of 0.1 shift x by
		 	// -0.00002 each step.
		 	Vector2 uvOffset = Vector2 .zero ;

		 	// Calculate the animation offset.
		 	uvOffset= (uvAnimationRate *Time .fixedDeltaTime )*speed ;
		 	// Caching this guy will lead to compiling errors.
		 	// Instead, we cache the result. The result is a copy
		 	Rect r = xTexture.uvRect ;
		 
		 	// update the copy
		 	// We can use the += Operator here, 
		 	// because we're updating two float variables.
		 	// We're not updating a variable with a property!
		 	r.x += uvOffset .x;
		 	r.y += uvOffset .y;
		 	// Reassign uvRect to the texture,
		 	//because structs are copy by value and not by reference.
		 	xTexture.uvRect = r ;

		 }
	}

public void setSpeed(double currentTimer){

		// Thresholds halve at each step, and less remaining time gives faster scrolling. Anything
		// below 0.03125, including negative values, gets the top speed of 1.25.
		if (currentTimer >= 0.25f) {
			speed = 0.1f;
		} else if (currentTimer >= 0.125f) {
			speed = 0.3f;
		} else if (currentTimer >= 0.0625f) {
			speed = 0.6f;
		} else if (currentTimer >= 0.03125f) {
			speed = 0.9f;
		} else {
			speed = 1.25f;
		}
}			
}
