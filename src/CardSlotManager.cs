/*
 * Records, per card id, whether its card slot is opened and which ids count as its unlocks, and
 * answers whether a slot has at least three unlocks. Entries are created on first write by
 * SetEntryOpened or SetUnlocks, with the other field left closed or null. Slot visibility is read
 * from a meta event counter rather than stored here.
 */
using System.Collections.Generic;
using Weldarix.JSON;

public class CardSlotManager
{
  public class CardSlotEntry
  {
    public CardSlotEntry(string cardId, bool isOpen, List<string> unlocks)
    {
      CardId = cardId;
      IsOpened = isOpen;
      Unlocks = unlocks;
    }

    public string CardId { get; private set; }
    public bool IsOpened { get; set; }
    public List<string> Unlocks { get; set; }
  }

  private const int RequiredUnlockCount = 3;
  // 먼저 카드슬롯의 존재를 보여주어야하는지 판단 플래그
  private const string CardSlotManagerShowSlotsToPlayerMetaEvent = "CardSlotManager_SlotsVisibleToPlayer";

  private Dictionary<string, CardSlotEntry> cardSlotEntries = new Dictionary<string, CardSlotEntry>();

  public int RequiredUnlocksCount
  {
    get { return RequiredUnlockCount; }
  }

  public void SetCardSlotsVisibleToPlayer()
  {
  }

  public bool AreCardSlotsVisibleToPlayer()
  {
    // Any value above 0 for the meta event counts as visible.
    return Singleton<GameController>.Instance.MetaEventsHandler.GetMetaEventData(CardSlotManagerShowSlotsToPlayerMetaEvent) > 0;
  }

  public CardSlotEntry GetSlotEntryForCardId(string cardId)
  {
    return cardSlotEntries.ContainsKey(cardId) ? cardSlotEntries[cardId] : null;
  }

  public void SetEntryOpened(string id, bool opened)
  {
    CardSlotEntry entry = GetSlotEntryForCardId(id);
    if (entry == null)
    {
      SetEntry(new CardSlotEntry(id, opened, null));
    }
    else
    {
      entry.IsOpened = opened;
    }
  }

  public void SetUnlocks(string id, List<string> unlockers)
  {
    CardSlotEntry entry = GetSlotEntryForCardId(id);
    if (entry == null)
    {
      SetEntry(new CardSlotEntry(id, false, unlockers));
    }
    else
    {
      entry.Unlocks = unlockers;
    }
  }

  public bool IsSlotOpenedForCard(string cardId)
  {
    CardSlotEntry entry = GetSlotEntryForCardId(cardId);
    return entry != null && entry.IsOpened;
  }

  public bool DoesCardSlotHaveEnoughUnlocks(string cardId)
  {
    CardSlotEntry entry = GetSlotEntryForCardId(cardId);
    if (entry == null)
    {
      return false;
    }

    int unlockerCount = 0;
    // A null unlock list counts as zero, so an entry with 2 unlocks or none answers false and one
    // with 3 answers true.
    if (entry.Unlocks != null)
    {
      unlockerCount = entry.Unlocks.Count;
    }
    return unlockerCount >= RequiredUnlocksCount;
  }

  public void ClearAllUnlocks()
  {
    foreach (var pair in cardSlotEntries)
    {
      // Entries and their opened state remain; only the unlock lists are reset.
      pair.Value.Unlocks = null;
    }
  }

  public void SetEntry(CardSlotEntry entry)
  {
    // Replaces any entry already stored under the same CardId.
    cardSlotEntries[entry.CardId] = entry;
  }

  public void ClearEntries()
  {
    cardSlotEntries.Clear();
  }
}
