/*
 * Draws the top bar's three resource counters as rows of digit sprites rather than text. Awake
 * picks the first counter's icon (points when showChamps is set, hearts otherwise), sets the coin
 * and gem icons, and wires buyBtns[0] to BuyDiamond. Each OnEnable calls ReNew, which reads the
 * balances from GameState and passes each one as a string to SetAmount. SetAmount keeps the last
 * string per counter in the have* fields and rebuilds a counter only when its string changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SetTopBar : MonoBehaviour {
	
	public Image strength;
	
	public Image coin;
	
	public Image diamond;
	
	public Sprite[] numbers;
	
	public GameObject strengthAmount;
	
	public GameObject coinAmount;
	
	public GameObject diamondAmount;
	
	public GameObject numberObj;

	public Button[] buyBtns;

	/// <summary>
	/// These start empty, and a number's ToString is never empty, so the first ReNew always draws
	/// every counter.
	/// </summary>
	private string haveStrength = string.Empty;
	
	private string haveCoin = string.Empty;
	
	private string haveDiamond = string.Empty;

	public bool showChamps;



	private void Awake ()
	{
		if (this.showChamps)
		{
			this.strength.sprite = SceneSingleton<UI_SpritesManager>.Instance.GetResourceSprite(ResourceType.POINTS);
			this.buyBtns[2].gameObject.SetActive(false);
		}
		else
		{
			this.strength.sprite = SceneSingleton<UI_SpritesManager>.Instance.GetResourceSprite(ResourceType.HEARTS);
			this.buyBtns[2].gameObject.SetActive(false);
		}
		this.coin.sprite = SceneSingleton<UI_SpritesManager>.Instance.GetCurrencySprite (Wallet.Currency.COINS);
		this.diamond.sprite = SceneSingleton<UI_SpritesManager>.Instance.GetCurrencySprite (Wallet.Currency.GEMS);
		
		this.buyBtns [0].onClick.AddListener((UnityEngine.Events.UnityAction)(() =>
		                                                                      {
			this.BuyDiamond();
		}));
		this.buyBtns [1].gameObject.SetActive (false);
	}
	
	private void OnEnable ()
	{
		this.ReNew ();
	}
	
	public void ReNew ()
	{
		if (this.showChamps)
		{
			this.SetAmount (UI_SetTopBar.Type.points, Singleton<GameState>.Instance.Wallet.GetBalanceForCurrency(Wallet.Currency.POINTS).ToString());
		}
		else
		{
			this.SetAmount (UI_SetTopBar.Type.strength, Singleton<GameState>.Instance.GameTickets.CurrentAmountInStorage.ToString());
		}
		this.SetAmount (UI_SetTopBar.Type.coins, Singleton<GameState>.Instance.Wallet.GetBalanceForCurrency(Wallet.Currency.COINS).ToString());
		this.SetAmount (UI_SetTopBar.Type.gems, Singleton<GameState>.Instance.Wallet.GetBalanceForCurrency(Wallet.Currency.GEMS).ToString());
	}

	private void SetAmount(UI_SetTopBar.Type type, string amount)
	{
		GameObject _targetBar = null;
		switch (type)
		{
		// Strength, champs and points all share the first counter and its cached string.
		case UI_SetTopBar.Type.strength:
		case UI_SetTopBar.Type.champs:
		case Type.points:
			if (this.haveStrength.Equals(amount))
			{
				return;
			}
			this.haveStrength = amount;
			_targetBar = this.strengthAmount;
			break;
		case UI_SetTopBar.Type.coins:
			if (this.haveCoin.Equals(amount))
			{
				return;
			}
			this.haveCoin = amount;
			_targetBar = this.coinAmount;
			break;
		case UI_SetTopBar.Type.gems:
			if (this.haveDiamond.Equals(amount))
			{
				return;
			}
			this.haveDiamond = amount;
			_targetBar = this.diamondAmount;
			break;
		}
		// GetComponentsInChildren includes the bar's own Transform at index 0, so the loop starts
		// at 1 and destroys only the old digit objects.
		Transform[] _children = _targetBar.GetComponentsInChildren<Transform>();
		for (int i = 1; i < _children.Length; i++)
		{
			Destroy(_children[i].gameObject);
		}
		// Strings longer than seven characters are capped; for example, a balance of 12345678 is
		// drawn as seven 9 digits.
		if (amount.Length > 7)
		{
			amount = "9999999";
		}
		for (int j = 0; j < amount.Length; j++)
		{
			// One numberObj clone is made per character, and the digit's value indexes numbers, so
			// a '3' shows numbers[3]; numbers therefore needs a sprite for each digit from 0 to 9.
			GameObject digit = Instantiate(this.numberObj);
			Image image = digit.GetComponentInChildren<Image>();
			image.sprite = this.numbers[int.Parse(amount[j].ToString())];
			digit.transform.SetParent(_targetBar.transform);
			Utility.ResetRectTransform(digit);
			digit.SetActive(true);
		}
	}

	public void BuyStrength()
	{
		SceneSingleton<UIManage>.Instance.OpenStrengthBuyView ();
	}

	public void BuyCoin()
	{
		SceneSingleton<UIManage>.Instance.OpenCoinsBuyView();
	}

	public void BuyDiamond()
	{
		SceneSingleton<UIManage>.Instance.OpenGemShop ();
	}

	private enum Type
	{
		strength,
		coins,
		gems,
		lolipop,
		champs,
		points
	}
}
