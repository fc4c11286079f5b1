/// <summary>A product as the store lists it.</summary>
public class GoogleIABItem
{
	public string price;
	public string currency;
}
