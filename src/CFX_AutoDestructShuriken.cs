/*
 * On each enable, polls the particle system every half second, and when nothing is alive it
 * deactivates or destroys the object, as OnlyDeactivate says.
 */
using System.Collections;
using UnityEngine;

[RequireComponent (typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;
	
	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}
	IEnumerator CheckIfAlive ()
	{
		ParticleSystem ps = GetComponent<ParticleSystem>();
		while(true && ps != null)
		{			
			yield return new WaitForSeconds(0.5f);
			// Passing true also counts the child particle systems.
			if(!ps.IsAlive(true))
			{
				if(OnlyDeactivate)
				{
					this.gameObject.SetActive(false);
				}
				else
					GameObject.Destroy(this.gameObject);
				break;
			}
		}
	}
}
