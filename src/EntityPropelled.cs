/*
 * Controls the smoke effects found under this body: a kill stops their particle systems, and
 * activation passes the entity's running state to each one's freeze component.
 */
using UnityEngine;
using static BuildScene;

public class EntityPropelled : MonoBehaviour
{
	Transform[] propeller;
	Transform[] smoke;

	private void Awake()
	{
		smoke = UnityHelper.FindTransforms(transform, "Smoke");
		propeller = UnityHelper.FindTransforms(transform, "Propeller");
	}

	private void OnKilled(Entity entity)
	{
		if(smoke != null)
		{			
			for(int i = 0; i < smoke.Length; i ++)
			{
				ParticleSystemFreeze freeze = smoke[i].GetComponent<ParticleSystemFreeze>();
				freeze.GetComponent<ParticleSystem>().Stop();
			}
		}
	}

	private void ActivateEntity(Entity entity)
	{
		if(smoke != null)
		{			
			for(int i = 0; i < smoke.Length; i ++)
			{
				ParticleSystemFreeze freeze = smoke[i].GetComponent<ParticleSystemFreeze>();
				freeze.Perform(entity.running);
			}
		}
	}
}
