/*
 * Base for skills: subclasses override Active and Disactive, and disabling the component calls
 * Disactive.
 */
using UnityEngine;
public class CustomeSkill:MonoBehaviour
{
	public virtual void Active()
	{

	}
	void OnDisable()
	{
		Disactive();
	}
	public virtual void Disactive()
	{

	}
}
