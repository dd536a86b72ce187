/*
 * Keeps the player's cards by id and, for each card slot type, the ids of cards that were added
 * with slot_open set. CardDealHandler.CardRead takes these groups through getNeedReadCards and
 * removes them with DeleteReadedCards once the server response passes its check. Upgrade checks
 * compare a card's fragments with the cost table entry for its type and level.
 */
using System;
using System.Collections.Generic;
using Weldarix.JSON;

public class CardManage
{
  private Dictionary<string, Card> allCard = new Dictionary<string, Card>();
  /// <summary>
  /// Filled only by AddCard when slot_open is true; UpdateCardSlotOpen leaves it untouched.
  /// </summary>
  private Dictionary<CardDefinition.CardSlot, List<string>> needOpenCardDict = new Dictionary<CardDefinition.CardSlot, List<string>>();

  public CardManage()
  {
  }

  public void InitCard()
  {
    allCard.Clear();
    needOpenCardDict.Clear();
  }

  public bool DoesCardEntryExist(string cardId)
  {
    return allCard.ContainsKey(cardId);
  }

  public void AddCard(string id, int lv, int frags, bool slot_open)
  {
    // An id already present keeps its first level, fragments and slot flag; later values are
    // ignored.
    if (allCard.ContainsKey(id))
    {
      return;
    }

    allCard.Add(id, new Card(id, lv, frags, slot_open));
    if (slot_open)
    {
      CardDefinition.CardSlot cardSlot = GameDatas.cards.GetCardDefinition(id).Slot;
      if (needOpenCardDict.ContainsKey(cardSlot))
      {
        needOpenCardDict[cardSlot].Add(id);
      }
      else
      {
        needOpenCardDict[cardSlot] = new List<string> { id };
      }
    }
  }

  public void AddCard(List<string> ids)
  {
    foreach (string id in ids)
    {
    }
  }

  public void CardUpgroud(string id, int lv, int frags)
  {
    // id must already be in allCard, because the indexer throws KeyNotFoundException otherwise.
    allCard[id].cardLv = lv;
    allCard[id].frags = frags;

    // The event name joins id and level, so id X at level 3 gives X_3.
    SceneSingleton<WeldarixAnalytics>.Instance.CardEvent(id + "_" + lv.ToString(), false, "cardUpgrade");
  }

  public List<Card> GetAllCard()
  {
    List<Card> cards = new List<Card>();
    foreach (KeyValuePair<string, Card> pair in allCard)
    {
      cards.Add(pair.Value);
    }

    return cards;
  }

  public Card GetCard(string id)
  {
    return allCard.ContainsKey(id) ? allCard[id] : null;
  }

  public int GetCardLevel(string id)
  {
    return allCard.ContainsKey(id) ? allCard[id].cardLv : 0;
  }

  /// <summary>
  /// Unknown ids log an error and fall back to Pet, so callers still get a slot.
  /// </summary>
  private CardDefinition.CardSlot cardListIdToType(int listId)
  {
    switch (listId)
    {
      case 0: return CardDefinition.CardSlot.Pet;
      case 1: return CardDefinition.CardSlot.Item;
      case 2: return CardDefinition.CardSlot.Mount;
      default:
        DebugUtil.Error("cardListId To Type ERROR: ListId = " + listId);
        return CardDefinition.CardSlot.Pet;
    }
  }

  public void UpdateCardSlotOpen(string cardid)
  {
    if (!allCard.ContainsKey(cardid))
    {
      return;
    }
    allCard[cardid].slot_open = false;
  }

  public List<string> getNeedReadCards(int listId)
  {
    // listId: 0-Pet, 1-Item, 2-Mount, 3-전체
    if (listId == 3)
    {
      List<string> result = new List<string>();
      foreach (KeyValuePair<CardDefinition.CardSlot, List<string>> pair in needOpenCardDict)
      {
        result.AddRange(pair.Value);
      }
      return result;
    }
    else
    {
      CardDefinition.CardSlot cardSlot = cardListIdToType(listId);
      // Returns the stored list itself, so callers share it and see later additions.
      return needOpenCardDict.ContainsKey(cardSlot) ? needOpenCardDict[cardSlot] : null;
    }
  }

  public void DeleteReadedCards(int listId)
  {
    if (listId == 3)
    {
      // listId 3 drops every slot group at once.
      needOpenCardDict.Clear();
      return;
    }

    CardDefinition.CardSlot cardSlot = cardListIdToType(listId);
    if (needOpenCardDict.ContainsKey(cardSlot))
    {
      needOpenCardDict.Remove(cardSlot);
    }
  }

  public bool CanUpGrade(string cardId)
  {
    Card card = GetCard(cardId);
    if (card == null)
    {
      return false;
    }

    CardDefinition def = GameDatas.cards.GetCardDefinition(cardId);
    // The cost depends on the card type and current level; a null cost list means no upgrade is
    // offered.
    List<int> upgradeCost = GameDatas.cards.GetCardUpgradeCost(def.Type, card.cardLv);
    if (UtilityFunctions.IsNull(upgradeCost))
    {
      return false;
    }
    // Only the first cost entry is checked against fragments: a cost of 10 with 9 frags gives
    // false, and with 10 frags gives true.
    if (upgradeCost[0] > card.frags)
    {
      return false;
    }
    return true;
  }

  public Card CanAnyCardUpgrade()
  {
    // Returns the first upgradeable card in dictionary enumeration order, or null if there is
    // none.
    foreach (KeyValuePair<string, Card> pair in allCard)
    {
      if (CanUpGrade(pair.Key))
        return pair.Value;
    }
    return null;
  }

  public class Card
  {
    public string cardId;
    public int cardLv;
    public float frags;
    public bool slot_open;

    public Card(string id, int lv, int frags, bool slot_open)
    {
      cardId = id;
      cardLv = lv;
      this.frags = frags;
      this.slot_open = slot_open;
    }
  }
}
