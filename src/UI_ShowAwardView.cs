/*
 * Shows a list of granted rewards as a row of item prefabs and runs a callback when the view is
 * closed. SetView stores the list, destroys the previously spawned items, hides the card tip, and
 * then calls InitView. InitView builds one showAttachmentItem clone per reward and picks its icon
 * and label by resource type. The callback is stored after the items are built, and CloseView
 * invokes it after UIManage hides the view. Each time the view is enabled, appearAudio plays once.
 */
using FMODUnity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ShowAwardView : SceneSingleton<UI_ShowAwardView>
{
	public GameObject showAttachmentView;

	public GameObject showAttachmentObj;

	public GameObject showAttachmentItem;

    public GameObject jdCardTipText;

	public Button closeShowAttachmentView;

	private List<ResourceContent> attachmentData;

    [EventRef]
    public string appearAudio;
    

	private Action closeCallback;

	/// <summary>
	/// This fixed size is applied to currency-style icons and to JDCARD. LOLIPOPS use the sprite's
	/// native size instead, and other types keep the prefab's size.
	/// </summary>
	private Vector2 resourceSize = new Vector2 (80f, 80f);

    private void OnEnable()
    {
        SoundManager<MenuSoundManager>.instance.PlaySoundOnce(this.appearAudio);
    }

    public void SetView(List<ResourceContent> attachmentData, Action callback)
	{
		this.attachmentData = attachmentData;
		Transform[] children = this.showAttachmentObj.GetComponentsInChildren<Transform>();
		// Index 0 is showAttachmentObj's own Transform, so only the spawned items are destroyed.
		for (int i = 1; i < children.Length; i++)
		{
			UnityEngine.Object.Destroy(children[i].gameObject);
		}
        this.jdCardTipText.SetActive(false);
        this.InitView ();
		closeCallback = callback;
	}

	private void InitView()
	{
		// With a null list the view stays empty, because SetView has already cleared the old
		// items.
		if (this.attachmentData == null)
		{
			return;
		}
		for (int i = 0; i < this.attachmentData.Count; i++)
		{
			GameObject itemObject = UnityEngine.Object.Instantiate<GameObject>(this.showAttachmentItem);
            itemObject.transform.SetParent(this.showAttachmentObj.transform);
            itemObject.SetActive(true);
            Utility.ResetRectTransform(itemObject);
            // The item prefab needs at least two images: images[0] is the icon or card background,
            // images[1] the card face, hidden for every other type.
            Image[] images = itemObject.GetComponentsInChildren<Image>();
			// The default label is "X" followed by the amount, so an amount of 5 gives "X5"; only
			// the JDCARD branch replaces it.
			string text = "X" + this.attachmentData[i].amount;
			// A type not listed here leaves the prefab's images as they are but still gets the
			// label.
			switch (this.attachmentData[i].type)
			{
			case ResourceType.HEARTS:
			case ResourceType.COINS:
			case ResourceType.GEMS:
			case ResourceType.POINTS:
			case ResourceType.CHAMPIONSHIPS:
				images[0].GetComponent<RectTransform>().sizeDelta = this.resourceSize;
				images[0].sprite = SceneSingleton<UI_SpritesManager>.Instance.GetResourceSprite(this.attachmentData[i].type);
				images[1].gameObject.SetActive(false);
				break;
			case ResourceType.CARDS:
			{
				// Cards are the only type that shows the second image: images[0] gets a background
				// chosen by card type and images[1] the card face.
				CardDefinition definitionForCardId = CardDefinitions.GetDefinitionForCardId(this.attachmentData[i].id);
				images[0].sprite = SceneSingleton<UI_SpritesManager>.Instance.GetBKSprite(definitionForCardId.Type, true, true);
				images[1].sprite = definitionForCardId.GetCardFace();
				images[1].gameObject.SetActive(true);
				break;
			}
			case ResourceType.CONSUMABLES:
			{
				ConsumableDefinition consumableDefinition = GameDatas.consumables.GetConsumableDefinition(this.attachmentData[i].id);
				images[0].sprite = consumableDefinition.默认图标;
				images[1].gameObject.SetActive(false);
				break;
			}
			case ResourceType.BOSS_FRAGS:
				images[0].sprite = SceneSingleton<UI_SpritesManager>.Instance.GetBossFragSprite(this.attachmentData[i].id);
				images[1].gameObject.SetActive(false);
				break;
			case ResourceType.LOLIPOPS:
				images[0].sprite = SceneSingleton<UI_SpritesManager>.Instance.GetResourceSprite(this.attachmentData[i].type);
				images[0].SetNativeSize();
				images[1].gameObject.SetActive(false);
				break;
			case ResourceType.JDCARD:
				images[0].GetComponent<RectTransform>().sizeDelta = this.resourceSize;
				images[0].sprite = SceneSingleton<UI_SpritesManager>.Instance.GetResourceSprite(this.attachmentData[i].type);
				images[1].gameObject.SetActive(false);
				// The JDCARD label puts the amount before a translated currency word. It also
				// shows jdCardTipText, which stays visible until the next SetView hides it.
				text = this.attachmentData[i].amount + Translatable.GetTranslation("UI.Common.Currency", false);
                this.jdCardTipText.SetActive(true);
                break;
			}
			// The label goes to the first Text component found in the item.
			itemObject.GetComponentInChildren<Text>().text = text;
		}
	}

	public void CloseView()
	{
		SceneSingleton<UIManage>.Instance.HideAward();
		if (this.closeCallback != null)
		{
			this.closeCallback();
		}
	}
}
