using System;
using UnityEngine;

[Serializable]
public class Unit : MonoBehaviour
{
	public float speed;

	public virtual void Start()
	{
	}
}
