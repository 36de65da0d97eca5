/*
 * Drives a built scene from text commands. Start resets the engine, builds one of three scenes,
 * activates its roots and runs a first frame. Run then turns each line into a command that calls
 * handlers, feeds input or advances time. In the game scene, taps go through Targets, which
 * rebuilds a name-to-handler map from what is active at that moment; the other scenes match taps
 * against the texts GUI has drawn. Show walks the scene roots and prints labels, casino pages,
 * machines and list cells, followed by the engine log.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds a scene (game, adtest or pcubed), runs its frames and turns typed commands into
/// what a player does: tap (the handler the tapped button sends), wait, show, back, swipe, pause, resume, quit.
/// </summary>
public partial class GameHost
{
	/// <summary>
	/// Scene name given to Start; Tap and Show treat anything but "game" as a GUI-drawn debug
	/// screen.
	/// </summary>
	readonly string _scene;

	GameHost(string scene)
	{
		_scene = scene;
	}

	/// <summary>Clears the engine (a new start reads the save from disk), builds the scene and runs its first frame.</summary>
	public static GameHost Start(string scene = "game")
	{
		Engine.Reset();
		var host = new GameHost(scene);
		switch (scene)
		{
			case "game": host.BuildGame(); break;
			case "adtest": host.BuildAdTest(); break;
			case "pcubed": host.BuildPCubed(); break;
			default: throw new ArgumentException("unknown scene " + scene + " (game, adtest, pcubed)");
		}
		// Activation waits until every object of the scene exists, and one frame runs before Start
		// returns, so the first command sees a scene that has already updated once.
		host.Activate();
		Engine.Frame();
		return host;
	}

	/// <summary>Runs one command line and returns what it printed.</summary>
	public string Run(string commandLine)
	{
		// Splitting on whitespace into at most two parts keeps the rest of the line as one
		// argument: "tap buy 1" gives command "tap" and argument "buy 1". A blank line gives no
		// words and so the empty command.
		string[] words = commandLine.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		string command = words.Length > 0 ? words[0].ToLowerInvariant() : "";
		string arg = words.Length > 1 ? words[1].Trim() : "";
		try
		{
			switch (command)
			{
				case "": return "";
				case "tap": return Tap(arg);
				case "wait":
					float seconds;
					// The invariant culture makes "0.5" parse the same whatever the machine's
					// locale; a missing or bad number prints the usage and advances nothing.
					if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "usage: wait SECONDS\n";
					Engine.Advance(seconds);
					return Quitted();
				case "show": return Show();
				case "back":
					// The back key is pressed and one frame is run so the game's escape handling
					// sees it; if that asks to quit, Quitted reports it.
					Input.PressKey(KeyCode.Escape);
					Engine.Frame();
					return Quitted();
				case "swipe": return Swipe(arg);
				case "pause":
				case "resume":
					// Both words share one call, passing true only for pause.
					Engine.Pause(command == "pause");
					return "";
				case "quit":
					// Pause runs before Quit, and HasQuit is set here directly because this path
					// does not go through Quitted.
					Engine.Pause(true);
					Engine.Quit();
					HasQuit = true;
					return "saved and quit\n" + TakeLog();
				default: return "commands: tap TARGET, wait SECONDS, show, back, swipe left|right, pause, resume, quit\n";
			}
		}
		catch (Exception e)
		{
			// Any exception from a handler becomes printed text with its full ToString, so one
			// failing command does not end the session.
			return "error: " + e + "\n";
		}
	}

	/// <summary>True once the game has quit (the quit command, or the back key with nothing open).</summary>
	public bool HasQuit { get; private set; }

	/// <summary>
	/// Reports the engine's quit request at most once: after the first report HasQuit is true, and
	/// later calls print nothing.
	/// </summary>
	string Quitted()
	{
		if (HasQuit || !Engine.QuitRequested) return "";
		HasQuit = true;
		return "the game quit\n";
	}

	#region Commands
	string Tap(string target)
	{
		// Non-game scenes have no Targets map. A showing dialog's OK is pressed when the target is
		// "ok" or the OK label's text; otherwise the target must equal a text GUI drew, with exact
		// case.
		if (_scene != "game")
		{
			if (_dialog != null && _dialog.IsDialogShowing() && (target.ToLowerInvariant() == "ok" || target == _dialog.okButtonLabel.text))
				_dialog.OnClickYes();
			else if (GUI.Drawn.Contains(target))
				GUI.Tap(target);
			else
				return "can't tap '" + target + "' now; on screen: " + string.Join(", ", GUI.Drawn) + "\n";
			// One frame runs after the tap so its effect is drawn before the next command.
			Engine.Frame();
			return "";
		}

		// The map is rebuilt for every tap, so it reflects what is active right now.
		Dictionary<string, Action> targets = Targets();
		Action action;
		if (!targets.TryGetValue(target, out action))
		{
			// The list shown on failure hides alias keys. Names without a space are always listed,
			// and names with a space only when they end in a digit, so "buy 2" is listed but "buy
			// " plus an object id is not, unless that id ends in a digit.
			return "can't tap '" + target + "' now; on screen: " + string.Join(", ", targets.Keys.Where(k => !k.Contains(" ") || char.IsDigit(k[k.Length - 1]))) + "\n";
		}
		action();
		Engine.Frame();
		return Quitted();
	}

	string Swipe(string direction)
	{
		// The touch starts at x 320 and ends 220 to the left (100) or to the right (540); any
		// other word gives -1 and the usage.
		float end = direction == "left" ? 100 : direction == "right" ? 540 : -1;
		if (end < 0) return "usage: swipe left|right\n";
		Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(320, 500) });
		// Began and Ended go into separate frames, so each phase is seen by its own frame.
		Engine.Frame();
		Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = new Vector2(end, 500) });
		Engine.Frame();
		return "";
	}

	/// <summary>What can be tapped now: the buttons on screen, each mapped to the handler it sends.</summary>
	Dictionary<string, Action> Targets()
	{
		// Keys ignore case, so "Buy 1" matches "buy 1"; a name added twice keeps the later
		// handler.
		var t = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		Action<string, GameObject, Action> add = (name, button, action) =>
		{
			// A null button means the target is always offered; otherwise it is offered only while
			// the button's object is active in the hierarchy.
			if (button == null || button.activeInHierarchy) t[name] = action;
		};

		// The hint takes taps once its colliders or the full-screen tapper are on (never during the FTE).
		TutorialManager tutorial = TutorialManager.Instance;
		if (_helpObject.activeInHierarchy && (tutorial.fullTapper.activeInHierarchy || tutorial.bubbleObject.GetComponent<BoxCollider>().enabled))
		{
			add("tutorial", null, () =>
			{
				// While a tutorial is running, the tap advances it; with none running, the hint is
				// just closed.
				if (tutorial.CurrentTutorial != null) tutorial.TutorialAction();
				else tutorial.CloseTutorial();
			});
		}
		// The dialog, the welcome back and the full-screen tapper cover the screen: only their buttons take taps.
		if (_dialog.IsDialogShowing())
		{
			add("yes", _dialog.yesNoButtons, () => { _dialog.yesButtonSound.PlaySound(); _dialog.OnClickYes(); });
			add("no", _dialog.yesNoButtons, _dialog.OnClickNo);
			add("ok", _dialog.OKButton, _dialog.OnClickYes);
			// Returning here leaves only the dialog's buttons, plus the hint if it was added
			// above. Yes and no need yesNoButtons to be active, and ok needs OKButton to be
			// active.
			return t;
		}
		if (_welcome.activeSelf)
		{
			add("close", null, () => _welcome.SetActive(false));
			return t;
		}
		// The full-screen tapper leaves only the hint, which the check above has already added.
		if (tutorial.fullTapper.activeInHierarchy) return t;

		for (int i = 0; i < _buttonNames.Length; i++)
		{
			// The four names line up with the first four buttons and screens by index. Screen and
			// color are fresh locals on each pass, so each lambda opens its own screen.
			ClickerButtonColor color = _ui.buttonColors[i];
			GameObject screen = _ui.screens[i];
			add(_buttonNames[i], color.gameObject, () => _ui.OnClickOpenUI(screen, color));
		}
		add("stats", _ui.avatar, () => _ui.OnClickOpenUI(_ui.statsPage, null));
		add("multiplier", _multiplierButton, _ui.OnClickBuyMultiplier);
		add("left", _selector.leftArrow.gameObject, _selector.ShiftRight);
		add("right", _selector.rightArrow.gameObject, _selector.ShiftLeft);
		CasinoController page = CurrentPage();
		// buycasino targets the page the selector currently shows, and is offered while that
		// page's locked view is active.
		add("buycasino", page.lockedView, page.OnPurchaseCasino);

		List<LevelupObjectController> machines = LevelUpObjectManager.Instance.Machines;
		for (int i = 0; i < machines.Count; i++)
		{
			LevelupObjectController m = machines[i];
			// Each machine is reachable both by its 1-based position and by its ObjectId, so "buy
			// 1" and "buy " plus the first machine's id run the same handler.
			foreach (string key in new[] { (i + 1).ToString(), m.ObjectId })
			{
				add("buy " + key, m.purchaseableImage.gameObject, m.OnPurchaseCell);
				add("more " + key, m.progressButtonImageSprite.gameObject, m.OnPurchaseMore);
				add("present " + key, m.presentObject, m.OnTapPrize);
				add("force " + key, m.purchasedView, () => m.ShowForceTouchPopup(true));
			}
		}

		foreach (MonoBehaviour cell in Cells())
		{
			// Cell scripts differ in type, so the handler and buy button are found by name through
			// reflection. OnPurchaseCell is preferred when both methods exist, and a cell with
			// neither is not offered.
			MethodInfo handler = cell.GetType().GetMethod("OnPurchaseCell") ?? cell.GetType().GetMethod("OnPurchase");
			// The cell's script turns its buy button's collider off while the button may not be tapped.
			Collider buy = ((UISprite)cell.GetType().GetField("buyButton").GetValue(cell)).GetComponent<Collider>();
			if (handler != null && buy.enabled) add(CellId(cell), cell.gameObject, () => handler.Invoke(cell, null));
		}

		// Both words call OnWatchAd; the wheel spins only when the watched ad ends with a reward.
		add("watch", _adBoost.gameObject, _adBoost.OnWatchAd);
		add("spin", _adBoost.gameObject, _adBoost.OnWatchAd);
		add("sell", _investors.listController.gameObject, _investors.OnSellShares);
		add("gold", _shop.gameObject, () => _shop.OnGetMoreGold(null));
		add("sound", null, SoundManager.Instance.ToggleSoundSetting);
		add("rate", null, RateGamePopup.Instance.DoRateGame);
		// At most one close is offered: the store takes precedence over an open screen, and with
		// neither open there is no close.
		if (_store.gameObject.activeSelf) add("close", null, () => _store.OnClickCloseIAPStore(null));
		else if (_ui.screens.Any(s => s.activeSelf)) add("close", null, () => _ui.OnClickCloseUI(null));
		return t;
	}

	CasinoController CurrentPage()
	{
		// Pages sit 640 apart, so the grid's negated x divided by 640 gives the page index: at x
		// -1280 it is 2, the third page. The clamp keeps mid-swipe or overshooting positions
		// within 0 to the last page.
		int page = Mathf.Clamp(Mathf.RoundToInt(-_selector.mainGrid.localPosition.x / 640), 0, _pages.Count - 1);
		return _pages[page];
	}

	/// <summary>The list cells on screen (upgrades, perks, shop items, gold packs, casinos), machines excepted.</summary>
	IEnumerable<MonoBehaviour> Cells()
	{
		// Machines are left out here because Targets gives them their own buy, more, present and
		// force names.
		return UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
			.Where(c => (c is IListItem && !(c is LevelupObjectController)) || c is IAPPurchaseObjectController);
	}

	static string CellId(MonoBehaviour cell)
	{
		IListItem item = cell as IListItem;
		if (item != null) return item.ObjectId;
		// IAP cells have no ObjectId, so the id comes from the pack held in their private
		// _purchasebleItem field.
		PurchasableItem pack = (PurchasableItem)cell.GetType().GetField("_purchasebleItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cell);
		return pack.Id;
	}
	#endregion

	#region Show
	string Show()
	{
		var sb = new StringBuilder();
		// Debug scenes list the texts GUI drew before the walk; the game scene prints the sound
		// setting instead.
		if (_scene != "game")
		{
			foreach (string text in GUI.Drawn) sb.AppendLine(text);
		}
		else
		{
			sb.AppendLine("sound: " + (SoundManager.Instance.IsSoundEnabled() ? "on" : "off"));
		}
		foreach (GameObject root in _roots) Walk(root, sb);
		// The engine log is appended after the scene text, so log lines from the last command
		// follow the scene.
		return sb.ToString() + TakeLog();
	}

	static string TakeLog()
	{
		// Each log line gets its own "log: " prefix and newline; an empty log adds nothing.
		return string.Concat(Engine.TakeLog().Select(line => "log: " + line + "\n"));
	}

	void Walk(GameObject go, StringBuilder sb)
	{
		// Inactive subtrees are skipped, and so are the casino pages' locked views, because the
		// page heading line below already reports the lock and its price.
		if (!go.activeInHierarchy || _pages.Any(p => p.lockedView == go)) return;
		CasinoController page = go.GetComponent<CasinoController>();
		// Only the page the selector currently shows is walked; the other pages are left out.
		if (page != null && page != CurrentPage()) return;

		if (page != null)
		{
			sb.AppendLine("[" + go.name + " of " + _pages.Count + ": " + page.Casino.CasinoName + "] arrows: " + Arrow(_selector.leftArrow) + " / " + Arrow(_selector.rightArrow));
			// Whether the page can be bought is read from the buy button's sprite name matching
			// the page's purchaseable image name.
			if (page.lockedView.activeSelf)
				sb.AppendLine("  locked: buy for " + page.costLabel.text + (page.buyButton.spriteName == page.purchaseableImageName ? " [can buy]" : " [too dear]"));
		}
		else if (_headers.Contains(go)) sb.AppendLine("[" + go.name + "]");

		LevelupObjectController machine = go.GetComponent<LevelupObjectController>();
		// A machine or list cell is printed as one summary line and its children are not walked,
		// so their labels do not appear twice.
		if (machine != null)
		{
			sb.AppendLine("  " + Describe(machine));
			return;
		}
		MonoBehaviour cell = go.GetComponents<MonoBehaviour>().FirstOrDefault(c => c is IListItem || c is IAPPurchaseObjectController);
		if (cell != null)
		{
			sb.AppendLine("  " + Describe(cell));
			return;
		}

		UILabel label = go.GetComponent<UILabel>();
		// Other objects print their label only when it is enabled and non-empty, then walk their
		// children in order.
		if (label != null && label.enabled && label.text.Length > 0) sb.AppendLine(go.name + ": " + label.text);
		foreach (Transform child in go.transform) Walk(child.gameObject, sb);
	}

	static string Arrow(UISprite arrow)
	{
		TweenScale pulse = arrow.GetComponent<TweenScale>();
		// An enabled TweenScale on the arrow is reported as pulsing.
		return arrow.spriteName + (pulse != null && pulse.enabled ? " (pulsing)" : "");
	}

	static string Text(UILabel label)
	{
		// Hidden or disabled labels read as empty, so a machine's summary leaves out views it is
		// not showing.
		return label.gameObject.activeInHierarchy && label.enabled ? label.text : "";
	}

	string Describe(LevelupObjectController m)
	{
		// The 1-based position printed here is the same number the buy, more, present and force
		// targets take.
		string s = "#" + (LevelUpObjectManager.Instance.Machines.IndexOf(m) + 1) + " " + m.ObjectId + ": ";
		if (!m.IsPurchased)
		{
			// A machine not yet bought shows only its unpurchased title and cost, and
			// IsPurchaseable decides the tag.
			return s + Text(m.unpurchasedTitleLabel) + ", buy for " + Text(m.unpurchasedCostLabel) + (m.IsPurchaseable ? " [can buy]" : " [too dear]");
		}
		s += Text(m.purchasedTitleLabel) + " x" + Text(m.purchasedCountLabel)
			+ ", pays " + (m.speedIncreaseObject.activeSelf ? "(level up!)" : Text(m.purchasedValueLabel))
			+ (Text(m.timerLabel).Length > 0 ? " in " + Text(m.timerLabel) : "")
			+ ", level " + m.CurrentGameLevel.level + " (" + m.stars.Count(star => star.gameObject.activeSelf) + " stars)"
			+ ", " + Text(m.buyMultiplierLabel) + " for " + Text(m.purchasedPriceLabel)
			+ (m.progressButtonImageSprite.GetComponent<BoxCollider>().enabled ? " [can buy]" : " [too dear]");
		if (m.presentObject.activeSelf) s += " [present]";
		if (m.presentLabel.gameObject.activeSelf) s += " " + m.presentLabel.text;
		if (m.forcePopupObject.activeSelf) s += " {" + m.forcePopupTitle.text + ": " + m.forcePopupData.text + "}";
		return s;
	}

	static string Describe(MonoBehaviour cell)
	{
		IEnumerable<string> texts = cell.GetComponentsInChildren<UILabel>().Where(l => l.enabled && l.text.Length > 0).Select(l => l.text);
		Type type = cell.GetType();
		UISprite buy = (UISprite)type.GetField("buyButton").GetValue(cell);
		// The cell counts as affordable when its buy button shows the sprite named by its
		// purchaseableImageName field.
		bool lit = buy.spriteName == (string)type.GetField("purchaseableImageName").GetValue(cell);
		bool tappable = type.GetMethod("OnPurchaseCell") != null || type.GetMethod("OnPurchase") != null;
		// Cells with neither handler get no tag, which matches Targets never offering them.
		return CellId(cell) + ": " + string.Join(" | ", texts) + (!tappable ? "" : lit ? " [can buy]" : " [can't buy]");
	}
	#endregion
}
