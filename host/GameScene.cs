/*
 * Builds each scene's objects in code for GameHost. Scripts are added to inactive roots, scene
 * references are set by hand, and Fill then gives every still-unset serialized field what the
 * serializer would; Activate switches the roots on in the order they were made. Make chooses what
 * a field receives by its type, creating named child objects for widgets and GameObjects, so
 * labels sit where Show's walk finds them. Prefabs registers the list cells and the machine under
 * their names before the game roots are built. The fields kept here are the handles GameHost's
 * commands use to reach targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelriLor.Advertising;
using UnityEngine;

/// <summary>
/// Builds the scenes in code, as the engine would load them: every object is made inactive, its fields are set
/// (by hand where the scripts need structure, then by Fill as the serializer would), and the roots are activated
/// in order, so Awake sees set fields and Start runs in creation order.
/// </summary>
public partial class GameHost
{
	// Field types Fill makes as a child object named after the field; other scene references are set by hand.
	static readonly HashSet<Type> Widgets = new HashSet<Type> { typeof(Transform), typeof(Camera), typeof(Animator),
		typeof(ParticleSystem), typeof(AudioSource), typeof(BoxCollider), typeof(UILabel), typeof(UISprite),
		typeof(UITexture), typeof(UISlider), typeof(UIGrid), typeof(UIPanel), typeof(UIAtlas), typeof(UIScrollView),
		typeof(TweenScale), typeof(AnimateUV), typeof(ClickerButtonSound) };

	/// <summary>
	/// Every root in creation order: Activate switches them on in this order, Show walks them in it
	/// and FindRoot searches it.
	/// </summary>
	readonly List<GameObject> _roots = new List<GameObject>();
	/// <summary>
	/// Objects whose name Show prints as a heading: the screen panels, casino pages, the dialog
	/// screen and the tutorial's help object.
	/// </summary>
	readonly List<GameObject> _headers = new List<GameObject>();

	ClickerUIController _ui;
	CasinoUISelector _selector;
	/// <summary>
	/// The casino pages in grid order, page i at x 640*i; CurrentPage indexes this list.
	/// </summary>
	readonly List<CasinoController> _pages = new List<CasinoController>();
	/// <summary>
	/// The order matters: index i pairs with _ui.buttonColors[i] and _ui.screens[i] in Targets, so
	/// the first four screens must be made in this order.
	/// </summary>
	readonly string[] _buttonNames = { "adboost", "upgrades", "perks", "shop" };
	GameObject _multiplierButton, _welcome, _helpObject;
	AdBoostController _adBoost;
	InvestorManager _investors;
	ShopController _shop;
	IAPStoreController _store;
	PopupDialog _dialog;

	#region Building blocks
	/// <summary>
	/// Parenting with worldPositionStays false keeps the new object's local transform at its
	/// defaults under the parent.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, bool active = true)
	{
		var go = new GameObject(name);
		go.SetActive(active);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	static T Child<T>(GameObject parent, string name, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	GameObject Root(string name)
	{
		// Roots start inactive so none of their scripts wake until Activate.
		GameObject go = Obj(name, null, false);
		_roots.Add(go);
		return go;
	}

	static T Script<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		Fill(c, go);
		return c;
	}

	static IEnumerable<FieldInfo> Serialized(Type type)
	{
		// Walks from the type up through its base types, stopping at object or at any UnityEngine
		// type, and reads each level's own fields once. It yields public or [SerializeField]
		// fields that are neither readonly nor [NonSerialized].
		for (Type t = type; t != null && t != typeof(object) && t.Namespace != "UnityEngine"; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					yield return f;
	}

	static bool IsUnset(object value)
	{
		// The pattern variable is typed UnityEngine.Object, so == uses Unity's overload and a
		// destroyed object also counts as unset.
		return value == null || (value is UnityEngine.Object o && o == null);
	}

	/// <summary>What the serializer gives a null field: "" for strings, instances for lists, curves and
	/// [Serializable] classes, blank sounds, and a child object (named after the field) for widgets.</summary>
	static void Fill(object target, GameObject under)
	{
		// Only unset fields are filled, so Fill runs after the hand-set fields and keeps them; a
		// second call makes nothing for fields already filled.
		foreach (FieldInfo f in Serialized(target.GetType()))
			if (IsUnset(f.GetValue(target)))
				f.SetValue(target, Make(f.FieldType, f.Name, under));
	}

	/// <summary>Makes the named fields now, under the given object.</summary>
	static void Put(object target, GameObject under, params string[] fields)
	{
		foreach (string name in fields)
		{
			// Unlike Fill, Put replaces whatever the field holds, and GetField without flags finds
			// only public fields.
			FieldInfo f = target.GetType().GetField(name);
			f.SetValue(target, Make(f.FieldType, name, under));
		}
	}

	static object Make(Type type, string name, GameObject under)
	{
		// Checks run in order: strings, GameObjects and widgets first, then sounds, curves and
		// arrays. Any other Unity object type, such as a texture or prefab field, is left null.
		if (type == typeof(string)) return "";
		if (type == typeof(GameObject)) return Obj(name, under);
		if (Widgets.Contains(type))
		{
			GameObject go = Obj(name, under);
			// A Transform field gets the child's own transform, since a GameObject already has
			// one.
			Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
			// These two widget scripts have serialized fields of their own, which are filled under
			// the new child.
			if (c is AnimateUV || c is ClickerButtonSound) Fill(c, go);
			return c;
		}
		// A one-second silent clip: 44100 samples, one channel, at 44100 Hz, not streamed.
		if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
		if (type == typeof(AnimationCurve)) return new AnimationCurve();
		// Arrays become empty arrays of the field's element type; for example, an int[] field gets
		// a zero-length int[].
		if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
		if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return null;
		// Among generic types only List<> is made, empty; other generic types stay null.
		if (type.IsGenericType) return type.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(type) : null;
		// A [Serializable] non-abstract class with a public parameterless constructor is created
		// and filled recursively under the same object.
		if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
		{
			object o = Activator.CreateInstance(type);
			Fill(o, under);
			return o;
		}
		return null;
	}

	static void SetField(object target, string name, object value)
	{
		// Also reaches private fields, which Put cannot see; an unknown name makes GetField return
		// null, and SetValue then throws.
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	static ItemListController MakeList<T>(GameObject go, ItemListController.CellType type, bool scroll = false) where T : ItemListController
	{
		T list = go.AddComponent<T>();
		list.itemType = type;
		// The grid is set before Fill, so Fill keeps it instead of making a second grid child; the
		// scroll view goes on that grid.
		list.grid = Child<UIGrid>(go, "Grid");
		if (scroll) list.grid.gameObject.AddComponent<UIScrollView>();
		Fill(list, go);
		return list;
	}

	GameObject Panel(GameObject parent, string name)
	{
		// Panels start inactive and are listed as headers, so Show names them only while they are
		// open.
		GameObject go = Obj(name, parent, false);
		_headers.Add(go);
		return go;
	}

	void Activate()
	{
		foreach (GameObject go in _roots) go.SetActive(true);
	}
	#endregion

	#region Prefabs
	static void Register(GameObject prefab)
	{
		// Registered under the object's own name, so a lookup by that name finds it.
		Resources.RegisterPrefab(prefab.name, prefab);
	}

	static UISprite Button(GameObject parent, string name)
	{
		UISprite sprite = Child<UISprite>(parent, name);
		sprite.gameObject.AddComponent<BoxCollider>();
		return sprite;
	}

	/// <summary>A list cell: its buy button (with the collider the script toggles) and every widget its fields name.</summary>
	static T Cell<T>(string name, bool removeAnimation = false, Action<T> prepare = null) where T : MonoBehaviour
	{
		// The cell root is inactive and has no parent, as a prefab that is never itself in the
		// scene.
		GameObject root = Obj(name, null, false);
		T cell = root.AddComponent<T>();
		UISprite buy = Button(root, "buyButton");
		SetField(cell, "buyButton", buy);
		// Only scripts that declare a public buyCollider field get the button's collider in it.
		if (cell.GetType().GetField("buyCollider") != null) SetField(cell, "buyCollider", buy.GetComponent<BoxCollider>());
		// Cells that animate their removal get an Animator whose Remove animation sends
		// OnRemoveAnimationComplete at 0.5.
		if (removeAnimation) root.AddComponent<Animator>().AddEvent("Remove", "OnRemoveAnimationComplete", 0.5f);
		// prepare runs before Fill, so the objects it makes are kept and Fill only adds what is
		// still unset.
		if (prepare != null) prepare(cell);
		Fill(cell, root);
		Register(root);
		return cell;
	}

	static void Prefabs()
	{
		Cell<UpgradesObjectController>("UpgradePurchaseObject", true);
		Cell<InvestorObjectController>("InvestorPurchaseObject", true);
		Cell<ShopObjectController>("ShopObject");
		Cell<CasinoObjectController>("CasinoObject");

		// The IAP cell's special and upsell groups start hidden; Put places specialLabel under the
		// special group, and upsellLabel is a plain child of the upsell group.
		Cell<IAPPurchaseObjectController>("IAPPurchaseObject", false, iap =>
		{
			iap.specialObjects = Obj("specialObjects", iap.gameObject, false);
			Put(iap, iap.specialObjects, "specialLabel");
			iap.upsellObjects = Obj("upsellObjects", iap.gameObject, false);
			Child<UILabel>(iap.upsellObjects, "upsellLabel");
		});

		// Besides the cells, a description label, two atlases and the machine are registered by
		// name.
		Register(Child<UILabel>(null, "UpgradeDescriptionLabel", false).gameObject);
		Register(Child<UIAtlas>(null, "tapinterfacehalf", false).gameObject);
		Register(Child<UIAtlas>(null, "tapinterface2half", false).gameObject);
		Register(MachinePrefab());
	}

	/// <summary>The machine cell: the bought and not-bought views, the level stars, the present (under the
	/// FairieParticles that pays it), the force-touch popup and the uv animator.</summary>
	static GameObject MachinePrefab()
	{
		GameObject root = Obj("LevelupObject", null, false);
		LevelupObjectController m = root.AddComponent<LevelupObjectController>();
		// The machine root carries the collider, an Animator and a filled FairieParticles.
		root.AddComponent<BoxCollider>();
		root.AddComponent<Animator>();
		Script<FairieParticles>(root);

		m.unpurchasedView = Obj("unpurchasedView", root);
		// Each view's labels are made by Put under that view, so hiding a view hides its labels
		// and Text reads them as empty.
		Put(m, m.unpurchasedView, "unpurchasedTitleLabel", "unpurchasedCostLabel", "unpurchasedImageSprite");
		m.purchaseableImage = Button(m.unpurchasedView, "purchaseableImage");

		m.purchasedView = Obj("purchasedView", root, false);
		Put(m, m.purchasedView, "purchasedTitleLabel", "purchasedCountLabel", "purchasedValueLabel", "purchasedPriceLabel",
			"buyMultiplierLabel", "timerLabel", "levelLabel", "mainImageSprite", "sliderComponent", "xpSlider",
			"progressImageSprite", "uvAnimator", "cashParticle");
		m.progressButtonImageSprite = Button(m.purchasedView, "progressButtonImageSprite");
		// The uv animator starts hidden after Put made it active.
		m.uvAnimator.gameObject.SetActive(false);
		m.stars = new List<UISprite>();
		// Three stars, each inactive with its own Animator and starExplosion; Describe counts the
		// active ones.
		for (int i = 1; i <= 3; i++)
		{
			UISprite star = Child<UISprite>(m.purchasedView, "star" + i, false);
			star.gameObject.AddComponent<Animator>();
			Child<ParticleSystem>(star.gameObject, "starExplosion");
			m.stars.Add(star);
		}

		m.forcePopupObject = Obj("forcePopupObject", root, false);
		Put(m, m.forcePopupObject, "forcePopupTitle", "forcePopupData");
		// Fill runs after the views are built, so only fields still unset land directly under the
		// root.
		Fill(m, root);
		// Fill made these objects active, so they are switched off to start with no present,
		// level-up or final effect showing.
		foreach (GameObject go in new[] { m.presentObject, m.presentLabel.gameObject, m.speedIncreaseObject, m.finalParticle })
			go.SetActive(false);
		// The present label and the level-up object get TweenScales that exist but are disabled.
		m.presentLabel.gameObject.AddComponent<TweenScale>().enabled = false;
		m.speedIncreaseObject.AddComponent<TweenScale>().enabled = false;
		return root;
	}
	#endregion

	#region Scenes
	void BuildGame()
	{
		// Prefabs are registered before any root, so they exist by the time the roots activate.
		Prefabs();

		// The order of the Root calls below is the order in which the roots activate.
		GameObject mainCamera = Root("MainCamera");
		mainCamera.tag = "MainCamera";
		Camera camera = mainCamera.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 1;
		// The viewport camera shows the middle of the screen (the casino pages).
		UIViewport viewport = Script<UIViewport>(Root("ViewportCamera"));
		viewport.sourceCamera = camera;
		viewport.topLeft.position = new Vector3(-0.5f, 0.5f, 0);
		viewport.bottomRight.position = new Vector3(0.5f, -0.5f, 0);

		GameObject sound = Root("SoundManager");
		Script<SoundManager>(sound);
		sound.AddComponent<DoNotDestroy>();

		// These managers need nothing set by hand, so each gets its own root and a plain Fill.
		foreach (Type t in new[] { typeof(SettingsManager), typeof(ClickerAnalytics), typeof(ClickerNotifications),
			typeof(FairieManager), typeof(AdBoostManager), typeof(RateGamePopup) })
		{
			GameObject go = Root(t.Name);
			Fill(go.AddComponent(t), go);
		}
		AddAds(Root("Advertising"));
		AddPCubed(Root("TIRPCubedManager"));

		GameObject uiRoot = Root("UI");
		// The UI controller is filled only at the end, after TopBar, BottomButtons, Casinos and
		// Screens set its fields, so Fill does not make placeholder children for them.
		_ui = uiRoot.AddComponent<ClickerUIController>();
		_ui.avatar = Obj("avatar", uiRoot);
		_ui.avatar.AddComponent<ShakeProgrammatic>();
		_multiplierButton = Obj("multiplierButton", uiRoot);
		Put(_ui, _multiplierButton, "buyMultiplierLabel");

		// BottomButtons and Casinos must come before Screens, which hangs notifications on the
		// buttons and looks up the CasinoManager root that Casinos made.
		TopBar(uiRoot);
		BottomButtons(uiRoot);
		Casinos(uiRoot);
		Screens(uiRoot);
		Fill(_ui, uiRoot);

		// The shop manager's leftover fields are filled under the shop screen object, so they
		// appear with that screen.
		ShopManager shopManager = Root("ShopManager").AddComponent<ShopManager>();
		shopManager.listController = _shop;
		shopManager.skipPopup = Popup<PurchasePopupSkip>(uiRoot, "SkipPopup");
		shopManager.multiPopup = Popup<PurchasePopupMulti>(uiRoot, "MultiplierPopup");
		shopManager.wheelPopup = Popup<PurchasePopupWheel>(uiRoot, "WheelPopup");
		shopManager.sharePopup = Popup<PurchasePopupShares>(uiRoot, "SharesPopup");
		Fill(shopManager, _shop.gameObject);

		_dialog = Dialog(Root("PopupDialog"));
		Tutorial(Root("Tutorial"));

		// The game controller comes last, so the managers above have started when it sets them up.
		Root("ClickerGameController").AddComponent<ClickerGameController>();
	}

	static void AddAds(GameObject adsObject)
	{
		Advertising ads = Script<Advertising>(adsObject);
		// One Android collection holding the stub provider is added to the advertising component.
		var android = new SinglePlatformCollection_Providers { Platform = RuntimePlatform.Android };
		AdvertisingProvider provider = ScriptableObject.CreateInstance<Stubs.StubAdNetworkProvider>();
		provider.name = "StubAdNetworkProvider";
		android.Entries.Add(provider);
		ads.ProviderCollection.Collections.Add(android);
		adsObject.AddComponent<DoNotDestroy>();
	}

	static void AddPCubed(GameObject pcubed)
	{
		TIRPCubedManager manager = pcubed.AddComponent<TIRPCubedManager>();
		// These two private counters are set through SetField, since Put reaches only public
		// fields.
		SetField(manager, "m_secondsBetweenOnlineCheck", 1);
		SetField(manager, "m_numOnlineCheckAttempts", 5);
		pcubed.AddComponent<DoNotDestroy>();
	}

	void TopBar(GameObject uiRoot)
	{
		GameObject top = Obj("TopBar", uiRoot);
		ClickerTopBarLights lights = top.AddComponent<ClickerTopBarLights>();
		// The light group starts hidden, and the two groups sit under it.
		lights.lightGroupObject = Obj("lightGroupObject", top, false);
		lights.firstGroup = Obj("firstGroup", lights.lightGroupObject);
		lights.secondGroup = Obj("secondGroup", lights.lightGroupObject);
		Put(_ui, top, "mainCashLabel", "suffixCashLabel", "adBoostTime", "boostLabel");
	}

	/// <summary>The four bottom buttons (hidden until their unlock tutorial, then grown in by their tween) and
	/// the three lights of the buy multiplier.</summary>
	void BottomButtons(GameObject uiRoot)
	{
		GameObject bar = Obj("BottomBar", uiRoot);
		_ui.buttonColors = new List<ClickerButtonColor>();
		foreach (string name in _buttonNames)
		{
			// Each button starts inactive, with a TweenScale from zero that is disabled.
			GameObject button = Obj(name + "Button", bar, false);
			_ui.buttonColors.Add(Script<ClickerButtonColor>(button));
			TweenScale grow = button.AddComponent<TweenScale>();
			grow.from = Vector3.zero;
			grow.enabled = false;
		}
		// The multiplier lights in the order 1x, 10x, 50x, all under the multiplier button.
		_ui.multiButtonLights = new List<GameObject> { Obj("light1x", _multiplierButton), Obj("light10x", _multiplierButton), Obj("light50x", _multiplierButton) };
	}

	/// <summary>Six casino pages side by side in the selector's grid; each page holds its CasinoController and its
	/// machine list, whose cells sit under the Grid child.</summary>
	void Casinos(GameObject uiRoot)
	{
		GameObject casinos = Obj("Casinos", uiRoot);
		_selector = casinos.AddComponent<CasinoUISelector>();
		_selector.mainGrid = Obj("mainGrid", casinos).transform;
		_selector.backgrounds = new List<UITexture>();
		var lists = new List<ItemListController>();
		for (int i = 1; i <= 6; i++)
		{
			_selector.backgrounds.Add(Child<UITexture>(casinos, "background" + i));
			GameObject page = Obj("Casino" + i, _selector.mainGrid.gameObject);
			// Page i sits at x 640*(i-1), so Casino3 is at 1280, which is what CurrentPage
			// reverses.
			page.transform.localPosition = new Vector3(640 * (i - 1), 0, 0);
			_headers.Add(page);
			CasinoController casino = page.AddComponent<CasinoController>();
			lists.Add(MakeList<ItemListController>(page, ItemListController.CellType.LevelupObject));
			casino.lockedView = Obj("lockedView", page);
			// The page's machine list uses its Grid child as the casino's machinesView.
			casino.machinesView = lists[i - 1].grid.gameObject;
			casino.buyButton = Button(casino.lockedView, "buyButton");
			// Fill puts the page's remaining widgets under lockedView, which Show skips because
			// the page heading reports the lock.
			Fill(casino, casino.lockedView);
			_pages.Add(casino);
		}
		Fill(_selector, casinos);
		casinos.AddComponent<SwipeManager>().casinoSelector = _selector;

		// The machine lists go to the level-up manager in page order, one per casino.
		Root("LevelUpObjectManager").AddComponent<LevelUpObjectManager>().listControllers = lists;
		CasinoManager manager = Root("CasinoManager").AddComponent<CasinoManager>();
		// ToList gives the manager its own list, separate from _pages.
		manager.casinoControllers = _pages.ToList();
		manager.casinoSelector = _selector;
	}

	/// <summary>The screens the bottom buttons open (inactive until opened), the welcome back and the managers
	/// whose labels sit on those screens.</summary>
	void Screens(GameObject uiRoot)
	{
		GameObject adScreen = Panel(uiRoot, "AdBoostScreen");
		_adBoost = adScreen.AddComponent<AdBoostController>();
		GameObject wheelObject = Obj("spinWheel", adScreen);
		SpinWheel wheel = wheelObject.AddComponent<SpinWheel>();
		// Eight zones of 45 degrees, the first wrapping past 0; the first-ever spin (SpinWheel's speed4x and
		// timer4x) stops at about 333 degrees, in the 4x zone.
		int[] values = { 2, 3, 2, 3, 2, 3, 2, 4 };
		wheel.wheelData = new List<SpinWheelData>();
		for (int i = 0; i < values.Length; i++)
			wheel.wheelData.Add(new SpinWheelData { minAngle = (i * 45 + 355.5f) % 360, maxAngle = i * 45 + 40.5f, value = values[i] });
		wheel.wheelThresholds = new SpinWheelThresholds { minSpeed = 20, maxSpeed = 30, minTime = 5, maxTimer = 8 };
		wheel.lightController = Child<AdBoostLightController>(wheelObject, "lightController");
		// Eight wheel lights, all starting inactive.
		wheel.lightController.lights = Enumerable.Range(1, 8).Select(i => Obj("light" + i, wheel.lightController.gameObject, false)).ToList();
		_adBoost.spinWheel = wheel;
		Fill(wheel, wheelObject);
		Fill(_adBoost, adScreen);

		GameObject upgradesScreen = Panel(uiRoot, "UpgradesScreen");
		UpgradesManager upgrades = Root("UpgradesManager").AddComponent<UpgradesManager>();
		upgrades.listController = MakeList<ItemListController>(upgradesScreen, ItemListController.CellType.UpgradePurchaseObject, true);
		upgrades.listController.hasDescriptionCell = true;
		// The notification animators hang on the upgrades and perks buttons, at indexes 1 and 2 of
		// buttonColors.
		upgrades.buttonNotification = Child<Animator>(_ui.buttonColors[1].gameObject, "buttonNotification");

		GameObject perksScreen = Panel(uiRoot, "PerksScreen");
		_investors = Root("InvestorManager").AddComponent<InvestorManager>();
		_investors.listController = MakeList<ItemListController>(perksScreen, ItemListController.CellType.InvestorPurchaseObject);
		_investors.buttonNotification = Child<Animator>(_ui.buttonColors[2].gameObject, "buttonNotification");
		Fill(_investors, perksScreen);
		// Fill made LightsObjects active, so it is switched off to start hidden.
		_investors.LightsObjects.SetActive(false);

		GameObject shopScreen = Panel(uiRoot, "ShopScreen");
		// MakeList returns the base type, so the ShopController it added is cast back.
		_shop = (ShopController)MakeList<ShopController>(shopScreen, ItemListController.CellType.ShopObject);

		GameObject storeScreen = Panel(uiRoot, "IAPStore");
		_store = storeScreen.AddComponent<IAPStoreController>();
		_store.grid = Child<UIGrid>(storeScreen, "Grid");
		IAPStoreManager storeManager = Root("IAPStoreManager").AddComponent<IAPStoreManager>();
		storeManager.shopScreen = shopScreen;
		// Index 3 is the shop button, matching _buttonNames.
		storeManager.shopColor = _ui.buttonColors[3];
		storeManager.uiController = _ui;
		Fill(storeManager, storeScreen);

		GameObject stats = Panel(uiRoot, "StatsScreen");
		// The CasinoManager made in Casinos gets the stats list here, so Casinos must run first.
		FindRoot<CasinoManager>().listController = MakeList<ItemListController>(stats, ItemListController.CellType.CasinoObject);

		_welcome = Panel(uiRoot, "WelcomeBack");
		Script<WelcomeBackController>(_welcome);

		// The first four screens follow the order of _buttonNames; the store and stats are opened
		// by other targets.
		_ui.screens = new List<GameObject> { adScreen, upgradesScreen, perksScreen, shopScreen, storeScreen, stats };
		_ui.statsPage = stats;
		_ui.iapStoreObject = storeScreen;
		_ui.welcomeBackObject = _welcome;
	}

	T FindRoot<T>() where T : Component
	{
		// First throws when no root has the component.
		return _roots.Select(r => r.GetComponent<T>()).First(c => c != null);
	}

	T Popup<T>(GameObject parent, string name) where T : PurchasePopups
	{
		GameObject go = Panel(parent, name);
		return Script<T>(go);
	}

	PopupDialog Dialog(GameObject go)
	{
		PopupDialog dialog = go.AddComponent<PopupDialog>();
		dialog.dialogScreen = Obj("dialogScreen", go);
		_headers.Add(dialog.dialogScreen);
		// The dialog screen's parts are made first, so yesNoButtons and OKButton exist as objects
		// before their labels are put under them.
		Put(dialog, dialog.dialogScreen, "titleLabel", "messageLabel", "message2Label", "girlImage", "yesNoButtons", "OKButton");
		Put(dialog, dialog.yesNoButtons, "yesButtonLabel", "noButtonLabel");
		// The yes sound sits on the yes label's object, and Targets plays it before OnClickYes.
		dialog.yesButtonSound = dialog.yesButtonLabel.gameObject.AddComponent<ClickerButtonSound>();
		Put(dialog, dialog.OKButton, "okButtonLabel");
		return dialog;
	}

	void Tutorial(GameObject go)
	{
		TutorialManager tutorial = go.AddComponent<TutorialManager>();
		// The help object starts hidden and is a header, so Show prints the hint only while it is
		// on.
		_helpObject = tutorial.helpObject = Obj("helpObject", go, false);
		_headers.Add(_helpObject);
		Put(tutorial, _helpObject, "helpLabel", "textAnimator", "ariaObject", "bubbleObject");
		tutorial.ariaObject.AddComponent<BoxCollider>();
		// Targets checks the bubble's collider: the hint takes taps while that collider is
		// enabled.
		tutorial.bubbleObject.AddComponent<BoxCollider>();
		// The full-screen tapper starts hidden; while it is active it blocks every target except
		// the hint.
		tutorial.fullTapper = Obj("fullTapper", _helpObject, false);
		tutorial.welcomeBack = _welcome;
	}

	void BuildAdTest()
	{
		GameObject go = Root("AdvertisingTest");
		AddAds(go);
		Script<AdvertisingTest>(go).RewardValue = 10;
	}

	void BuildPCubed()
	{
		GameObject go = Root("TIRPCubedDemo");
		AddPCubed(go);
		go.AddComponent<TIRPCubedDemo>();
		// The demo scene also gets a dialog, so Tap can press its OK.
		_dialog = Dialog(Root("PopupDialog"));
	}
	#endregion
}
