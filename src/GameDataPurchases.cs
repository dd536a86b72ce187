using System.Collections.Generic;

/// <summary>
/// The shop's products ("purchase"), by purchase type: store products, products bought with the
/// game's currencies, and subscriptions, each with its contents.
/// </summary>
public class GameDataPurchases
{
	private readonly Dictionary<PurchaseType, IapPurchaseData> iapDict = new Dictionary<PurchaseType, IapPurchaseData>();
	private readonly Dictionary<PurchaseType, NonIapPurchaseData> nonIapDict = new Dictionary<PurchaseType, NonIapPurchaseData>();
	private readonly Dictionary<PurchaseType, SubscriptData> subscriptDict = new Dictionary<PurchaseType, SubscriptData>();
	private readonly Dictionary<PurchaseType, PurchaseData> purchaseDict = new Dictionary<PurchaseType, PurchaseData>();

	public GameDataPurchases()
	{
		GamePurchaseDefinitions def = ConfigurationLoader.Load<GamePurchaseDefinitions>("purchase");
		foreach (GamePurchaseDefinitions.GameIapDefinition iap in def.IAP计费点)
		{
			var data = new IapPurchaseData(iap.商品ID.ToString(), iap.appleIapId, iap.googleIapId, iap.名字Key值, iap.商品图标);
			iapDict[iap.商品ID] = data;
			purchaseDict[iap.商品ID] = data;
		}
		foreach (GamePurchaseDefinitions.GameNonIapDefinition nonIap in def.非IAP计费点)
		{
			var data = new NonIapPurchaseData(nonIap.商品ID.ToString(), nonIap.价格, nonIap.货币类型);
			nonIapDict[nonIap.商品ID] = data;
			purchaseDict[nonIap.商品ID] = data;
		}
		foreach (GamePurchaseDefinitions.GamePurchaseDefinition content in def.商品信息)
		{
			PurchaseData data;
			if (purchaseDict.TryGetValue(content.商品ID, out data))
			{
				data.contents.Add(new ResourceContent(content.内容类型, content.内容ID, content.数量));
			}
		}
		foreach (GamePurchaseDefinitions.GameSubscription subscription in def.订阅类计费点)
		{
			subscriptDict[subscription.商品ID] = new SubscriptData(subscription.商品ID.ToString(), subscription.订阅时长);
		}
		foreach (GamePurchaseDefinitions.GamePurchaseDefinition content in def.订阅类商品信息)
		{
			SubscriptData data;
			if (subscriptDict.TryGetValue(content.商品ID, out data))
			{
				data.contents.Add(new ResourceContent(content.内容类型, content.内容ID, content.数量));
			}
		}
	}

	public bool containsIAPPurchaseType(PurchaseType type)
	{
		return iapDict.ContainsKey(type);
	}

	public IapPurchaseData GetIapPurchaseForType(PurchaseType type)
	{
		IapPurchaseData data;
		return iapDict.TryGetValue(type, out data) ? data : null;
	}

	public NonIapPurchaseData GetNonIapPurchaseForType(PurchaseType type)
	{
		NonIapPurchaseData data;
		return nonIapDict.TryGetValue(type, out data) ? data : null;
	}

	/// <summary>
	/// What buying the product gives, store product or not.
	/// </summary>
	public PurchaseData GetPurchaseDataForType(PurchaseType type)
	{
		PurchaseData data;
		return purchaseDict.TryGetValue(type, out data) ? data : null;
	}

	/// <summary>
	/// What the subscription gives each day, and for how many days.
	/// </summary>
	public SubscriptData GetSubscriptDataForType(PurchaseType type)
	{
		SubscriptData data;
		return subscriptDict.TryGetValue(type, out data) ? data : null;
	}

	/// <summary>
	/// The gem shop sells the store products of the gem section (0-9) and the subscriptions
	/// (100-119), in table order.
	/// </summary>
	public List<PurchaseType> GetGemShopPurchases()
	{
		var list = new List<PurchaseType>();
		foreach (PurchaseType type in iapDict.Keys)
		{
			int section = (int)type;
			if (section < 10 || (section >= 100 && section < 120))
			{
				list.Add(type);
			}
		}
		return list;
	}

	/// <summary>
	/// The PvP shop sells what costs PvP points.
	/// </summary>
	public List<PurchaseType> GetPVPShopPurchase()
	{
		return GetNonIapPurchasesIn(Wallet.Currency.POINTS);
	}

	/// <summary>
	/// The championship shop sells what costs championship trophies.
	/// </summary>
	public List<PurchaseType> GetMatchShopPurchase()
	{
		return GetNonIapPurchasesIn(Wallet.Currency.CHAMPIONSHIPS);
	}

	private List<PurchaseType> GetNonIapPurchasesIn(Wallet.Currency currency)
	{
		var list = new List<PurchaseType>();
		foreach (KeyValuePair<PurchaseType, NonIapPurchaseData> pair in nonIapDict)
		{
			if (pair.Value.currency == currency)
			{
				list.Add(pair.Key);
			}
		}
		return list;
	}
}
