/// <summary>
/// Fires once, on the first frame after its booster is activated: with the run for the hero's
/// boosters, when the boss fights for the boss's. Pauses and resumes do not fire it again.
/// </summary>
public class StartSkillTrigger : SkillTrigger
{
    protected bool fired;

    void Update()
    {
        if (IsCalculating && !fired)
        {
            fired = true;
            Fire();
        }
    }
}
