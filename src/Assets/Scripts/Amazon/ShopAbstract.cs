/*
 * Base shop that keeps owned product ids and known product details in memory, and raises events
 * when inventory loads and when purchases finish or fail. On its own, it marks inventory loaded
 * during construction and grants every purchase immediately. Subclasses override initiate,
 * purchase and consume for a real store.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopAbstract 
{
	private Hashtable                     _inventory       = new Hashtable();
	private Hashtable                     _products        = new Hashtable();
	private bool                         _inventoryLoaded = false;

	public delegate void OnInventoryLoaded();
	public event OnInventoryLoaded        onInventoryLoaded;

	public delegate void OnPurchaseDone();
	public event OnPurchaseDone           onPurchaseDone;

	public delegate void PurchaseFail();
	public event PurchaseFail             onPurchaseFail; 
	
	public ShopAbstract() 
	{
		// initiate is virtual and called from this constructor, so a subclass override runs before
		// the subclass constructor body. No handler can be attached yet, so here only the flag
		// matters.
		initiate();
	}
	
	virtual protected void initiate()
	{
		inventoryLoaded();
	}
	
	public virtual void purchase(string id)
	{
		addToInventory(id);
		purchaseDone();
	}
	
	protected void purchaseDone()
	{
		if(onPurchaseDone != null)
			onPurchaseDone();
	}
	
	protected void purchaseFail()
	{
		if(onPurchaseFail != null)
			onPurchaseFail();
	}
	
	public bool wasInventoryLoaded()
	{
		return _inventoryLoaded;
	}
	
	protected void inventoryLoaded()
	{
		_inventoryLoaded = true;

		if(onInventoryLoaded != null)
			onInventoryLoaded();
	}
	
	public int getInventoryCount()
	{
		return _inventory.Count;
	}
	
	protected void addToInventory(string id)
	{
		if(_inventory.Contains(id))
		{
			return; // already added, no need to add it again
		}

		// Owned entries carry only the id; titles, descriptions and prices live in _products.
		_inventory.Add(id, new Product(id, string.Empty, string.Empty, string.Empty));
	}
	
	virtual public void consume(string id)
	{
		if(!_inventory.Contains(id))
		{
			return;
		}

		_inventory.Remove(id);
	}
	
	public virtual bool owns(string id)
	{
		if(_inventory.Contains(id))
		{
			return true;
		}

		return false;
	}

	virtual protected void addProduct(string id, string title, string description, string price)
	{
		if(!_products.Contains(id))
		{
			// The first details registered for an id are kept.
			_products.Add(id, new Product(id, title, description, price));
		}
	}

	public Product getProduct(string id)
	{	
		if(_products.Contains(id))
		{
			return _products[id] as Product;
		}

		return null;
	}
}
