/*
 * Game sound effects, numbered from zero in declared order; inserting a member renumbers later
 * ones.
 */
using UnityEngine;

public enum ClickerSound : int {
	// buttons
	selection,
	close,
	denomination,

	//level ups
	levelUpSmall,
	levelUpBig,

	//wheel	
	wheelBigWin,
	wheelsmallWin,
	wheelSpin,
	
	//others
	fairieGift,
	
	buyUpgrade,
	reset,
	buyCasino,
	storePurchase,
	
	ariaPopup,
	
	celebration
}
