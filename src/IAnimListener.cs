using UnityEngine;
using System.Collections.Generic;

//If a gameobject will trigger animations requiring to stop all input, have it implement this interface..
public interface IAnimListener {
	/// <summary>
	/// Clips whose end is reported back through OnAnimationEnd.
	/// </summary>
	List<AnimationClip> AnimationSenders { get; }
	void OnAnimationEnd(AnimationClip sender);
}
