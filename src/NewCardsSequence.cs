/*
 * Shows a freshly drawn set of cards. Each call clears the view's content, stops any earlier deal,
 * and starts a coroutine that adds one card per interval: a LotteryCardItem to the view and an
 * UnopenedCard in the content that the player taps open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deals the drawn cards into the card view one after another as unopened cards that the player
/// taps open.
/// </summary>
public class NewCardsSequence : MonoBehaviour
{
    public UnopenedCard unopenedCardPrefab;
    public CameraShakeController cameraShake;
    public float dealInterval = 0.2f;

    public void ShowCardOpenSequence(List<CardDefinition> cards, Action<UnopenedCard> cardOpened, Action<UnopenedCard> cardClicked)
    {
        ShowCards view = GetComponentInParent<ShowCards>();
        Transform content = view.content.transform;
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            Destroy(content.GetChild(i).gameObject);
        }
        // Stopping the previous deal keeps cards from an earlier call from landing in the cleared
        // view.
        StopAllCoroutines();
        StartCoroutine(DealCards(view, content, cards, cardOpened, cardClicked));
    }

    private IEnumerator DealCards(ShowCards view, Transform content, List<CardDefinition> cards, Action<UnopenedCard> cardOpened, Action<UnopenedCard> cardClicked)
    {
        foreach (CardDefinition def in cards)
        {
            LotteryCardItem item = Instantiate(view.cardItem);
            item.SetCard(def.ID);
            view.AddCard(item);
            UnopenedCard card = Instantiate(unopenedCardPrefab);
            card.transform.SetParent(content);
            Utility.ResetRectTransform(card.gameObject);
            // Callbacks are set before Setup and Show so they are in place when the card appears.
            card.CardOpenedCallback = cardOpened;
            card.CardClickedCallback = cardClicked;
            card.gameObject.SetActive(true);
            card.Setup(def, cameraShake, item);
            card.Show();
            // WaitForSeconds uses scaled time, and it also waits after the last card.
            yield return new WaitForSeconds(dealInterval);
        }
    }
}
