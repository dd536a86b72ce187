/*
 * GamePurchaseDefinitions is an editor asset with five tables: non-IAP price points, IAP store
 * identifiers, purchase contents, subscription durations and subscription contents. The runtime
 * classes hold a name plus a list of ResourceContent. Subclasses add a cost and currency, a
 * subscription period, or store identifiers and an icon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

[CreateAssetMenu(fileName = "purchase", menuName = "Weldarix2/Purchase", order = 5)]
public class GamePurchaseDefinitions : ScriptableObject
{
	[ObtaRa.Table(typeof(GameNonIapDefinition))]
	public GameNonIapTable 非IAP计费点;
	[ObtaRa.Table(typeof(GameIapDefinition))]
	public GameIapTable IAP计费点;
	[ObtaRa.Table(typeof(GamePurchaseDefinition))]
	public GamePurchaseTable 商品信息;

	[ObtaRa.Table(typeof(GameSubscription))]
	public GameSubscriptionTable 订阅类计费点;
	/// <summary>
	/// Shares the GamePurchaseTable row type with 商品信息, so subscription contents use the same
	/// columns as ordinary purchase contents.
	/// </summary>
	[ObtaRa.Table(typeof(GamePurchaseDefinition))]
	public GamePurchaseTable 订阅类商品信息;

	[System.Serializable]
	public class GameNonIapDefinition
	{
		public PurchaseType 商品ID;
		public Wallet.Currency 货币类型;
		public int 价格;
	}
	[System.Serializable]
	public class GameNonIapTable : ObtaRa.DataTable<GameNonIapDefinition> { }

	[System.Serializable]
	public class GameIapDefinition
	{
		public PurchaseType 商品ID;
		public string appleIapId;
		public string googleIapId;
		public string 名字Key值;
		public Sprite 商品图标;
	}
	[System.Serializable]
	public class GameIapTable : ObtaRa.DataTable<GameIapDefinition> { }


	[System.Serializable]
	public class GamePurchaseDefinition
	{
		public PurchaseType 商品ID;
		public ResourceType 内容类型;
		public string 内容ID;
		public int 数量;
	}
	[System.Serializable]
	public class GamePurchaseTable : ObtaRa.DataTable<GamePurchaseDefinition> { }


	[System.Serializable]
	public class GameSubscription
	{
		public PurchaseType 商品ID;
		public int 订阅时长;
	}
	[System.Serializable]
	public class GameSubscriptionTable : ObtaRa.DataTable<GameSubscription> { }
}

public class ResourceContent
{
	public ResourceType type;
	public string id;
	/// <summary>
	/// Float, while the table rows store int amounts; the int values widen implicitly when passed
	/// to the three-argument constructor.
	/// </summary>
	public float amount;

	/// <summary>
	/// Leaves type at its enum default, id null and amount 0 for callers that fill the fields
	/// afterwards.
	/// </summary>
	public ResourceContent()
	{

	}

	public ResourceContent(ResourceType Type, string Id, float Amount)
	{
		type = Type;
		id = Id;
		amount = Amount;
	}
}

public class PurchaseData
{
	public string name;
	public List<ResourceContent> contents;

	public PurchaseData(string name)
	{
		this.name = name;
		// Starts with an empty list, so callers can add contents without checking for null.
		contents = new List<ResourceContent>();
	}
}

public class SubscriptData : PurchaseData
{
	public int period;
	public SubscriptData(string name, int period) : base(name)
	{
		this.period = period;
	}
}

public class NonIapPurchaseData : PurchaseData
{
	public int cost;
	public Wallet.Currency currency;

	public NonIapPurchaseData(string name, int cost, Wallet.Currency currency) : base(name)
	{
		this.cost = cost;
		this.currency = currency;
	}
}

public class IapPurchaseData : PurchaseData
{
	public IapPurchaseData(string name, string appleId, string googleId, string nameKey, Sprite icon) : base(name)
	{
		this.appleIapId = appleId;
		this.googleIapId = googleId;
		this.chId = nameKey;
		this.productIcon = icon;
	}

	public string appleIapId { get; set; }
	public string googleIapId { get; set; }
	/// <summary>
	/// Not set by the constructor; it stays null until something assigns it.
	/// </summary>
	public string PriceString { get; set; }
	/// <summary>
	/// Filled from the nameKey argument; the private setter fixes it after construction.
	/// </summary>
	public string chId { get; private set; }
	public Sprite productIcon { get; private set; }
}
