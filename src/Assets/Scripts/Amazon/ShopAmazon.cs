/// <summary>
/// Reuses the Android shop behaviour unchanged under its own type.
/// </summary>
public class ShopAmazon : ShopAndroid
{
}
