/*
 * Throws randomly picked flying weapons from the player. In the default mode it listens for jump
 * attempts and, when the remaining jump count matches requiredJumpsAvailableCount, throws
 * currentAttributes[0] weapons spaced timeBetweenSpawn apart. With throwOnce it instead throws one
 * weapon every currentAttributes[0] seconds at a fixed angle. The throwing flag blocks overlapping
 * sequences, and weapon damage comes from the fourth attribute written onto the prototypes.
 */
using UnityEngine;
using System.Collections;

public class ThrowWeaponBooster : PlayerBooster 
{
    public Transform optionalWeaponSpawnNode;
    public ParticleSystem[] optionalAttackParticles;
    public FlyingWeapon[] weaponPrototypes;
    public float weaponSpawnDelay = 0f;

    protected bool throwing;

    public int requiredJumpsAvailableCount = 2;
    [Header("ThrowWeaponBooster")]
    public float timeBetweenSpawn = 0.3f;
    public float projectileForceVariance = 10f;

    public int projectileForce = -20;
    public int minAngleShootDirection = 20, maxAngleShootDirection = 60;

    public bool throwOnce = false;
    protected int throwAngleY = 30;

    public override void SetAttributes(float primary, float secondary, float tertiary, float quaternary)
    {
        base.SetAttributes(primary, secondary, tertiary, quaternary);
        // Damage is written onto the prototype objects themselves, truncated to int, so 12.9
        // becomes 12.
        foreach (FlyingWeapon flyW in weaponPrototypes)
        {
            if (flyW != null)
            {
                flyW.damage = (int)quaternary;
            }
        }
    }

    public override void WakeUp(GameObject attachedNode)
    {
        // Parents the booster to the node at its origin before the base wake-up, so the default
        // spawn point moves with the node.
        transform.parent = attachedNode.transform;
        transform.localPosition = Vector3.zero;
        base.WakeUp(attachedNode);
    }

    public override void Activate()
    {
        base.Activate();

        if (!throwOnce)
        {
            player.OnJumpAttemptListeners -= PlayerTriedToJump;
            player.OnJumpAttemptListeners += PlayerTriedToJump;
        }

        foreach (FlyingWeapon flyW in weaponPrototypes)
        {
            SceneSingleton<PrespawnHandler>.Instance.Pregenerate<FlyingWeapon>(flyW, 10);
        }

        // Overwrites the inspector value. With MaxJumps 2, the throw fires on a jump attempt made
        // while JumpsAvailable equals 1.
        requiredJumpsAvailableCount = player.MaxJumps - 1;

        throwing = false;
    }

    void Start()
    {
        if (throwOnce)
        {
            // The repeating timer first fires after currentAttributes[0] seconds and then repeats
            // at that interval.
            InvokeRepeating("TryToThrowOnce", currentAttributes[0], currentAttributes[0]);
        }
    }

    void TryToThrowOnce()
    {
        BoostablePlayerCharacter player = SceneSingletonRequireExisting<IngameController>.Instance.Player;
        if (throwing || player.IsCarringOrReservedForCarring || player.VitalityStatus != ActiveBattleEntity.VitalityState.Alive)
        {
            return;
        }

        // Periodic mode throws a single weapon per tick.
        StartCoroutine(ThrowSequence(1f));
    }

    protected void PlayerTriedToJump(BoostablePlayerCharacter cha)
    {
        // Ignored while a sequence is running, while carrying or reserved for carrying, when the
        // character is not alive, or when the booster is paused.
        if (throwing || cha.IsCarringOrReservedForCarring || cha.VitalityStatus != ActiveBattleEntity.VitalityState.Alive || isPaused){ return; }

        if (cha.JumpsAvailable != requiredJumpsAvailableCount)
        {
            return;
        }

        StartCoroutine(ThrowSequence(currentAttributes[0]));
    }

    protected virtual IEnumerator ThrowSequence(float amount)
    {
        throwing = true;
        // The float amount bounds an int counter, so 2.5 throws three weapons.
        for (int i = 0; i < amount; i++)
        {
            // Each throw runs as its own coroutine, so its optional spawn delay does not hold up
            // the spacing between throws.
            StartCoroutine(Throw());

            if (timeBetweenSpawn > 0)
            {
                yield return new WaitForSeconds(timeBetweenSpawn);
            }
        }
        throwing = false;
    }

    protected virtual IEnumerator Throw()
    {
        Transform spawnTransform = optionalWeaponSpawnNode ?? transform;

        int projForce = projectileForce;

        // A random offset within ± half the variance. With variance 10 and force -20, projForce
        // ranges from -25 to -15 after rounding.
        float forceVariance = -projectileForceVariance * 0.5f + UnityEngine.Random.value * projectileForceVariance;
        projForce += Mathf.RoundToInt(forceVariance);

        if (weaponSpawnDelay > 0)
        {
            yield return new WaitForSeconds(weaponSpawnDelay);
        }

        UtilityFunctions.OptionalPlayParticles(optionalAttackParticles);
        FlyingWeapon weaponPrototype = UtilityFunctions.GetRandomEntryFromList<FlyingWeapon>(weaponPrototypes);
        FlyingWeapon weaponInstance = SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity(weaponPrototype, spawnTransform.position, true);

        weaponInstance.transform.position = spawnTransform.position;

        // The int overload of Random.Range excludes the max, so the defaults give 20 to 59
        // degrees.
        int angle = UnityEngine.Random.Range(minAngleShootDirection, maxAngleShootDirection);
        if (throwOnce)
        {
            angle = throwAngleY;
        }
        // Rotating Vector3.left by -angle about z gives (-cos angle, sin angle): pointing left and
        // tilted up by angle degrees.
        Quaternion rotation = Quaternion.AngleAxis(-angle, Vector3.forward);
        Vector3 direction = rotation * Vector3.left;

        // The vector's length is the player's current move speed plus projForce. For example, a
        // speed of 30 and a force of -20 gives 10.
        weaponInstance.ShootToDirection(direction * (SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.CurrentActualMoveSpeedInSeconds + projForce), SceneSingletonRequireExisting<IngameController>.Instance.transform);

        yield return null;
    }

    protected void ShowCarryVisuals(bool show)
    {
    }
}
