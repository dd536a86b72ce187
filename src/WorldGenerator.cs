using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the level out ahead of the player target, toward -x, from the level table's sections: a
/// stretch of ground with pickups above it and the section's enemies spread along it, then a gap
/// with its gap fill. What falls far behind is taken away. The fever area is gapless ground full of
/// pickups, closed by the fever end.
/// </summary>
public class WorldGenerator : MonoBehaviour
{
    [Serializable]
    public class Section
    {
        public float groundLength = 20f;
        public float gapLength = 4f;
        public int pickups = 3;
        /// <summary>
        /// The pickup prototype's name; the first one when empty.
        /// </summary>
        public string pickup;
        /// <summary>
        /// Enemy prototypes by name, spread evenly along the ground.
        /// </summary>
        public string[] enemies = new string[0];
    }

    /// <summary>
    /// A unit box on the GroundLayer, stretched to each stretch of ground.
    /// </summary>
    public Transform groundPrototype;
    public GapFill gapFillPrototype;
    public Respawnable[] pickupPrototypes;
    /// <summary>
    /// Entities, and cannons, which the cannon builder wakes; each is placed at its spot on the
    /// ground plus its own position.
    /// </summary>
    public Component[] enemyPrototypes;
    public AttackAction cannonBuilder;
    public FeverEndPart feverEndPrototype;
    public Section[] sections;
    public Section feverSection;
    public int feverSectionsBeforeEnd = 3;
    public float groundHeight;
    public float groundThickness = 4f;
    public float pickupHeight = 1.5f;
    public float layAhead = 60f;
    public float removeBehind = 40f;

    protected readonly List<Component> laid = new List<Component>();
    protected float frontX;
    protected int nextSection;
    protected bool inFever;
    protected int feverSectionsLeft;

    protected float TargetX
    {
        get { return SceneSingletonRequireExisting<IngameController>.Instance.playerTarget.GetTargetPosition().x; }
    }

    /// <summary>
    /// Starts the level with plain ground from behind startX, then the sections.
    /// </summary>
    public void Generate(float startX)
    {
        frontX = startX + removeBehind;
        LayGround(removeBehind + 10f);
        LayAhead();
    }

    protected virtual void Update()
    {
        LayAhead();
        float behindX = TargetX + removeBehind;
        for (int i = laid.Count - 1; i >= 0; i--)
        {
            // The front edge counts, so a long stretch of ground stays while the hero is on it.
            if (laid[i] == null || laid[i].transform.position.x - laid[i].transform.localScale.x * 0.5f > behindX)
            {
                Remove(i);
            }
        }
    }

    public void SwitchToFeverSection()
    {
        Restart(true);
    }

    public void RecoverFromFeverSection()
    {
        Restart(false);
    }

    /// <summary>
    /// Takes the whole layout away and lays it anew from behind the target, so there is ground
    /// under the hero when he comes down.
    /// </summary>
    protected void Restart(bool fever)
    {
        for (int i = laid.Count - 1; i >= 0; i--)
        {
            Remove(i);
        }
        inFever = fever;
        feverSectionsLeft = feverSectionsBeforeEnd;
        frontX = TargetX + removeBehind;
        LayGround(removeBehind + 10f);
        LayAhead();
    }

    protected void LayAhead()
    {
        while (frontX > TargetX - layAhead)
        {
            if (inFever)
            {
                LaySection(feverSection);
                if (--feverSectionsLeft == 0 && feverEndPrototype != null)
                {
                    Place(ObjectPool.Get(feverEndPrototype), new Vector3(frontX, groundHeight, 0f));
                }
            }
            else if (sections.Length > 0)
            {
                LaySection(sections[nextSection]);
                nextSection = (nextSection + 1) % sections.Length;
            }
            else
            {
                LayGround(layAhead);
            }
        }
    }

    protected void LaySection(Section section)
    {
        float start = frontX;
        LayGround(section.groundLength);
        Respawnable pickup = string.IsNullOrEmpty(section.pickup) ? pickupPrototypes[0] : Array.Find(pickupPrototypes, p => p.name == section.pickup);
        for (int i = 1; i <= section.pickups; i++)
        {
            float x = start - section.groundLength * i / (section.pickups + 1);
            Spawn(pickup, new Vector3(x, groundHeight + pickupHeight, 0f));
        }
        string[] enemies = section.enemies;
        for (int i = 0; i < enemies.Length; i++)
        {
            Component prototype = Array.Find(enemyPrototypes, p => p.name == enemies[i]);
            if (prototype == null)
            {
                Logger.Warning("No enemy prototype " + enemies[i]);
                continue;
            }
            Vector3 position = new Vector3(start - section.groundLength * (i + 1) / (enemies.Length + 1), groundHeight, 0f) + prototype.transform.localPosition;
            Cannon cannon = prototype as Cannon;
            if (cannon != null)
            {
                cannon = ObjectPool.Get(cannon);
                Place(cannon, position);
                cannon.WakeUp(cannonBuilder);
            }
            else
            {
                Spawn((Respawnable)prototype, position);
            }
        }
        if (section.gapLength <= 0f || inFever)
        {
            return;
        }
        if (gapFillPrototype != null)
        {
            GapFill fill = SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity(gapFillPrototype, Vector3.zero);
            Stretch(fill.transform, section.gapLength);
            laid.Add(fill);
        }
        frontX -= section.gapLength;
    }

    protected void LayGround(float length)
    {
        Transform ground = ObjectPool.Get(groundPrototype);
        Stretch(ground, length);
        laid.Add(ground);
        frontX -= length;
    }

    /// <summary>
    /// Sizes a unit box to length from frontX on, with its top at the ground height.
    /// </summary>
    protected void Stretch(Transform box, float length)
    {
        box.position = new Vector3(frontX - length * 0.5f, groundHeight - groundThickness * 0.5f, 0f);
        box.localScale = new Vector3(length, groundThickness, 1f);
    }

    protected void Spawn(Respawnable prototype, Vector3 position)
    {
        if (prototype != null)
        {
            laid.Add(SceneSingleton<BattleEntitySpawner>.Instance.CreateEntity(prototype, position));
        }
    }

    protected void Place(Component part, Vector3 position)
    {
        part.transform.position = position;
        laid.Add(part);
    }

    /// <summary>
    /// Parts still in play go back to the pool; collected or destroyed ones are only forgotten.
    /// </summary>
    protected void Remove(int index)
    {
        Component part = laid[index];
        laid.RemoveAt(index);
        if (part == null || !part.gameObject.activeSelf && !(part is GapFill))
        {
            return;
        }
        Respawnable respawnable = part as Respawnable;
        if (respawnable != null)
        {
            respawnable.ForceDespawn();
        }
        ObjectPool.Return(ref part);
    }
}
