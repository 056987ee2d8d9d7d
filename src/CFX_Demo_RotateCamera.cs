/*
 * While the shared static rotating flag is true, orbits the object around rotationCenter's
 * position about world up at speed degrees per second.
 */
using UnityEngine;

public class CFX_Demo_RotateCamera : MonoBehaviour
{
	public static bool rotating = true;
	public float speed = 30f;
	public Transform rotationCenter;
	
	void Update()
	{
		if(rotating)
		{
			transform.RotateAround(rotationCenter.position, Vector3.up, speed*Time.deltaTime);
		}
	}
}
