// Stands in for the Google-billing plug-in's product details (Prime31 GoogleSkuInfo): a product of the store listing.
public class GoogleSkuInfo
{
	public string productId;
	public string price;
}
