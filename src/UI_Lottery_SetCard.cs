/*
 * Fills one drawn-card slot from a card id. Cards in the Exp slot get the universal background,
 * title and face image, and all other cards get the normal ones. The name is translated, the
 * quality frame comes from the card type, and the light effect is on only for epic cards.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_Lottery_SetCard : MonoBehaviour
{
    public Sprite normalCardBk;
    public Sprite universalCardBk;
    public Image qualityBK;
    public Text nameText;
    public Button infoButton;
    public GameObject universalTittle;
    public GameObject cardImage;
    public GameObject cardImageUniversal;
    public GameObject Light;
    public Image cardbk;

    public UI_Lottery lottery;//还没有用
    public void SetCard(string cardID)
    {
        CardDefinition cardDef = CardDefinitions.GetDefinitionForCardId(cardID);
        // Only one of the two face images is active at a time, and the sprite is set on the one
        // being shown.
        if (cardDef.Slot ==CardDefinition.CardSlot.Exp)
        {
            universalTittle.SetActive(true);
            cardImage.SetActive(false);
            cardImageUniversal.SetActive(true);
            cardbk.sprite = universalCardBk;
            cardImageUniversal.GetComponent<Image>().sprite = cardDef.GetCardFace();
        }
        else
        {
            universalTittle.SetActive(false);
            cardImage.SetActive(true);
            cardImageUniversal.SetActive(false);
            cardbk.sprite = normalCardBk;
            cardImage.GetComponent<Image>().sprite = cardDef.GetCardFace();
        }
        nameText.text = Translatable.GetTranslation(CardDefinitions.GetDefinitionForCardId(cardID).Name, false);
        // The quality frame depends only on cardDef.Type; the two true arguments are fixed for
        // every card.
        qualityBK.sprite = SceneSingleton<UI_SpritesManager>.Instance.GetBKSprite(cardDef.Type, true, true);
       
        //add Light only epic
        bool isEpic = cardDef.Type == CardDefinition.CardType.Epic;
        Light.SetActive(isEpic);
    }
}
