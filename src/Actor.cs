/*
 * Holds an actor's health, max health and damage as plain properties, and on Awake fetches the
 * SpriteRenderer and HUD components from child objects named "render" and "HuD".
 */
using UnityEngine;
using DG.Tweening;

public class Actor : MonoBehaviour
{
	#region Public Variables & Properties
	public int Health
	{
		get { return this.health; }
		set { this.health = value; }
	}

	public int MaxHealth
	{
		get { return this.maxHealth; }
		set { this.maxHealth = value; }
	}
	
	public int Damage
	{
		get { return this.damage; }
		set { this.damage = value; }
	}

	public SpriteRenderer render;
	public HUD hud;
	#endregion

	#region Private Variables
	private int health;
	private int maxHealth;
	private int damage;
	#endregion

	#region Awake & Initialize Variables
	private void Awake()
	{
		// If either child is absent, Find returns null and the GetComponent call on it throws, so
		// Awake stops.
		this.render = transform.Find("render").GetComponent<SpriteRenderer>();
		this.hud = transform.Find("HuD").GetComponent<HUD>();
	}
	#endregion

	public void Flip()
	{
	}
}
