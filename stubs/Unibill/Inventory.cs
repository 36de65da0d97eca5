// Stands in for the billing plug-in's (Unibill's) product inventory: the gold packs the store sells, with the store's
// title, description and price text, the Apple price tier and the gold each pack credits. The ".first" packs are the
// first-purchase offers (double gold).
internal static class UnibillInventory
{
	internal class Pack
	{
		public string Id, Title, Description, Price;
		public int PriceTier, Gold;

		public Pack(string id, int gold, string description, string price, int priceTier)
		{
			Id = id;
			Gold = gold;
			Title = gold + " Gold Bars";
			Description = description;
			Price = price;
			PriceTier = priceTier;
		}
	}

	internal static readonly Pack[] Packs =
	{
		new Pack("tapit.xsmall.base.first", 40, "First purchase bonus: double gold!", "$0.99", 1),
		new Pack("tapit.small.base.first", 100, "First purchase bonus: double gold!", "$1.99", 2),
		new Pack("tapit.medium.base.first", 300, "First purchase bonus: double gold!", "$4.99", 5),
		new Pack("tapit.large.base.first", 700, "First purchase bonus: double gold!", "$9.99", 10),
		new Pack("tapit.xlarge.base.first", 1600, "First purchase bonus: double gold!", "$19.99", 20),
		new Pack("tapit.xxlarge.base.first", 4400, "First purchase bonus: double gold!", "$49.99", 50),
		new Pack("tapit.xsmall.base", 20, "A handful of gold bars.", "$0.99", 1),
		new Pack("tapit.small.base", 50, "A stack of gold bars.", "$1.99", 2),
		new Pack("tapit.medium.base", 150, "A pile of gold bars.", "$4.99", 5),
		new Pack("tapit.large.base", 350, "A chest of gold bars.", "$9.99", 10),
		new Pack("tapit.xlarge.base", 800, "A cart of gold bars.", "$19.99", 20),
		new Pack("tapit.xxlarge.base", 2200, "A vault of gold bars.", "$49.99", 50),
	};
}
