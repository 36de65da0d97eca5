using UnityEngine;

/// <summary>
/// One casino page. While its casino is not bought the locked view shows the name, cost and buy
/// button, and the page's machines stay hidden.
/// </summary>
public class CasinoController : MonoBehaviour
{
	public GameObject lockedView;
	public GameObject machinesView; // The page's machine cells (the Grid child).
	public UILabel nameLabel;
	public UILabel costLabel;
	public UISprite buyButton;

	public string purchaseableImageName = "ButtonOrangeUp";
	public string unpurchaseableImageName = "ButtonSteelUp";

	private Casino _casino;
	public Casino Casino
	{
		get { return _casino; }
		set
		{
			_casino = value;
			UpdateView();
		}
	}

	void Update()
	{
		UpdateView();
	}

	private void UpdateView()
	{
		if (_casino == null)
			return;

		bool purchased = _casino.IsPurchased;
		if (lockedView != null)
			lockedView.SetActive(!purchased);
		if (machinesView != null)
			machinesView.SetActive(purchased);

		if (purchased)
			return;

		if (nameLabel != null)
			nameLabel.text = _casino.CasinoName;
		if (costLabel != null)
			costLabel.text = ClickerHelpers.FormatCost(_casino.CasinoCost, ClickerConstants.CashType.Money, 2);
		if (buyButton != null)
			buyButton.spriteName = _casino.IsPurchaseable ? purchaseableImageName : unpurchaseableImageName;
	}

	/// <summary>
	/// Called by the buy button of the locked view.
	/// </summary>
	public void OnPurchaseCasino()
	{
		if (_casino == null || _casino.IsPurchased || !_casino.IsPurchaseable)
			return;

		ClickerGameController gameController = ClickerGameController.Instance;
		if (gameController.RemoveCash(_casino.CasinoCost))
		{
			_casino.IsPurchased = true;
			UpdateView();
			SoundManager.Instance.PlaySoundType(ClickerSound.buyCasino);
			// One-based page position, like the other purchase reports.
			ClickerAnalytics.Instance.ReportCasinoPurchase(CasinoManager.Instance.casinoControllers.IndexOf(this) + 1);
			gameController.SaveData();
		}
	}
}
