/*
 * Flies a projectile straight along the owner-to-target direction, taken once at Start, at Speed
 * units per second. It is destroyed when it touches the target or after three seconds. owner and
 * target must be set before Start runs.
 */
using UnityEngine;
using System;

public class SpellBehaviour : MonoBehaviour 
{
	public Player owner
	{
		get;
		set;
	}

	public Player target
	{
		get;
		set;
	}

	public float Damage;
	public float Mana;
	public float Armor;
	public float Duration;
	public float Speed;
	public AudioClip HitSound;

	Vector3 m_Dir = Vector3.forward;

	public void Start()
	{
		m_Dir = target.transform.position - owner.transform.position;
		m_Dir.Normalize();
		Destroy(gameObject, 3.0f);
	}

	void Update()
	{
		transform.position += m_Dir * Speed * Time.deltaTime;
	}

	void OnTriggerEnter( Collider col )
	{
		if( col.gameObject == target.gameObject )
		{
			Destroy( gameObject );
		}
	}
}
