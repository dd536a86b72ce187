// Unity's part: the boot scene and the menu scene, built in code. Art is blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class MenuScenes
{
    public const string BootSceneName = "Boot";

    /// <summary>The menu's screen templates: UIManage's field, the template's name, the screen's component (null for a plain one).</summary>
    static readonly (string field, string name, Type type)[] Screens =
    {
        ("fitCardPrefab", "FitCards", typeof(FitCards)),
        ("TaskPrefab", "Task", typeof(TaskUI)),
        ("checkPointsReadyPrefab", "CheckpointsReady", typeof(UI_CheckpointsReady)),
        ("GameBalancePrefab", "GameBalance", typeof(UI_GameBalance)),
        ("chooseLevelPrefab", "ChooseLevel", typeof(UI_ChooseLevel)),
        ("lotteryPrefab", "Lottery", typeof(UI_Lottery)),
        ("ladderPrefab", "Ladder", typeof(UI_Ladder)),
        ("ladder_shopPrefab", "LadderShop", typeof(UI_Laddder_shop)),
        ("rankingPrefab", "Ranking", typeof(UI_Ranking)),
        ("mailPrefab", "Mail", typeof(UI_Mail)),
        ("achievementPanelPrefab", "Achievements", typeof(AchievementList)),
        ("dailyGiftPrefab", "DailyGift", typeof(UI_DailyGift)),
        ("renamePrefab", "Rename", typeof(RenameView)),
        ("setPlayerIconPrefab", "PlayerAvatar", typeof(SetPlayerAvatarPanel)),
        ("chooseCardsPrefab", "ChooseCards", typeof(UI_ChooseCards)),
        ("chooseMatchPrefab", "ChooseMatch", typeof(UI_MatchPanel)),
        ("matchShopPrefab", "MatchShop", typeof(UI_Laddder_shop)),
        ("endlessTimingRankPrefab", "EndlessTimingRank", typeof(UI_EndlessTimingRank)),
        ("pormptBoxPrefab", "PromptBox", typeof(UI_promptBox)),
        ("showAwarPrefab", "ShowAward", typeof(UI_ShowAwardView)),
        ("tutorialUIPrefab", "Tutorial", typeof(TutorialUI)),
        ("upGradePlayerPrefab", "UpGradePlayer", typeof(UI_UpGradePlayer)),
        ("upLevelPlayerPrefab", "UpLevelPlayer", typeof(UI_UpLevelPlayer)),
        ("uplevelSuccessPrefab", "UpLevelSuccess", typeof(UI_UpLevelSuccess)),
        ("consumableShopPrefab", "ConsumableShop", typeof(UI_CheckpointsReady_SetItem_SetBuyWindow)),
        ("strengthBuyViewPrefab", "StrengthBuy", typeof(StrengthBuyView)),
        ("ladder_recordPrefab", "LadderRecord", typeof(UI_Ladder_Record)),
        ("noticePrefab", "Notice", typeof(UI_Notice)),
        ("showCardsPrefab", "ShowCards", typeof(ShowCards)),
        ("cardMsgViewPrefab", "CardMsg", typeof(CardMsgView)),
        ("selectBossViewPrefab", "SelectBoss", typeof(SelectBoss)),
        ("adRewardPrefab", "AdReward", null),
        ("settingViewPrefab", "Setting", typeof(SettingView)),
        ("ladderDetailPrefab", "LadderDetail", typeof(UI_DetailInfo)),
        ("coinsBuyViewPrefab", "CoinsBuy", null),
        ("playerInfoPrefab", "PlayerInfo", typeof(UI_PlayerInfo)),
        ("gemShopPrefab", "GemShop", typeof(GemShopPanel)),
        ("fingerAnimationPrefab", "FingerAnimation", null),
        ("levelStarBoxPrefab", "StarBox", typeof(UI_StarBox)),
        ("hintViewPrefab", "Hint", typeof(UI_HintView)),
        ("moreGameViewPrefab", "MoreGame", typeof(UI_MoreGameView)),
        ("specialGiftViewPrefab", "SpecialGift", typeof(UI_SpecialGiftView)),
        ("coinsGiftViewPrefab", "CoinsGift", typeof(UI_CoinsGiftView)),
        ("cardGiftViewPrefab", "CardGift", typeof(UI_CardGiftView)),
        ("monthCardViewPrefab", "MonthCard", typeof(UI_MonthCardView)),
        ("childrenDayGiftPrefab", "ChildrenDayGift", typeof(UI_ChildrenDayGiftView)),
        ("endlessRankViewPrefab", "EndlessRank", typeof(UI_EndlessRank)),
        ("signinPrefab", "Signin", typeof(SigninPanel)),
        ("cdkeyPrefab", "Cdkey", typeof(UI_CdkeyPanel)),
        ("activityPrefab", "Activity", null),
        ("setSecretPrefab", "SetSecret", typeof(SetSecretView)),
    };

    /// <summary>The menu's tutorial sequences, in the scene's order (which of several ready ones runs first).</summary>
    static readonly Type[] Tutorials =
    {
        typeof(TutorialSequenceGetFirstCard), typeof(TutorialSequenceChooseFirstLevel), typeof(TutorialSequenceEquipFirstCard),
        typeof(TutorialSequenceStartFirstLevel), typeof(TutorialSequenceStartSecondLevel), typeof(TutorialSequenceMissionPanel),
        typeof(TutorialSequenceLevelChoose), typeof(TutorialSequenceStartThirdLevel), typeof(TutorialSequenceIndoorCutscene),
        typeof(TutorialSequencePlayCutsceneInLevels), typeof(TutorialSequenceUnlockPvP), typeof(TutorialSequenceRename),
        typeof(TutorialSequenceSetDefense), typeof(TutorialSequenceFirstPvPBattle), typeof(TutorialSequencePvPShop),
    };

    /// <summary>The first scene: what lives for the whole run (loading overlay, fade, sprites), then the login.</summary>
    public static void BuildBoot()
    {
        // The overlay root holds the loading view and the fade, and it is the only object this
        // method passes to DontDestroyOnLoad, so it and its children stay when later scenes load.
        // The sprites root below is not passed to it here.
        GameObject persistent = Blank.Root("Overlay", true);
        UnityEngine.Object.DontDestroyOnLoad(persistent);
        Loading loading = Blank.Add<Loading>("Loading", persistent.transform);
        // The loading view and the fade image both start hidden, so neither shows on the first
        // frame of the boot scene.
        loading.loadingView.SetActive(false);
        FadingCanvas fading = Blank.Add<FadingCanvas>("FadingCanvas", persistent.transform);
        fading.fadeImage.gameObject.SetActive(false);

        GameObject sprites = Blank.Root("SpritesManager", false);
        UI_SpritesManager manager = sprites.AddComponent<UI_SpritesManager>();
        // The sprite tables are filled while the method still holds the root and before the
        // activation step below, so the manager already has every table when its object is
        // switched on.
        FillSprites(manager);

        // Activation comes after all setup, so a component on a root that was still inactive runs
        // Awake and OnEnable with its fields already set.
        persistent.SetActive(true);
        sprites.SetActive(true);
        // Boot is called only once the overlay and the sprite manager exist and are active.
        Singleton<GameController>.Instance.Boot();
    }

    /// <summary>Blank sprites for every key the sprite tables are looked up by.</summary>
    static void FillSprites(UI_SpritesManager manager)
    {
        // Reflection reads the manager's public and non-public instance fields, and each field is
        // filled according to its type. Fields of any type the branches don't handle are left for
        // Blank.Fill below.
        foreach (FieldInfo f in typeof(UI_SpritesManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
        {
            Type t = f.FieldType;
            if (t == typeof(Sprite[]))
            {
                // Every Sprite[] field gets six separate blank sprites, whatever the field is
                // called.
                f.SetValue(manager, Sprites(6));
            }
            else if (t == typeof(Color[]))
            {
                // Every Color[] field gets three white entries.
                f.SetValue(manager, new[] { Color.white, Color.white, Color.white });
            }
            else if (t == typeof(UI_SpritesManager.CrossPromoAppSprite[]))
            {
                // A picture for each game of the more-games table, by its app id.
                f.SetValue(manager, ConfigurationLoader.Load<MoreGameDefinition>("moreGames").more.rows.ConvertAll(g =>
                    new UI_SpritesManager.CrossPromoAppSprite { AppId = g.App_Id, contentSprite = new Sprite(), btnSprite = new Sprite() }).ToArray());
            }
            else if (t.IsArray && t.GetElementType().IsValueType && !t.GetElementType().IsPrimitive)
            {
                // Only arrays whose elements are non-primitive value types reach this branch. The
                // cross-promo table is tested earlier, so it never comes here, and arrays of
                // primitives or classes are not touched by this loop.
                f.SetValue(manager, PerKey(t.GetElementType()));
            }
        }
        // Blank.Fill runs after the reflective pass, so it meets every array above already
        // assigned.
        Blank.Fill(manager);
    }

    /// <summary>One entry for each value of the entry's enum key, with blank sprites.</summary>
    static Array PerKey(Type entry)
    {
        // The key is the first public field of the entry type whose type is an enum. With no such
        // field, values is an empty int array, the loop never runs, key is never used, and an
        // empty array of the entry type is returned.
        FieldInfo key = Array.Find(entry.GetFields(), f => f.FieldType.IsEnum);
        Array values = key == null ? Array.CreateInstance(typeof(int), 0) : Enum.GetValues(key.FieldType);
        // Example: a key enum with four members gives four entries, each holding one member, in
        // the order Enum.GetValues returns them (sorted by underlying value).
        Array entries = Array.CreateInstance(entry, values.Length);
        for (int i = 0; i < values.Length; i++)
        {
            // Activator gives back the struct boxed. Its fields are set on that box, and SetValue
            // then copies the finished box into the array, so every field has to be set before the
            // store; a change made afterwards would not reach the array element.
            object e = Activator.CreateInstance(entry);
            key.SetValue(e, values.GetValue(i));
            foreach (FieldInfo f in entry.GetFields())
            {
                // Each Sprite field gets one blank sprite and each Sprite[] field gets three;
                // fields of other types keep their default values.
                if (f.FieldType == typeof(Sprite))
                {
                    f.SetValue(e, new Sprite());
                }
                else if (f.FieldType == typeof(Sprite[]))
                {
                    f.SetValue(e, Sprites(3));
                }
            }
            entries.SetValue(e, i);
        }
        return entries;
    }

    /// <summary>
    /// Each slot gets its own new blank sprite, and a count of zero gives an empty array.
    /// </summary>
    static Sprite[] Sprites(int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new Sprite();
        }
        return sprites;
    }

    /// <summary>The menu: the camera, UIManage's canvas with its layers and screen templates, the back key and the music.</summary>
    public static void BuildMenu()
    {
        // Blank.Templates and Blank.Shape are static settings of Blank that hold only for this
        // build. Setup parents its helper templates under Blank.Templates, and Parts is handed to
        // Blank as a delegate instead of being called here. Both are set back to null before the
        // method returns.
        GameObject templates = Blank.Root("Prefabs", true);
        Blank.Templates = templates.transform;
        Blank.Shape = Parts;

        GameObject camera = Blank.Root("Main Camera", false);
        // The MainCamera tag makes this the camera that Camera.main returns.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographic = true;

        // The main menu's type and every screen type in the table go into Blank.NotMade before any
        // screen object is created below. The three rows with a null type add nothing, and
        // UI_Laddder_shop is added once for each of its two rows.
        Blank.NotMade.Add(typeof(UI_MainMenu));
        foreach ((string field, string name, Type type) in Screens)
        {
            if (type != null)
            {
                Blank.NotMade.Add(type);
            }
        }
        GameObject canvas = Blank.Root("Canvas", true);
        canvas.AddComponent<CanvasScaler>();
        // UIManage sits on the canvas. Its windows and canvas2 containers are assigned before the
        // screen loop and before Blank.Fill(ui). The retry, Facebook and social panels below are
        // parented under canvas2, so canvas2 has to exist first.
        UIManage ui = canvas.AddComponent<UIManage>();
        ui.windows = Blank.Object("windows", canvas.transform).transform;
        ui.canvas2 = Blank.Object("canvas2", canvas.transform).transform;
        // Each table row becomes one object under the templates root, named after the row. Rows
        // with a null type stay plain objects with no component and skip Setup.
        foreach ((string field, string name, Type type) in Screens)
        {
            GameObject screen = Blank.Object(name, templates.transform);
            if (type != null)
            {
                // Setup finishes the component before Blank.Set hands the object to UIManage.
                Setup(screen.AddComponent(type));
            }
            // The UIManage field is looked up by the row's string, so the string must match the
            // field's name exactly as spelled, for example pormptBoxPrefab or showAwarPrefab.
            Blank.Set(ui, field, screen);
        }
        // The main menu is not a row of the table. Its template is built separately and set under
        // its own field name.
        Blank.Set(ui, "mainMenuPrefab", MainMenuTemplate());
        RetryPanel retry = Blank.Add<RetryPanel>("RetryPanel", ui.canvas2);
        // The retry panel is created under canvas2 and hidden right away.
        retry.gameObject.SetActive(false);
        // Blank.Fill(ui) runs after every Set call above, once all screen fields and the main menu
        // template are in place.
        Blank.Fill(ui);
        Blank.Add<FacebookTest>("FacebookTest", ui.canvas2);
        SocialPanel social = Blank.Add<SocialPanel>("SocialPanel", ui.canvas2);
        // The social panel's bind-confirm and screen-share objects are fetched by field name and
        // start hidden.
        Blank.Get<GameObject>(social, "bindConfirmPanel").SetActive(false);
        Blank.Get<GameObject>(social, "ScreenSharePanel").SetActive(false);

        GameObject back = Blank.Root("BackButtonManager", false);
        back.AddComponent<BackButtonManager>();
        GameObject sound = Blank.Root("MenuSoundManager", false);
        // The menu sound manager is filled as soon as it is added. Like the back button root, its
        // object is activated only at the end.
        Blank.Fill(sound.AddComponent<MenuSoundManager>());

        GameObject tutorials = Blank.Root("Tutorials", false);
        foreach (Type sequence in Tutorials)
        {
            // Each tutorial type gets its own child, named by the type's Name and created in the
            // array's order, with its component filled.
            Blank.Fill(Blank.Object(sequence.Name, tutorials.transform).AddComponent(sequence));
        }
        // The comic both cutscene tutorials load by name.
        tutorials.GetComponentInChildren<TutorialSequenceIndoorCutscene>(true).cutscenePlayerName = "Comic";
        // Both lookups pass includeInactive true, so they find the sequences even while the
        // tutorials root or its children are inactive.
        tutorials.GetComponentInChildren<TutorialSequencePlayCutsceneInLevels>(true).cutscenePlayerName = "Comic";
        // The resource is registered under "cutscene/" plus the same name given to both sequences,
        // so changing the name means changing all three strings together.
        TestLoop.RegisterResource("cutscene/Comic", Blank.Prefab<CutscenePlayer>("Comic").gameObject);

        // The build-time settings are cleared before anything is activated, so nothing activated
        // below sees them.
        Blank.Templates = null;
        Blank.Shape = null;
        // Activation comes last, after all fields and children are set. The templates root is not
        // activated in this method.
        camera.SetActive(true);
        back.SetActive(true);
        sound.SetActive(true);
        canvas.SetActive(true);
        tutorials.SetActive(true);
    }

    /// <summary>What a screen's behaviour needs beyond blank fields.</summary>
    static void Setup(Component screen)
    {
        // Setup runs once for each typed row of the screen table. The checks below are separate
        // ifs, not an else-if chain, so a component that matches several types gets every matching
        // block, and Blank.Fill runs last on every screen.
        SigninPanel signin = screen as SigninPanel;
        if (signin != null)
        {
            // One cell for each day of the sign-in table.
            signin.currentEntries = new SigninEntry[System.Linq.Enumerable.Count(GameDatas.signinGifts.GetSigninRewards())];
            // The array is as long as the number of sign-in rewards. With seven rewards the
            // children are day1 to day7; with none, the array is empty and no child is made.
            for (int i = 0; i < signin.currentEntries.Length; i++)
            {
                signin.currentEntries[i] = Blank.Add<SigninEntry>("day" + (i + 1), screen.transform);
                // Each day cell gets its own set of digit sprites.
                signin.currentEntries[i].numberSprites = Blank.Digits();
            }
        }
        UI_ChooseLevel levels = screen as UI_ChooseLevel;
        if (levels != null)
        {
            // There are exactly six level buttons, level1 to level6, each with Image and Button
            // and a "label" child that carries Text.
            levels.sixLevelBtnGameObject = new Transform[6];
            for (int i = 0; i < levels.sixLevelBtnGameObject.Length; i++)
            {
                GameObject button = Blank.Object("level" + (i + 1), screen.transform, typeof(Image), typeof(Button));
                Blank.Object("label", button.transform, typeof(Text));
                levels.sixLevelBtnGameObject[i] = button.transform;
            }
            // The map chests' dialog, shown by a chest's tap.
            levels.rewardsView = Blank.Object("GetRewardsView", screen.transform).AddComponent<GetRewardsView>();
            // The rewards dialog keeps a back reference to the level screen that owns it.
            levels.rewardsView.chooselevel = levels;
            // The reward entity is created under the shared templates root, not under the screen,
            // and gets an "amount" Text child. It depends on Blank.Templates having been set by
            // BuildMenu.
            levels.rewardsView.rewardEntity = Blank.Object("rewardEntity", Blank.Templates);
            Blank.Child(levels.rewardsView.rewardEntity.transform, "amount", typeof(Text));
            Blank.Fill(levels.rewardsView);
            // The dialog is filled first and then hidden.
            levels.rewardsView.gameObject.SetActive(false);
        }
        UI_CheckpointsReady ready = screen as UI_CheckpointsReady;
        if (ready != null)
        {
            // The checkpoint screen gets a card template and three page buttons, page1 to page3,
            // each with Image and Button.
            ready.cardPrefab = Blank.Prefab<CardUI>("Card").gameObject;
            ready.bagPageButtons = new GameObject[3];
            for (int i = 0; i < ready.bagPageButtons.Length; i++)
            {
                ready.bagPageButtons[i] = Blank.Object("page" + (i + 1), screen.transform, typeof(Image), typeof(Button));
            }
        }
        GemShopPanel shop = screen as GemShopPanel;
        if (shop != null)
        {
            shop.ItemEntity = Blank.Prefab<GemShopEntity>("ItemEntity");
        }
        UI_ChooseCards collection = screen as UI_ChooseCards;
        if (collection != null)
        {
            // The card collection's card template also gets a UIFadOutEntity, filled straight
            // away.
            collection.cardsPrefab = Blank.Prefab<CardUI>("Card").gameObject;
            Blank.Fill(collection.cardsPrefab.AddComponent<UIFadOutEntity>());
        }
        UI_PlayerInfo info = screen as UI_PlayerInfo;
        if (info != null)
        {
            // There are three skill rows, skill1 to skill3, each a UI_SetPlayerInfo_Skill; the
            // array holds their GameObjects, not the components.
            info.playerSkill = new GameObject[3];
            for (int i = 0; i < info.playerSkill.Length; i++)
            {
                info.playerSkill[i] = Blank.Add<UI_SetPlayerInfo_Skill>("skill" + (i + 1), screen.transform).gameObject;
            }
        }
        UI_ShowAwardView award = screen as UI_ShowAwardView;
        if (award != null)
        {
            // The attachment template is created under the templates root with a "face" Image and
            // an "amount" Text.
            award.showAttachmentItem = Blank.Object("Attachment", Blank.Templates, typeof(Image));
            Blank.Child(award.showAttachmentItem.transform, "face", typeof(Image));
            Blank.Child(award.showAttachmentItem.transform, "amount", typeof(Text));
        }
        if (screen is UI_Ladder)
        {
            // The ladder's defence and shop buttons, which the PvP tutorials point at.
            Blank.Object("defenseButton", screen.transform).tag = "PvPSetDefenseButton";
            // These tag strings, like every tag assigned in this file, must exist in the project's
            // tag list, because Unity rejects an undefined tag.
            Blank.Object("shopButton", screen.transform).tag = "PvPShopButton";
        }
        // Both rows that use UI_Laddder_shop reach this check. Only the object named LadderShop
        // gets show_PVP_shop true; the MatchShop row gets false.
        if (screen is UI_Laddder_shop)
        {
            ((UI_Laddder_shop)screen).show_PVP_shop = screen.name == "LadderShop";
        }
        // StarBox and GameBalance each request their own AwardItem template.
        if (screen is UI_StarBox)
        {
            ((UI_StarBox)screen).awardItemObj = Blank.Prefab<AwardItem>("AwardItem").gameObject;
        }
        if (screen is UI_GameBalance)
        {
            ((UI_GameBalance)screen).awardItemPrefab = Blank.Prefab<AwardItem>("AwardItem").gameObject;
        }
        UI_DailyGift daily = screen as UI_DailyGift;
        if (daily != null)
        {
            daily.newgift = Blank.Prefab<Gift>("newgift").gameObject;
        }
        ShowCards cards = screen as ShowCards;
        if (cards != null)
        {
            cards.cardItem = Blank.Prefab<LotteryCardItem>("cardItem");
        }
        // Blank.Fill runs after the type-specific fields above are assigned.
        Blank.Fill(screen);
    }

    /// <summary>The layout parts and fixed children that the screens' code looks for.</summary>
    static void Parts(Component screen)
    {
        // Parts runs only through Blank.Shape while BuildMenu is building. It is an else-if chain,
        // so only the first matching branch runs for a component, and unlisted types pass
        // unchanged. It also handles types outside the screen table, such as UI_Lottery_SetCard
        // and NewCardsSequence.
        if (screen is UI_Lottery_SetCard)
        {
            Blank.Part(screen, "cardImage", typeof(Image));
            Blank.Part(screen, "cardImageUniversal", typeof(Image));
        }
        else if (screen is ShowCards)
        {
            // onceTimeObj gets "label" and "count" Text children.
            Blank.Child(((ShowCards)screen).onceTimeObj.transform, "label", typeof(Text));
            Blank.Child(((ShowCards)screen).onceTimeObj.transform, "count", typeof(Text));
            // A row of three cards across the screen's middle, each cell the size of a card's touch area.
            GridLayoutGroup content = ((ShowCards)screen).content;
            // Three cells 2 wide with a spacing of 1 make a row of 2 + 1 + 2 + 1 + 2 = 8 wide and
            // 3 high, which is the sizeDelta set below. The 2 by 3 cell matches the card bounds
            // set for NewCardsSequence.
            content.cellSize = new Vector2(2f, 3f);
            content.spacing = new Vector2(1f, 0f);
            ((RectTransform)content.transform).sizeDelta = new Vector2(8f, 3f);
        }
        else if (screen is UI_MainMenu)
        {
            // The passing false keeps the countdown's local position and scale relative to its new
            // parent.
            Blank.Part(screen, "openMoreGameBtn", typeof(Image), typeof(Button));
            // The children's-day countdown is on its gift button, and hides with it.
            ((UI_MainMenu)screen).childrenDayCountdownText.transform.SetParent(((UI_MainMenu)screen).childrenDayGiftBtn.transform, false);
        }
        else if (screen is UI_CheckpointsReady)
        {
            ((UI_CheckpointsReady)screen).beginBtnObj.tag = "checkPoint_Begin";
        }
        else if (screen is SelectBoss)
        {
            // Each boss entry's own upgrade button.
            Blank.Child(((SelectBoss)screen).bossEntryPrefab.transform, "upgradeButton", typeof(Image), typeof(Button));
        }
        else if (screen is CardMsgView)
        {
            ((CardMsgView)screen).equipButton.gameObject.tag = "CheckpointReadyEquipButton";
        }
        else if (screen is UI_DetailInfo)
        {
            ((UI_DetailInfo)screen).fightButton.tag = "PvPFightButton";
        }
        else if (screen is NewCardsSequence)
        {
            // The card's touch area, as the prefab sets it.
            ((NewCardsSequence)screen).unopenedCardPrefab.explicitBounds = new Bounds(Vector3.zero, new Vector3(2f, 3f, 1f));
        }
        else if (screen is UI_ChooseCards)
        {
            // The card list gets its GridLayoutGroup first, and then weldarixButton and bossButton
            // each get children at "board/bg" (Image) and "board/label" (Text).
            UI_ChooseCards cards = (UI_ChooseCards)screen;
            Blank.Part(cards, "cardsList", typeof(GridLayoutGroup));
            foreach (Transform button in new[] { cards.weldarixButton, cards.bossButton })
            {
                Blank.Child(button, "board/bg", typeof(Image));
                Blank.Child(button, "board/label", typeof(Text));
            }
        }
        else if (screen is UI_CdkeyPanel || screen is RenameView || screen is SetSecretView)
        {
            // The text the player types into: the field's text component, where the panel reads it.
            Text typed = Blank.Get<Text>(screen, screen is UI_CdkeyPanel ? "keyText" : screen is RenameView ? "nameInput" : "secretText");
            // The InputField is added to the Text's own object and uses that same Text as its text
            // component.
            typed.gameObject.AddComponent<InputField>().textComponent = typed;
        }
        else if (screen is SettingView)
        {
            // One entry for each language of the settings' list, in its order.
            for (int i = 0; i < 12; i++)
            {
                // The children are named language0 to language11 and go under the settings' font
                // list.
                Blank.Add<UI_FontSetItem>("language" + i, ((SettingView)screen).FontSetList.transform);
            }
        }
        else if (screen is GemShopPanel)
        {
            Blank.Part(screen, "ItemList", typeof(GridLayoutGroup));
        }
        else if (screen is SetPlayerAvatarPanel)
        {
            Blank.Part(screen, "iconsPanel", typeof(GridLayoutGroup));
            Blank.Part(screen, "avatarEntityPrefab", typeof(LayoutElement));
        }
        else if (screen is UI_Laddder_shop)
        {
            // The ladder shop lays its items out in a horizontal group, while the record and match
            // panels below use vertical groups.
            Blank.Part(screen, "itemPanel", typeof(HorizontalLayoutGroup));
            Blank.Part(screen, "itemPrefab_high", typeof(LayoutElement));
        }
        else if (screen is UI_Ladder_Record)
        {
            Blank.Part(screen, "recordPanel", typeof(VerticalLayoutGroup));
            Blank.Part(screen, "recordEntity", typeof(LayoutElement));
        }
        else if (screen is UI_MatchPanel)
        {
            Blank.Part(screen, "matchRewardEntitiesPanel", typeof(VerticalLayoutGroup));
            Blank.Part(screen, "matchRewardPrefab", typeof(LayoutElement));
        }
        else if (screen is UI_PlayerInfo)
        {
            Stars(((UI_PlayerInfo)screen).stars.transform);
        }
        else if (screen is UI_UpGradePlayer)
        {
            // The upgrade screen has two star rows, one for the current star and one for the next,
            // and each gets the same three children.
            Stars(((UI_UpGradePlayer)screen).nowStar);
            Stars(((UI_UpGradePlayer)screen).nextStar);
        }
    }

    static void Stars(Transform stars)
    {
        // The children are named star1 to star3, numbering from one, and each carries an Image.
        for (int i = 1; i <= 3; i++)
        {
            Blank.Child(stars, "star" + i, typeof(Image));
        }
    }

    /// <summary>The main menu screen, with the top bar and its digit sprites.</summary>
    static GameObject MainMenuTemplate()
    {
        // The main menu template comes from Blank.Prefab. Its child objects are added first, and
        // the top bar is filled last.
        UI_MainMenu menu = Blank.Prefab<UI_MainMenu>("MainMenu");
        Blank.Object("taskButton", menu.transform).tag = "MainMenuMissionButton";
        // The clip that the PvP tutorials wait on by this name.
        menu.PvPUnlockAnimation = "un pvplock";
        Blank.Add<UI_MatchEntry>("matchEntry", menu.transform);
        Blank.Add<UI_AddBar>("AddBar", menu.transform);
        // The special-gift and month-card buttons are those of the gift list, which both scripts show and hide.
        UnityEngine.Object.DestroyImmediate(menu.specialGiftBtn);
        // DestroyImmediate removes the old buttons at once rather than at the end of the frame,
        // because the build runs inside a single call and the fields are repointed right
        // afterwards.
        UnityEngine.Object.DestroyImmediate(menu.monthCardBtn);
        menu.specialGiftBtn = menu.gifyBtnsSprite.specialGiftBtn.gameObject;
        menu.monthCardBtn = menu.gifyBtnsSprite.monthCardBtn.gameObject;
        GameObject bar = Blank.Object("TopBar", menu.transform);
        UI_SetTopBar topBar = bar.AddComponent<UI_SetTopBar>();
        // The top bar gets its digit sprites and a digit object before Blank.Fill(topBar) runs.
        topBar.numbers = Blank.Digits();
        topBar.numberObj = Blank.Digit();
        Blank.Fill(topBar);
        // The returned object is what BuildMenu stores in UIManage's mainMenuPrefab.
        return menu.gameObject;
    }
}
