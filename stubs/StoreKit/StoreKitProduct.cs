// Stand-in for Prime31 StoreKit's StoreKitProduct (the iOS in-app purchase plugin): a store product
// parsed from the native product string. AmazonStoreKit splits the list on "||||" and hands each
// product here; a product's fields are split on "|||", the first being the product identifier.
using System;

public class StoreKitProduct
{
	public string productIdentifier;

	public static StoreKitProduct productFromString(string productString)
	{
		StoreKitProduct product = new StoreKitProduct();
		product.productIdentifier = productString.Split(new string[] { "|||" }, StringSplitOptions.None)[0];
		return product;
	}
}
