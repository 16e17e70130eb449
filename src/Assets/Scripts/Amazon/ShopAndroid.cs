/*
 * Connects the abstract shop to Store calls. initiate registers each of the four known ids that
 * the store returns a product for, then reports the inventory loaded. purchase adds to inventory
 * only when the store purchase succeeds. consume tells the store before running the base consume.
 */
using Billing;

public class ShopAndroid : ShopAbstract
{
	private static string[] PRODUCT_IDS = { "packs_1", "packs_2", "packs_3", "no_ads" };

	override protected void initiate()
	{
		foreach(string id in PRODUCT_IDS)
		{
			StoreProduct product = Store.GetProduct(id);
			if(product != null)
				addProduct(product.id, product.title, product.description, product.price);
		}
		inventoryLoaded();
	}

	public override void purchase(string id)
	{
		if(Store.Purchase(id))
		{
			addToInventory(id);
			purchaseDone();
		}
		else
		{
			purchaseFail();
		}
	}

	override public void consume(string id)
	{
		Store.Consume(id);
		base.consume(id);
	}
}
