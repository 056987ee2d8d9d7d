/*
 * Counts down effectDuration from each enable. When it runs out, it stops the particle system and
 * its children and disables any CFX_Demo_Translate on the object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
	public float effectDuration = 2.5f;
	
	float d;
	void OnEnable()
	{
		d = effectDuration;
	}
	void Update()
	{
		// Once d drops to zero or below, this check fails, so the stop happens once per enable.
		if(d > 0)
		{
			d -= Time.deltaTime;
			if(d <= 0)
			{
				GetComponent<ParticleSystem>().Stop(true);
				CFX_Demo_Translate trans = gameObject.GetComponent<CFX_Demo_Translate>();
				if (trans != null)
					trans.enabled = false;
			}
		}
	}
}
