/*
 * Adds a Gold balance readout from Unibiller to the item list and refreshes it every frame after
 * the base update. Start also requests the shop tutorial, and the get-more-gold handler opens the
 * purchase store.
 */
using UnityEngine;

public class ShopController : ItemListController {
    public UILabel currentGold;

    public override void Start() {
        base.Start();

        updateCurrentGoldBalance();

		TutorialManager.Instance.ShowTutorial(ClickerConstants.TutorialType.Shop,true,true,true);
    }

    public override void Update() {
        base.Update();

        updateCurrentGoldBalance();
    }

    public void OnGetMoreGold(GameObject sender) {
        ClickerGameController.Instance.openIAPStore();
    }

    void updateCurrentGoldBalance() {
        if (currentGold != null) {
            currentGold.text = Unibiller.GetCurrencyBalance("Gold").ToString();
        }
    }

   
}
