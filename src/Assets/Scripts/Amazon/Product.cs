/// <summary>
/// Holds a store product's title and price strings, the only two constructor arguments it keeps.
/// </summary>
public class Product
{
	private string _title;
	private string _price;

	public Product(string id, string title, string description, string price)
	{
		_title = title;
		_price = price;
	}

	public string getTitle()
	{
		return _title;
	}

	public string getPrice()
	{
		return _price;
	}
}
