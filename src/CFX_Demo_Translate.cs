/*
 * Gives the object a random starting local rotation, scaled per axis by `rotation`. Each frame it
 * then moves the object along `axis` in its own space at speed.
 */
using System;
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour
{
	public float speed = 30f;
	public Vector3 rotation = Vector3.forward;
	public Vector3 axis = Vector3.forward;
	public bool gravity;
    
	Vector3 dir;

	void Start()
	{
		dir = new Vector3(UnityEngine.Random.Range(0f, 360), UnityEngine.Random.Range(0f, 360), UnityEngine.Random.Range(0f, 360));
		// With the default `rotation` of (0, 0, 1), only the z angle stays random, and x and y
		// become 0.
		dir.Scale(rotation);
		transform.localEulerAngles = dir;
	}
	void Update()
	{
		transform.Translate(axis * speed * Time.deltaTime, Space.Self);
	}
}
