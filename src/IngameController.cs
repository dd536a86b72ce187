/*
 * Drives a single run from spawn to menu. StartRun creates the hero, attaches card and consumable
 * boosters, spends the active consumables and unpauses the player target. Update then turns the
 * distance into hundred-metre events, while collection and kill calls feed the score. When the
 * hero dies, OfferResurrection revives him through a watched ad, a free resurrection or a bought
 * revive pack, or lets the death stand. EndRun reports the result and waits for the server before
 * loading the menu; the isCalculateFinalScored flag marks that end and makes EndRun run at most
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs one level: spawns the hero with his boosters, keeps distance and score, offers the
/// resurrection when he dies and ends the run with the balance.
/// </summary>
public class IngameController : SceneSingletonRequireExisting<IngameController>
{
    [Header("Hero")]
    public BoostablePlayerCharacter playerPrototype;
    /// <summary>
    /// Boosters with an empty BoosterId are always attached; the others only when a selected card
    /// has that id.
    /// </summary>
    public Booster[] boosterPrototypes = new Booster[0];
    /// <summary>
    /// Boosters that consumables attach at hero spawn, found by their BoosterId.
    /// </summary>
    public Booster[] consumableBoosterPrototypes = new Booster[0];
    public PlayerController PlayerController;
    public SavePlayerWhenPlayerTakeDamage playerSaver;

    [Header("Level")]
    public PlayerTarget playerTarget;
    public CameraController mainCameraController;
    public CameraVisualEffects cameraVisualEffects;
    public GapFillController gapFillController;
    public CarrierController carrierController;
    public ComboUIManage comboUI;
    public Transform bossBoosters;
    public ResurrectDialog resurrectDialog;

    /// <summary>
    /// Metres per world unit.
    /// </summary>
    [Header("Rules")]
    public float distanceScale = 1f;
    public float gemSpawnProbabilityMultiplier = 1f;

    public event Action<ActiveBattleEntity, BattleEntity.DamageSourceType, BattleEntity> ActiveBattleEntityDiedListeners;
    public event Action NormalGameFlowStartedListeners;
    public event Action<IngameCollectables, int> ResourceCollectionListeners;

    public BoostablePlayerCharacter Player { get; private set; }
    public BossEntity BossInstance { get; set; }
    public List<Booster> BoosterInstances { get; private set; }
    public bool Paused { get; private set; }
    public bool SkillPaused { get; set; }
    public float PowerupDurationExtra { get; set; }
    public bool isBossBattle;
    public bool bossDie;
    public bool isCalculateFinalScored;

    /// <summary>
    /// Per-type totals of collected items; types never collected have no entry and read as 0.
    /// </summary>
    protected readonly Dictionary<IngameCollectables, int> collected = new Dictionary<IngameCollectables, int>();
    protected int resourceScore;
    protected float startX;
    /// <summary>
    /// Count of hundred-metre marks already announced, so each mark fires once.
    /// </summary>
    protected int hundredMetersReached;
    protected int resurrectCount;
    protected int destroyedCount;

    /// <summary>
    /// Metres run so far.
    /// </summary>
    public float Distance
    {
        // Distance grows as the target moves toward smaller x: with startX 10, a target at x -40
        // and distanceScale 1 it is 50 metres. Before the hero spawns it is 0.
        get { return Player == null ? 0f : (startX - playerTarget.GetTargetPosition().x) * distanceScale; }
    }

    public float Score
    {
        // Each collected unit adds one point whatever its type, so 120 metres plus 15 collected
        // items score 135.
        get { return Distance + resourceScore; }
    }

    protected virtual void Awake()
    {
        BoosterInstances = new List<Booster>();
        // Time.timeScale is global and outlives scene loads, so a pause left over from an earlier
        // run is undone here; the target stays paused until StartRun.
        Time.timeScale = 1f;
        playerTarget.Paused = true;
    }

    /// <summary>
    /// Spawns the hero at the player target and starts the run.
    /// </summary>
    public void StartRun()
    {
        Player = Instantiate(playerPrototype);
        Player.transform.position = playerTarget.GetTargetPosition();
        Player.gameObject.SetActive(true);
        // Hooking the resurrection offer into the hero's after-death sequence is what lets a death
        // be held back.
        Player.CustomAfterDeathSequence.Add(OfferResurrection);
        // startX is taken from the target before it is unpaused, so distance starts at 0.
        startX = playerTarget.GetTargetPosition().x;
        mainCameraController.SnapToTarget();
        // Boosters wake up on Player.gameObject, so they are spawned only after the hero exists.
        SpawnBoosters();
        Singleton<GameState>.Instance.UseActiveConsumables();
        EventCollectorInGame.Instance.StartCollect();

        Player.StartRunning();
        playerTarget.Paused = false;
        if (SceneSingleton<FeverController>.DoesInstanceExist)
        {
            SceneSingleton<FeverController>.Instance.StartFeverController();
        }
        Singleton<EventController>.Instance.EventOccurred(GameEvent.RunStarted);
        Singleton<CustomSequenceManager>.Instance.CustomSequenceEventOccurred("TE_RunStarted");
        if (NormalGameFlowStartedListeners != null)
        {
            NormalGameFlowStartedListeners();
        }
        if (GameController.CurrentGameMode == GameController.GameMode.Exercise)
        {
            SceneSingletonRequireExisting<IngameTutorialManager>.Instance.StartTutorialRunning();
        }
    }

    protected void SpawnBoosters()
    {
        List<CardDefinition> cards = Singleton<GameController>.Instance.SelectedCards;
        foreach (Booster prototype in boosterPrototypes)
        {
            // The hero's own boosters have no id; a card's booster comes with the card equipped.
            if (string.IsNullOrEmpty(prototype.BoosterId) || cards.Exists(card => card.ID == prototype.BoosterId))
            {
                AttachBooster(prototype);
            }
        }
        // Each consumable that attaches a modifier at hero spawn also attaches the booster
        // prototype with the same id; an unmatched id is logged and skipped.
        foreach (AttachModifiersAtHeroSpawn modifier in AttachModifiersAtHeroSpawn.Attached)
        {
            Booster prototype = Array.Find(consumableBoosterPrototypes, b => b.BoosterId == modifier.boosterId);
            if (prototype == null)
            {
                Logger.Warning("No booster for consumable " + modifier.boosterId);
                continue;
            }
            AttachBooster(prototype);
        }
    }

    /// <summary>
    /// A card's booster takes the attributes of the card's level, raised by the card boost.
    /// </summary>
    protected void AttachBooster(Booster prototype)
    {
        Booster booster = Instantiate(prototype);
        CardDefinition card = GameDatas.cards.GetCardDefinition(booster.BoosterId);
        if (card != null)
        {
            // Example: a card at level 3 with 1 extra level from CardsLevelModifier gets the
            // attributes of level 4. Boosters without a card definition keep the prototype's
            // attributes.
            booster.attributes = card.GetAttributes(Singleton<GameState>.Instance.cardManage.GetCardLevel(card.ID) + CardsLevelModifier.ExtraLevels);
        }
        booster.gameObject.SetActive(true);
        booster.WakeUp(Player.gameObject);
        booster.Activate();
        BoosterInstances.Add(booster);
    }

    protected virtual void Update()
    {
        if (Player == null || isCalculateFinalScored)
        {
            return;
        }
        int hundreds = (int)(Distance / 100f);
        // A loop rather than one check, so a frame that jumps several marks announces each: going
        // from 180 to 420 metres fires the 200, 300 and 400 events.
        while (hundredMetersReached < hundreds)
        {
            hundredMetersReached++;
            Singleton<EventController>.Instance.EventOccurred(GameEvent.HundredMetersAchieved);
        }
    }

    public void SetPaused(bool pause)
    {
        // Setting the same state again does nothing, so no duplicate pause event is raised.
        if (Paused == pause)
        {
            return;
        }
        Paused = pause;
        Time.timeScale = pause ? 0f : 1f;
        Singleton<EventController>.Instance.EventOccurred(GameEvent.RunPauseToggled, pause);
    }

    #region Scoring and listeners
    public void ResourceCollected(IngameCollectables type, int count)
    {
        int current;
        // TryGetValue leaves current at 0 for a type not yet collected.
        collected.TryGetValue(type, out current);
        collected[type] = current + count;
        resourceScore += count;
        if (ResourceCollectionListeners != null)
        {
            ResourceCollectionListeners(type, count);
        }
    }

    public int GetCollected(IngameCollectables type)
    {
        int count;
        collected.TryGetValue(type, out count);
        return count;
    }

    public void ActiveBattleEntityDied(ActiveBattleEntity entity, BattleEntity.DamageSourceType reason, BattleEntity from)
    {
        destroyedCount++;
        if (ActiveBattleEntityDiedListeners != null)
        {
            ActiveBattleEntityDiedListeners(entity, reason, from);
        }
    }
    #endregion

    #region Death, rescue and resurrection
    public void SavePlayerWhenPlayerTakeDamage()
    {
        if (playerSaver == null)
        {
            Logger.Warning("No saver in the level to rescue the hero.");
            return;
        }
        playerSaver.SavePlayer(Player);
    }

    /// <summary>
    /// Hooked after the hero's death bounce: offers the resurrection and so holds the death back.
    /// </summary>
    protected bool OfferResurrection(PlayerCharacter player)
    {
        if (GameController.CurrentGameMode == GameController.GameMode.Exercise)
        {
            // The tutorial run cannot be lost.
            ResurrectPlayer();
            return true;
        }
        if (resurrectDialog == null)
        {
            return false;
        }
        resurrectDialog.gameObject.SetActive(true);
        // The dialog shows the price of the revive pack for the current resurrection count and
        // calls back with accept or decline.
        resurrectDialog.Show(ResurrectAccepted, ResurrectDeclined, GameDatas.purchases.GetNonIapPurchaseForType(GetRevivePack()));
        return true;
    }

    protected PurchaseType GetRevivePack()
    {
        // The first resurrection offers revivePack1, the second revivePack2, and every later one
        // revivePack3.
        return resurrectCount == 0 ? PurchaseType.revivePack1 : resurrectCount == 1 ? PurchaseType.revivePack2 : PurchaseType.revivePack3;
    }

    /// <summary>
    /// A watched ad or a free resurrection revives at once; otherwise the revive pack is bought
    /// with gems, and a failed purchase offers the dialog again.
    /// </summary>
    protected void ResurrectAccepted(bool fromAd)
    {
        // A watched ad costs nothing and leaves the free count alone; otherwise one free
        // resurrection is spent if any remain.
        if (fromAd || Player.freeResurrectCount > 0)
        {
            if (!fromAd)
            {
                Player.freeResurrectCount--;
            }
            ResurrectPlayer();
            return;
        }
        Singleton<GameState>.Instance.ShoppingCart.BuyNonIapItems(GetRevivePack(), (success, rewards) =>
        {
            if (success)
            {
                ResurrectPlayer();
            }
            else
            {
                // resurrectCount has not changed, so the dialog comes back with the same pack and
                // price.
                OfferResurrection(Player);
            }
        });
    }

    protected void ResurrectDeclined()
    {
        Player.Die(BattleEntity.DamageSourceType.Unknown, null);
    }

    protected void ResurrectPlayer()
    {
        // Counting before anything else moves the next offer to the next pack tier.
        resurrectCount++;
        Player.Resurrect();
        PlayerController.RecoverControl();
        if (SceneSingleton<UI_InGame>.DoesInstanceExist)
        {
            SceneSingleton<UI_InGame>.Instance.SetPauseButtonInteractable(true);
        }
        Singleton<EventController>.Instance.EventOccurred(GameEvent.PlayerResurrected);
    }

    public void PlayerDied()
    {
        EndRun();
    }

    /// <summary>
    /// The run ends: in the endless mode its result goes to the server and the menu opens on the
    /// balance; a story level goes back to the level choice.
    /// </summary>
    public void EndRun()
    {
        // Every call after the first returns here, so the balance is sent at most once; the flag
        // also stops Update.
        if (isCalculateFinalScored)
        {
            return;
        }
        isCalculateFinalScored = true;
        PlayerController.InputEnabled = false;
        playerTarget.Paused = true;
        Singleton<EventController>.Instance.EventOccurred(GameEvent.RunEnded);
        Singleton<GameState>.Instance.ConsumableManager.Clear();
        Logger.Log("Run ended: distance " + (int)Distance + ", score " + (int)Score);
        bool sendBalance = GameController.CurrentGameMode == GameController.GameMode.Classic;
        if (sendBalance)
        {
            // Clearing the ready flag makes ReturnToMenu wait until the flag is set true again.
            SceneSingletonRequireExisting<Loading>.Instance.IsReadyToLoadScene = false;
            // The region index is sent one-based, so index 0 goes out as 1, together with
            // distance, kills, the Diamond and Lolipop counts and the score.
            Singleton<GameState>.Instance.classicHandler.Balance(GameInitializer.currentRegionIndex + 1, (int)Distance,
                destroyedCount,
                GetCollected(IngameCollectables.Diamond), GetCollected(IngameCollectables.Lolipop), 0f, 0f, (int)Score);
        }
        EventCollectorInGame.Instance.StopCollect();
        if (GameController.CurrentGameMode == GameController.GameMode.Mission)
        {
            GameController.CurrentShotcut = GameController.MainMenuShotcut.GoPveExit;
            // A mission run also waits: its End callback sets the ready flag once the server
            // answers.
            sendBalance = true;
            SceneSingletonRequireExisting<Loading>.Instance.IsReadyToLoadScene = false;
            Singleton<GameState>.Instance.pveHandler.End(ok => SceneSingletonRequireExisting<Loading>.Instance.IsReadyToLoadScene = true,
                Singleton<GameState>.Instance.MissionStatus.CurrentActiveMission.GetCompletedMissionPart(), (int)Distance);
        }
        // Runs that send nothing to the server load the menu without waiting.
        StartCoroutine(ReturnToMenu(sendBalance));
    }

    /// <summary>
    /// Loads the menu, after the balance request has answered when one was sent.
    /// </summary>
    protected IEnumerator ReturnToMenu(bool waitForBalance)
    {
        // Polls once a frame; yield return null does not depend on timeScale.
        while (waitForBalance && !SceneSingletonRequireExisting<Loading>.Instance.IsReadyToLoadScene)
        {
            yield return null;
        }
        // The time scale is reset before leaving, since it carries over into the menu scene.
        Time.timeScale = 1f;
        SceneManager.LoadScene(GameController.MenuSceneName);
    }
    #endregion
}
