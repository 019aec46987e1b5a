/*
 * An enemy that wanders around its spawn point, fights an Interacter given as its target, and
 * reacts when the player uses it with a held item. Update runs a three-state machine: Walking
 * heads for a random point, Waiting pauses for a random time through WaitThenMove, and Fighting
 * chases the target and attacks on a cooldown. Perform is the player's entry point and may trigger
 * fleeing, a side effect or an exchange of blows. Die and Flee disable the collider and remove the
 * object two seconds later.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class Enemy : Interactable
{
	public enum State
	{
		Waiting,
		Walking,
		Fighting
	}

	[System.Serializable]
	public class Loot
	{
		public string dropTag;
		public Item item;
	}

	[System.Serializable]
	public class SideEffect
	{
		public string tag;
		public bool destroyItem;
		public UnityEvent result;
	}

	public const float ATTACK_RANGE = 3.0f;
	private State state;

	public int health;
	public int damage;

	public string fleeTag;

	public UnityEvent onDeath;
	public string failMessage;

	private float attackCooldown;
	public float attackSpeed = 1.0f;

	public Animator enemyAnimator;

	public float speed;
	public float wanderRadius;
	public float minWaitTime;
	public float maxWaitTime;

	public AudioClip alertSound;
	public AudioClip attackSound;
	public AudioClip hurtSound;
	public AudioClip dieSound;

	private bool attackable = true;

	public Loot[] lootTable;

	private Vector3 startPoint;
	private Vector3 nextPosition;

	private Interacter target;
	private bool attackedTarget;
	[HideInInspector] public bool willAttack;

	public SideEffect[] sideEffects;

	public void Start()
	{
		SetHealth(health);
		willAttack = true;
		attackCooldown = 0;

		startPoint = transform.position;
		DecideNextPoint();
		SetState(State.Walking);
	}

	public void EnterCombat()
	{
		SetInCombat(true);
	}

	public void LeaveCombat()
	{
		SetInCombat(false);
	}

	public void SetInCombat(bool inCombat)
	{
		// The alert sound plays only on the transition into Fighting, not on repeated calls while
		// already fighting.
		if(state != State.Fighting && inCombat) {
			Interacter.PlaySound (alertSound);
		}


		if(inCombat)
			SetState(State.Fighting);
		else if(state == State.Fighting)
		{
			SetState(State.Waiting);
			StartCoroutine(WaitThenMove());
		}

		enemyAnimator.SetBool("InCombat", inCombat);

		if(target != null)
		{
			if(inCombat)
				target.Engage(this);
			else
				target.Disengage(this);
		}
	}

	public bool IsInCombat()
	{
		return state == State.Fighting;
	}

	public void SetHealth(int health)
	{
		this.health = health;
	}

	public void HitWith(Item item, Interacter user)
	{
		int damageToTake = 1;
		if(item != null)
			damageToTake = item.GetWeaponDamage();
		Damage(damageToTake);
		if(health <= 0)
		{
			//Mob just died, drop item!
			for(int i = 0; i < lootTable.Length; i++)
			{
				// Loot entries are checked in order and only the first match drops; an entry with
				// an empty dropTag matches any hit, with or without an item.
				if(item!= null && item.HasTag(lootTable[i].dropTag) || lootTable[i].dropTag == string.Empty)
				{
					DropItem(lootTable[i].item);
					break;
				}
			}
		}
	}

	public void DropItem(Item item)
	{
		GameObject obj = GameObject.Instantiate(Resources.Load("Dropped Item") as GameObject, transform.position, Quaternion.identity);
		obj.GetComponent<DroppedItem>().SetItem(item.Clone());
	}

	public void Damage(int amount)
	{
		SetHealth(health - amount);
		enemyAnimator.SetTrigger("Hurt");
		if(health <= 0)
			Die();
		else
			Interacter.PlaySound (hurtSound);
	}

	public void Die()
	{
		onDeath.Invoke();
		enemyAnimator.SetTrigger("Die");
		GetComponent<Collider>().enabled = false;

		StartCoroutine(DeathThroes(2.0f));

		Interacter.PlaySound (dieSound);

		if(target != null) 
		{
			target.Disengage(this);
		}
	}

	public void Flee()
	{
		Interacter.PlaySound(alertSound);
		enemyAnimator.SetTrigger("Flee");
		GetComponent<Collider>().enabled = false;

		StartCoroutine(DeathThroes(2.0f));
		if(target != null) 
		{
			target.Disengage(this);
		}
	}

	IEnumerator DeathThroes(float timer)
	{
		// Blocks further attacks during the delay before the object is destroyed.
		willAttack = false;
		while(timer > 0)
		{
			timer -= Time.deltaTime;
			yield return null;
		}

		Destroy(gameObject);
	}

	public void SetTarget(Interacter interacter)
	{
		target = interacter;
	}

	public void Attack(Interacter target)
	{
		EnterCombat();
		target.Hurt(damage);
		enemyAnimator.SetTrigger("Attack");
		Interacter.PlaySound (attackSound);
	}

	IEnumerator CounterAttack(Interacter target)
	{
		// Keeps the enemy unattackable through two 0.5 s waits, about one second, so Perform
		// ignores repeated hits in that time.
		attackable = false;
		float t = 0.5f;
		while (t > 0) {
			t -= Time.deltaTime;
			yield return 0;
		}
		t = 0.5f;
		while (t > 0) {
			t -= Time.deltaTime;
			yield return null;
		}
		attackable = true;
	}

	public override void Perform(InteractionContext context)
	{
		// Checked in priority order: a flee item first, then the first side effect whose tag
		// matches, and only then a normal attack.
		if(context.heldItem != null && context.heldItem.HasTag(fleeTag))
		{
			Flee();
			// Each flee use costs one durability; the held item is destroyed once durability
			// reaches zero.
			context.heldItem.durability--;
			context.interacter.UseItem(context.heldItem);
			if(context.heldItem.durability <= 0)
			{
				Hand.instance.DestroyHeldItem();
			}
			return;
		}
		else if(context.heldItem != null)
		{
			foreach(SideEffect sideEffect in sideEffects)
			{
				if(context.heldItem.HasTag(sideEffect.tag))
				{
					if(sideEffect.destroyItem)
						Hand.instance.DestroyHeldItem();
					sideEffect.result.Invoke();
					return;
				}
			}
		}

		if (attackable) {
			EnterCombat ();
			if (context.interacter.GetWeapon () != null) {
				HitWith (context.interacter.GetWeapon (), context.interacter);
				Interacter.PlaySound (context.interacter.GetWeapon ().attackSound);
			} else {
				Damage (1);
				Interacter.PlaySound (Interacter.instance.punchSound);
			}

			context.interacter.Attack (this, context.interacter.GetWeapon ());
			// Skipped after a killing blow, since the object is already on its way to removal.
			if (health > 0) {
				StartCoroutine (CounterAttack (context.interacter));
			}
		}

	}

	private void SetState(State state)
	{
		this.state = state;

		if(state == State.Walking)
		{
			enemyAnimator.SetBool("Walking", true);
		}
		else
		{
			enemyAnimator.SetBool("Walking",false);
		}
	}
	
	void Update()
	{
		if(state == State.Walking)
		{
			// walk toward target
			MoveTowards(nextPosition);

			if(GetFlatDistance(nextPosition) < 0.1f)
			{
				SetState(State.Waiting);
				StartCoroutine(WaitThenMove());
			}
		}
		else if(state == State.Fighting && target != null)
		{
			//if its been long enough, attack again
			attackCooldown -= Time.deltaTime;

			//if within range, attack
			if((transform.position - target.transform.position).magnitude < ATTACK_RANGE)
			{
				enemyAnimator.SetBool("Walking", false);

				// attackCooldown resets to attackSpeed after each attack, so with attackSpeed 1.0
				// an enemy in range attacks once per second.
				if(attackCooldown <= 0 && willAttack)
				{
					Attack(target);
					attackCooldown = attackSpeed;
				}
			}
			else //if too far away, move in
			{
				enemyAnimator.SetBool("Walking",true);
				MoveTowards(target.transform.position);
			}
		}
	}

	private void MoveTowards(Vector3 position)
	{
		CharacterController cc = GetComponent<CharacterController>();

		Vector3 direction = (position - transform.position).normalized;
		// The vertical part is dropped after normalizing, so the step shrinks when the goal is far
		// above or below; SimpleMove adds gravity and treats speed as units per second.
		direction.y = 0;

		if(cc == null || !cc.enabled)
            return;

        cc.SimpleMove(direction * speed);
	}

	private float GetFlatDistance(Vector3 position)
	{
		Vector3 diff = transform.position - position;
		diff.y = 0;
		return diff.magnitude;
	}

	private void DecideNextPoint()
	{
		// Flattening a point inside the unit sphere gives a point within wanderRadius of
		// startPoint on the horizontal plane.
		Vector3 randomDirection = Random.insideUnitSphere;
		randomDirection.y = 0;
		nextPosition = startPoint + randomDirection * wanderRadius;
	}

	IEnumerator WaitThenMove()
	{
		state = State.Waiting;

		float t = 1.0f;
		// t falls from 1 to 0 over waitLength seconds; with minWaitTime 1, maxWaitTime 3 and
		// Random.value 0.5 the wait is 2 seconds. The 0.001 floor avoids dividing by zero.
		float waitLength = minWaitTime + Random.value * (maxWaitTime - minWaitTime);
		waitLength = Mathf.Max(waitLength, 0.001f);

		while(t > 0)
		{
			t -= Time.deltaTime / waitLength;
			yield return null;
		}

		DecideNextPoint();

		// Combat may have started during the wait, so walking resumes only if the enemy is still
		// waiting.
		if(state == State.Waiting)
		{
			SetState(State.Walking);
		}
	}
}
