/*
 * Companion spawner whose Tornado companions are subscribed to StartSkillListener, so StartSkill
 * triggers each tornado's storm sequence before the base skill handling.
 */
using UnityEngine;

public class TornadoSpawner : FollowingCharacterSpawner 
{
    public delegate void StartSkillEvent();
    public event StartSkillEvent StartSkillListener;

    public override void StartSkill(params object[] items)
    {
        if(StartSkillListener != null){
            StartSkillListener();
        }
        base.StartSkill(items);
    }

	protected override void SpawnCompanions(int count, Transform targetTransform, Vector3 offs, Vector3 offsetMultiplier)
	{
		base.SpawnCompanions(count, targetTransform, offs, offsetMultiplier);

		for(int i = 0; i < companionInstances.Count; i ++){
			Tornado tornado = companionInstances[i] as Tornado;
			if(tornado != null){
				// The loop revisits every companion, including ones handled on earlier spawns, so
				// removing before adding keeps one subscription per tornado.
				StartSkillListener -= tornado.StartStormSequence;
				StartSkillListener += tornado.StartStormSequence;
			}
		}
	}
}
