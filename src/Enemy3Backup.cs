/*
 * Drives a 2D enemy that acts only while within 60 units of the player. It senses terrain and the
 * player with Physics2D casts, chooses to patrol, search or fire through a small mode machine, and
 * moves its Rigidbody2D to match. Each Update runs a fixed pipeline: the Check methods refresh the
 * sensor flags, CheckPatrol, CheckSearch and CheckFire turn those flags into permissions, AI picks
 * a mode, and Patrol, Search and Fire write input values as a controller would. Flip through Down
 * then turn those inputs into action flags and a target velocity, and Animation maps the flags to
 * an Animator state. FixedUpdate applies that velocity plus the External component's velocity, and
 * two public animation-event methods fire the shot and hand control back to AI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy3Backup : MonoBehaviour
{
	/// <summary>
	/// Found once in Start by the object name "Player"; every distance, aim and player HP check
	/// goes through this reference.
	/// </summary>
	private GameObject player;
	private External external;
	private Rigidbody2D rigidBody2D;
	private BoxCollider2D boxCollider2D;
	private SpriteRenderer spriteRenderer;
	private Animator animator;
	/// <summary>
	/// A null handle means no coroutine of that kind is running. AI and AnimationEventFire2 reset
	/// these handles so that a later frame can start a new coroutine.
	/// </summary>
	private Coroutine coroutineFire;
	private Coroutine coroutinePatrol;

	private bool canFlip;
	private bool canJump;
	private bool canDown;
	private bool canCrouch;
	private bool canIdle;
	private bool canFloat;
	private bool canClimb;
	private bool canMove;
	private bool canFire;
	private bool canPatrol;
	private bool canSearch;

	/// <summary>
	/// Action flags, rewritten each active frame by the action methods from the can* permissions
	/// and the input values.
	/// </summary>
	private bool isFlip;
	private bool isJump;
	private bool isDown;
	private bool isCrouch;
	private bool isIdle;
	private bool isFloat;
	private bool isClimb;
	private bool isMove;
	private bool isFire;
	private bool isDead;

	/// <summary>
	/// Sensor flags, rewritten each active frame by the Check methods. isLadder is set by the
	/// trigger callbacks instead, and isSpot stays true until the player is over 60 units away or
	/// Rest clears it.
	/// </summary>
	private bool isGround;
	private bool isCelling;
	private bool isSlope;
	private bool isLadder;
	private bool isBlock;
	private bool isWall;
	private bool isHole;
	private bool isRange;
	public bool isSpot;

	/// <summary>
	/// Controller-style inputs written by Patrol, Search, Fire and their coroutines: the sign gives
	/// a direction and 1 means pressed.
	/// </summary>
	private int inputFlip;
	private int inputHorizontal;
	private int inputVertical;
	private int inputJump;
	private int inputCrouch;
	private int inputFire;
	private int inputDown;

	private int ammo;
	/// <summary>
	/// +1 when the y rotation is 0 and -1 when it is 180. It scales every directional cast and the
	/// slope vector.
	/// </summary>
	private int direction;
	/// <summary>
	/// mode 0 means no decision yet, 1 patrol, 2 search and 3 fire. aiMode holds the mode last
	/// acted on, so AI can detect a change and clean up after the old mode.
	/// </summary>
	private int mode;
	private int aiMode;
	private int animationLoop;

	private float slopeAngle;
	private float force;
	private float speed;
	private float height;
	private float range;

	private string animatorState;

	/// <summary>
	/// Target velocity computed in Update and applied in FixedUpdate by FixedIdle, FixedClimb or
	/// FixedMove.
	/// </summary>
	private Vector2 velocity;
	private Vector2 slopeDirection;

	private Vector3[] patrolPosition;
	/// <summary>
	/// Only indices 0, 3 and 4 are read here. Index 0 is the origin of the sight and range rays,
	/// index 3 gives the bullet spawn position, and index 4 is the object that gets instantiated as
	/// the bullet.
	/// </summary>
	public GameObject[] gameObjects;
	public int searchMode;
	public int patrolMode;
	public float patrolDuration;
	/// <summary>
	/// Set in the inspector as an offset from the spawn point. Start turns it into a world-space
	/// target, which then switches between the two patrol endpoints.
	/// </summary>
	public Vector3 patrolTargetPosition;

	private void Start()
	{
		player = GameObject.Find("Player");
		animator = GetComponent<Animator>();
		external = GetComponent<External>();
		rigidBody2D = GetComponent<Rigidbody2D>();
		boxCollider2D = GetComponent<BoxCollider2D>();
		spriteRenderer = GetComponent<SpriteRenderer>();

		// Each enemy gets its own material, so the friction changes made later affect only this
		// body.
		rigidBody2D.sharedMaterial = new PhysicsMaterial2D
		{
			friction = 0,
			bounciness = 0,
		};

		// A y rotation of 0 gives 0 / -90 + 1 = 1, and a y rotation of 180 gives -2 + 1 = -1.
		direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
		patrolPosition = new Vector3[2];
		// The endpoints are the spawn point and the spawn point plus the inspector offset. The
		// target starts at the spawn point, so in patrolMode 2 the first frame counts as already
		// arrived and begins a wait.
		patrolPosition[0] = transform.position;
		patrolPosition[1] = transform.position + patrolTargetPosition;
		patrolTargetPosition = patrolPosition[0];

		force = 12.000f;
		ammo = 30;
	}

	private void Update()
	{
		// When the game is paused, sensing and physics writes are skipped entirely.
		if (Time.timeScale == 0) return;

		// The distance is measured from the player's collider center to this object's pivot.
		// Beyond 60 units nothing below runs, and Rest freezes the enemy in place.
		if (Vector3.Distance(player.GetComponent<BoxCollider2D>().bounds.center, gameObject.transform.position) < 60)
		{
			// The order matters. Sensors run first, then the permissions read isSpot and isRange
			// from this frame, and AI reads the permissions. Patrol and Search read isMove from
			// the previous frame, because Move runs after them.
			CheckHP();
			CheckGround();
			CheckCelling();
			CheckSlope();
			CheckLadder();
			CheckWall();
			CheckBlock();
			CheckHole();
			CheckSpot();
			CheckRange();
			CheckSearch();
			CheckPatrol();
			CheckFire();
			AI();
			Patrol();
			Search();
			Fire();
			Flip();
			Jump();
			Crouch();
			Idle();
			Float();
			Climb();
			Move();
			Down();
			Animation();
		}
		else
		{
			Rest();
		}
	}

	private void FixedUpdate()
	{
		// The Fixed methods only apply what the Update pass decided; each one is gated by its own
		// action flag.
		if (Time.timeScale == 0) return;

		FixedFloat();
		FixedClimb();
		FixedMove();
		FixedIdle();
	}

	private void Rest()
	{
		animator.enabled = false;
		// Raising friction to 10 holds the body still. Assigning the material back makes the
		// physics engine pick up the changed friction, and the same pattern is used wherever
		// friction changes.
		rigidBody2D.sharedMaterial.friction = 10;
		rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
		// A dormant enemy forgets the player, as CheckSpot no longer runs to reset it.
		isSpot = false;
	}

	private void CheckHP()
	{
		//HP確認------------------------------------------------------
		if (GetComponent<HPController>().hp <= 0)
		{
			isDead = true;
		}
		else
		{
			isDead = false;
		}
		// Death is checked against HPController every frame, so restoring hp above 0 during the
		// fade turns the animator back on.
		if (isDead)
		{
			animator.enabled = false;
			rigidBody2D.sharedMaterial.friction = 10;
			rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
			// The dead body is moved to layer 27 while it fades.
			gameObject.layer = 27;
			if (spriteRenderer.color.a != 0)
			{
				// Alpha falls by 2 per second, so a fully opaque sprite fades out in 0.5 s. Once
				// alpha reaches exactly 0, the next frame deactivates the object.
				spriteRenderer.color = Vector4.MoveTowards(spriteRenderer.color, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0), 2 * Time.deltaTime);
			}
			else
			{
				gameObject.SetActive(false);
			}
			// The early return only leaves CheckHP. The later methods still run and check isDead
			// themselves.
			return;
		}
		else
		{
			animator.enabled = true;
		}
	}

	private void CheckGround()
	{
		//地面確認------------------------------------------------------
		LayerMask mask = (1 << 0) | (1 << 29) | (1 << 30) | (1 << 31);

		// Casts the whole collider 0.1 units down against layers 0, 29, 30 and 31; any hit counts
		// as standing on ground.
		RaycastHit2D hitGround = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.down, 0.1f, mask);
		if (hitGround.collider)
		{
			isGround = true;
		}
		else
		{
			isGround = false;
		}
	}

	private void CheckCelling()
	{
		//天井確認------------------------------------------------------
		LayerMask mask = (1 << 0) | (1 << 31);

		// Ceilings are tested only against layers 0 and 31, so colliders on layers 29 and 30 never
		// block upward movement here.
		RaycastHit2D hitCelling = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.up, 0.1f, mask);
		if (hitCelling)
		{
			isCelling = true;
		}
		else
		{
			isCelling = false;
		}
	}

	private void CheckSlope()
	{
		//坂面確認------------------------------------------------------
		LayerMask mask = (1 << 0) | (1 << 29) | (1 << 30) | (1 << 31);

		Vector2 origin1 = boxCollider2D.bounds.center + new Vector3(-boxCollider2D.bounds.extents.x, -boxCollider2D.bounds.extents.y);
		Vector2 origin2 = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x, -boxCollider2D.bounds.extents.y);

		// Rays go down from both bottom corners. Equal distances, or both distances above 0.1,
		// count as flat ground with no slope.
		RaycastHit2D hitDistance1 = Physics2D.Raycast(origin1, Vector2.down, Mathf.Infinity, mask);
		RaycastHit2D hitDistance2 = Physics2D.Raycast(origin2, Vector2.down, Mathf.Infinity, mask);

		if (hitDistance1.distance == hitDistance2.distance || (hitDistance1.distance > 0.1f && hitDistance2.distance > 0.1f))
		{
			slopeAngle = 0;
			slopeDirection = new Vector2(direction, 0);
		}
		else if (hitDistance1.distance < hitDistance2.distance)
		{
			RaycastHit2D hitSlope1 = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3(-boxCollider2D.bounds.extents.x + 0.001f, -boxCollider2D.bounds.extents.y), Vector2.down, Mathf.Infinity, mask);
			// A second ray 0.001 units inward measures the ground's rise over that small step. For
			// example, a drop of 0.001 over 0.001 gives atan2(0.001, 0.001) = 45 degrees.
			slopeAngle = Mathf.Atan2(hitSlope1.distance - hitDistance1.distance, 0.001f) * Mathf.Rad2Deg;
			// With the left corner closer to the ground, facing +1 at 45 degrees gives about
			// (0.707, -0.707), a downhill vector. The mirrored branch below flips the sign of y.
			slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * -1 * direction);
		}
		else if (hitDistance1.distance > hitDistance2.distance)
		{
			RaycastHit2D hitSlope2 = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x - 0.001f, -boxCollider2D.bounds.extents.y), Vector2.down, Mathf.Infinity, mask);
			slopeAngle = Mathf.Atan2(hitSlope2.distance - hitDistance2.distance, 0.001f) * Mathf.Rad2Deg;
			slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * +1 * direction);
		}

		// Only slopes steeper than 60 degrees count as steep. Move refuses to walk on them, and
		// Idle lets the body slide on them.
		if (slopeAngle > 60)
		{
			isSlope = true;
		}
		else
		{
			isSlope = false;
		}
	}

	private void CheckLadder()
	{
		//はしご確認------------------------------------------------------
		if (isLadder && !isGround)
		{
			// In the air on a ladder, gravity is turned off and heavy drag lets climbing hold
			// position. Otherwise normal gravity and light drag are restored.
			rigidBody2D.gravityScale = 0;
			rigidBody2D.drag = 6f;
		}
		else
		{
			rigidBody2D.gravityScale = 1;
			rigidBody2D.drag = 0.2f;
		}
	}

	private void CheckWall()
	{
		//壁確認------------------------------------------------------
		LayerMask mask = (1 << 0) | (1 << 29) | (1 << 31);

		Vector2 origin1 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4f);
		Vector2 size1 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
		// The direction is not normalized, but the cast follows its 60-degree line. A length of
		// 0.1 / cos 60 = 0.2 reaches 0.1 forward and about 0.17 up, so surfaces no steeper than 60
		// degrees slide past.
		Vector2 direction1 = new Vector2(direction, Mathf.Tan(60 * Mathf.Deg2Rad));
		float distance1 = 0.1f / Mathf.Cos(60 * Mathf.Deg2Rad);
		RaycastHit2D hit1 = Physics2D.BoxCast(origin1, size1, 0, direction1, distance1, mask);

		Vector2 origin2 = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4f);
		Vector2 size2 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
		Vector2 direction2 = Vector2.right * direction;
		float distance2 = 0.1f;
		// The upper half of the body is swept straight ahead by 0.1 units.
		RaycastHit2D hit2 = Physics2D.BoxCast(origin2, size2, 0, direction2, distance2, mask);

		// The following rays check whether the obstacle is only a low step. hit3 tests the space
		// ahead of the top corner, hitBlock and hitHead1 drop down 0.05 and 0.1 units ahead of the
		// body, and hitHead2 looks up from the step top.
		Vector2 origin3 = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x * direction, boxCollider2D.bounds.extents.y);
		Vector2 direction3 = Vector2.right * direction;
		float distance3 = 0.1f;
		RaycastHit2D hit3 = Physics2D.Raycast(origin3, direction3, distance3, mask);

		Vector2 originBlock = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.05f) * direction, boxCollider2D.bounds.extents.y);
		Vector2 directionBlock = Vector2.down;
		float distanceBlock = boxCollider2D.bounds.size.y;
		RaycastHit2D hitBlock = Physics2D.Raycast(originBlock, directionBlock, distanceBlock, mask);

		Vector2 originHead1 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, boxCollider2D.bounds.extents.y);
		Vector2 directionHead1 = Vector2.down;
		float distanceHead1 = boxCollider2D.bounds.size.y;
		RaycastHit2D hitHead1 = Physics2D.Raycast(originHead1, directionHead1, distanceHead1, mask);

		Vector2 originHead2 = hitHead1.point;
		Vector2 directionHead2 = Vector2.up;
		float distanceHead2 = boxCollider2D.bounds.size.y;
		RaycastHit2D hitHead2 = Physics2D.Raycast(originHead2, directionHead2, distanceHead2, mask);

		Vector2 originHead3 = boxCollider2D.bounds.center;
		Vector2 sizeHead3 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y);
		Vector2 directionHead3 = Vector2.up;
		float distanceHead3 = boxCollider2D.bounds.size.y - hitHead1.distance;
		// Sweeps the body upward by the height of the step to make sure there is headroom to rise
		// onto it.
		RaycastHit2D hitHead3 = Physics2D.BoxCast(originHead3, sizeHead3, 0, directionHead3, distanceHead3, mask);

		// Compares the two drop distances 0.05 apart to get the angle of the step's top surface.
		float slopeHead = Mathf.Atan((hitBlock.distance - hitHead1.distance) / 0.05f) * Mathf.Rad2Deg;

		if (hit1 || hit2)
		{
			// A blocked body is still not at a wall when the space above the obstacle is clear,
			// its top is flatter than 60 degrees and it rises less than 3 units. For example, a
			// body 4 tall whose hitHead1 is 2.5 down gives a step of 1.5.
			if (!hit3 && !hitHead2 && !hitHead3 && slopeHead < 60 && hitHead1)
			{
				if (boxCollider2D.bounds.size.y - hitHead1.distance < 3)
				{
					isWall = false;
					return;
				}
			}

			isWall = true;
			return;
		}
		else
		{
			isWall = false;
		}
	}

	private void CheckBlock()
	{
		//ブロック確認------------------------------------------------------
		LayerMask mask = (1 << 0) | (1 << 29) | (1 << 31);

		Vector2 origin1 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4f);
		Vector2 size1 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
		Vector2 direction1 = new Vector2(direction, Mathf.Tan(60 * Mathf.Deg2Rad));
		float distance1 = 0.1f / Mathf.Cos(60 * Mathf.Deg2Rad);
		RaycastHit2D hit1 = Physics2D.BoxCast(origin1, size1, 0, direction1, distance1, mask);

		Vector2 origin2 = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4f);
		Vector2 size2 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
		Vector2 direction2 = Vector2.right * direction;
		float distance2 = 0.1f;
		RaycastHit2D hit2 = Physics2D.BoxCast(origin2, size2, 0, direction2, distance2, mask);

		// Runs the same two sweeps as CheckWall but without the step exception. isBlock without
		// isWall therefore marks a climbable step, which makes Patrol and Search jump.
		if (hit1 || hit2)
		{
			isBlock = true;
		}
		else
		{
			isBlock = false;
		}
	}

	private void CheckHole()
	{
		//落とし穴確認------------------------------------------------------
		LayerMask mask = (1 << 0) | (1 << 29) | (1 << 30) | (1 << 31);

		float hole1Size = 3;
		float hole2Size = 4.3959556f;

		// An upper box, 3 units tall and raised above the gap zone, must hit something ahead,
		// while the two lower sweeps (hit2 and hit3) must stay clear.
		Vector2 origin1 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y + hole1Size + hole2Size / 2);
		Vector2 size1 = new Vector2(boxCollider2D.bounds.size.x, hole1Size);
		Vector2 direction1 = new Vector2(direction, 0);
		float distance1 = 0.1f;
		RaycastHit2D hit1 = Physics2D.BoxCast(origin1, size1, 0, direction1, distance1, mask);

		Vector2 origin2 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y + hole1Size / 4f);
		Vector2 size2 = new Vector2(boxCollider2D.bounds.size.x, hole1Size / 2);
		Vector2 direction2 = new Vector2(direction, Mathf.Tan(60 * Mathf.Deg2Rad));
		float distance2 = 0.1f / Mathf.Cos(60 * Mathf.Deg2Rad);
		RaycastHit2D hit2 = Physics2D.BoxCast(origin2, size2, 0, direction2, distance2, mask);

		Vector2 origin3 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y + hole1Size / 3f);
		Vector2 size3 = new Vector2(boxCollider2D.bounds.size.x, hole1Size / 2);
		Vector2 direction3 = Vector2.right * direction;
		float distance3 = 0.1f;
		RaycastHit2D hit3 = Physics2D.BoxCast(origin3, size3, 0, direction3, distance3, mask);

		// Vertical rays just ahead of the feet measure the gap's height. It counts as a hole only
		// when the height lies between hole1Size and hole2Size, and then Patrol and Search crouch.
		Vector2 origin4 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, -boxCollider2D.bounds.extents.y);
		Vector2 direction4 = Vector2.up;
		RaycastHit2D hit4 = Physics2D.Raycast(origin4, direction4, boxCollider2D.bounds.size.y, mask);

		Vector2 origin5 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, -boxCollider2D.bounds.extents.y);
		Vector2 direction5 = Vector2.down;
		RaycastHit2D hit5 = Physics2D.Raycast(origin5, direction5, boxCollider2D.bounds.size.y, mask);

		if (hit1 && !hit2 && !hit3 && hit4.distance + hit5.distance > hole1Size && hit4.distance + hit5.distance < hole2Size)
		{
			isHole = true;
		}
		else
		{
			isHole = false;
		}
	}

	private void CheckSpot()
	{
		//視覚確認------------------------------------------------------
		LayerMask mask1 = 1 << 8;
		LayerMask mask2 = (1 << 0) | (1 << 8) | (1 << 29) | (1 << 30) | (1 << 31);

		Vector2 origin = gameObjects[0].transform.position;
		Vector2 origin1 = gameObjects[0].transform.position;

		float span = 45;

		// The loop steps through span / 10 = 4.5 degrees, from 0 to 40.5, and casts one ray above
		// and one below the facing direction each time. A ray stops at the first collider on any
		// masked layer, so terrain in between hides the player.
		for (float i = 0; i < span; i += span / 10)
		{
			float x = Mathf.Cos(i * Mathf.Deg2Rad);
			float y = Mathf.Sin(i * Mathf.Deg2Rad);

			RaycastHit2D hit1 = Physics2D.Raycast(origin, new Vector2(x * direction, y), 30, mask2);
			RaycastHit2D hit2 = Physics2D.Raycast(origin1, new Vector2(x * direction, -y), 30, mask2);

			if (hit1 && hit1.collider.gameObject == player || hit2 && hit2.collider.gameObject == player)
			{
				isSpot = true;
			}
		}

		// Anything on layer 8 overlapping the body also counts as being seen.
		if (Physics2D.OverlapBox(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, mask1))
		{
			isSpot = true;
		}

		// Nothing inside this method clears a sighting except distance, so once set, isSpot lasts
		// until the player is over 60 units away.
		if (Vector3.Distance(player.transform.position, transform.position) > 60)
		{
			isSpot = false;
		}
	}

	private void CheckRange()
	{
		LayerMask mask = 1 << 8;
		Vector3 origin = gameObjects[0].transform.position;
		Vector2 direction = (player.GetComponent<BoxCollider2D>().bounds.center - origin).normalized;
		float distance = 30;

		// This ray tests only layer 8 within 30 units, so terrain does not block it. Range also
		// requires an existing sighting.
		RaycastHit2D hit = Physics2D.Raycast(origin, direction, distance, mask);
		if (isSpot && hit && hit.collider.gameObject == player)
		{
			isRange = true;
		}
		else
		{
			isRange = false;
		}
	}

	private void CheckPatrol()
	{
		//移動確認------------------------------------------------------
		if (!isSpot && !isDead && player.GetComponent<HPController>().hp > 0)
		{
			// Patrolling is allowed only while the player is unseen and both sides are alive.
			// Searching and firing below follow the same pattern.
			canPatrol = true;
		}
		else
		{
			canPatrol = false;
		}
	}

	private void CheckSearch()
	{
		//検索確認------------------------------------------------------
		if (isSpot && !isRange && !isDead && player.GetComponent<HPController>().hp > 0)
		{
			canSearch = true;
		}
		else
		{
			canSearch = false;
		}
	}

	private void CheckFire()
	{
		//射撃確認------------------------------------------------------
		if (isGround && isRange && !isDead && player.GetComponent<HPController>().hp > 0)
		{
			canFire = true;
		}
		else
		{
			canFire = false;
		}
	}

	private void AI()
	{
		// A decision is made only when mode is 0. Patrol and Search reset mode every frame, so
		// they are reconsidered every frame, while fire mode stays until AnimationEventFire2
		// resets it.
		if (mode == 0)
		{
			if (canFire)
			{
				mode = 3;
			}
			else if (canSearch)
			{
				mode = 2;
			}
			else
			{
				mode = 1;
			}
		}

		// On a mode change, the inputs and coroutine of the mode being left are cleared, so no
		// stale input carries into the new mode.
		if (aiMode != mode)
		{
			if (aiMode == 1)
			{
				inputFlip = 0;
				inputJump = 0;
				inputCrouch = 0;
				inputHorizontal = 0;

				if (coroutinePatrol != null)
				{
					StopCoroutine(coroutinePatrol);
					coroutinePatrol = null;
				}
			}
			else if (aiMode == 2)
			{
				inputFlip = 0;
				inputJump = 0;
				inputCrouch = 0;
				inputHorizontal = 0;
			}
			else if (aiMode == 3)
			{
				inputFire = 0;
				if (coroutineFire != null)
				{
					StopCoroutine(coroutineFire);
					coroutineFire = null;
				}
			}

			aiMode = mode;
		}
	}

	private void Patrol()
	{
		if (aiMode == 1)
		{
			if (patrolMode == 1)
			{
				// patrolMode 1 stands still and, through the coroutine, turns around every
				// patrolDuration seconds.
				if (coroutinePatrol == null)
				{
					coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
				}
			}
			else if (patrolMode == 2)
			{
				// Floor of the absolute gap is 0 only within 1 unit, so for example a gap of 0.8
				// counts as arrived and a gap of 1.2 keeps walking.
				if (Mathf.Floor(Mathf.Abs(patrolTargetPosition.x - boxCollider2D.bounds.center.x)) != 0)
				{
					inputHorizontal = (int)Mathf.Sign(patrolTargetPosition.x - transform.position.x);
					inputFlip = (int)Mathf.Sign(patrolTargetPosition.x - transform.position.x);

					// Reads isMove from the previous frame, so the enemy jumps at a climbable step
					// and crouches at a hole only while it is already walking.
					if (isMove && isBlock && !isWall)
					{
						inputJump = 1;
					}
					else
					{
						inputJump = 0;
					}

					if (isMove && isHole)
					{
						inputCrouch = 1;
					}
					else
					{
						inputCrouch = 0;
					}
				}

				// Arrival, or a wall with no hole, stops the walk and starts the timed wait that
				// switches the target.
				if (Mathf.Floor(Mathf.Abs(patrolTargetPosition.x - boxCollider2D.bounds.center.x)) == 0 || isWall && isBlock && !isHole)
				{
					inputHorizontal = 0;
					inputJump = 0;
					inputCrouch = 0;

					if (coroutinePatrol == null)
					{
						coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
					}
				}
			}
			// Resetting mode makes AI check the permissions again next frame, so spotting the
			// player interrupts the patrol.
			mode = 0;
		}
	}

	private IEnumerator IEnumeratorPatrol()
	{
		yield return new WaitForSeconds(patrolDuration);

		if (patrolMode == 1)
		{
			// Flips the facing direction that was read when the wait ended.
			inputFlip = -direction;
		}
		else if (patrolMode == 2)
		{
			// Swaps the target only when it matches one endpoint, so the enemy walks back and
			// forth between them.
			if (patrolTargetPosition == patrolPosition[0])
			{
				patrolTargetPosition = patrolPosition[1];
			}
			else if (patrolTargetPosition == patrolPosition[1])
			{
				patrolTargetPosition = patrolPosition[0];
			}
			inputFlip = (int)Mathf.Sign(patrolTargetPosition.x - transform.position.x);
		}
		// Clearing the handle lets the next arrival start another wait.
		coroutinePatrol = null;
	}

	private void Search()
	{
		if (aiMode == 2)
		{
			// searchMode 0 only turns to face the player. searchMode 1 also walks toward the
			// player, jumping and crouching by the same rules as the patrol.
			if (searchMode == 0)
			{
				inputFlip = (int)Mathf.Sign(player.GetComponent<BoxCollider2D>().bounds.center.x - boxCollider2D.bounds.center.x);
			}
			else if (searchMode == 1)
			{
				if (Mathf.Floor(Mathf.Abs(player.GetComponent<BoxCollider2D>().bounds.center.x - boxCollider2D.bounds.center.x)) != 0)
				{
					inputFlip = (int)Mathf.Sign(player.GetComponent<BoxCollider2D>().bounds.center.x - boxCollider2D.bounds.center.x);
					inputHorizontal = (int)Mathf.Sign(player.GetComponent<BoxCollider2D>().bounds.center.x - boxCollider2D.bounds.center.x);

					if (isMove && isBlock && !isWall)
					{
						inputJump = 1;
					}
					else
					{
						inputJump = 0;
					}

					if (isMove && isHole)
					{
						inputCrouch = 1;
					}
					else
					{
						inputCrouch = 0;
					}
				}

				// Within 1 unit horizontally, or at a wall with no hole, the enemy stops but keeps
				// facing the player.
				if (Mathf.Floor(Mathf.Abs(player.GetComponent<BoxCollider2D>().bounds.center.x - boxCollider2D.bounds.center.x)) == 0 || isWall && isBlock && !isHole)
				{
					inputFlip = (int)Mathf.Sign(player.GetComponent<BoxCollider2D>().bounds.center.x - boxCollider2D.bounds.center.x);
					inputHorizontal = 0;
				}
			}
			mode = 0;
		}
	}

	private void Flip()
	{
		if (!isDead)
		{
			canFlip = true;
		}
		else
		{
			canFlip = false;
		}

		// A flip happens only when the requested sign is opposite to the current direction; an
		// inputFlip of 0 never flips.
		if (canFlip && inputFlip < 0 && direction > 0 || canFlip && inputFlip > 0 && direction < 0)
		{
			isFlip = true;
		}
		else
		{
			isFlip = false;
		}

		if (isFlip)
		{
			// inputFlip 1 gives a y rotation of 0 and inputFlip -1 gives 180, which matches the
			// formula for direction.
			transform.localRotation = Quaternion.Euler(0f, 90 - inputFlip * 90, 0f);
			// Moves the pivot by twice the horizontal offset between the pivot and the collider
			// center, as read from bounds.
			transform.position += new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2, 0f, 0f);
		}
		// Recomputed on every call, so direction always follows the actual rotation.
		direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
	}

	private void Crouch()
	{
		if (isGround && !isDead)
		{
			canCrouch = true;
		}
		else
		{
			canCrouch = false;
		}

		if (canCrouch && inputCrouch == 1)
		{
			isCrouch = true;
		}
		else
		{
			// Once crouched, the enemy stands up only when a 1.3-unit upward sweep finds nothing,
			// or finds a collider tagged Platform.
			RaycastHit2D hit = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.up, 1.3f);
			if (!hit || hit.collider && hit.collider.gameObject.tag == "Platform")
			{
				isCrouch = false;
			}
		}
	}

	private void Down()
	{
		if (isGround && !isDead)
		{
			canDown = true;
		}
		else
		{
			canDown = false;
		}

		if (canDown && inputDown == 1)
		{
			isDown = true;
		}
		else
		{
			isDown = false;
		}

		if (isDown)
		{
			RaycastHit2D hit = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.down, 0.1f);
			// Only a collider tagged Platform directly underfoot starts that platform's coroutine
			// with this enemy passed in.
			if (hit && hit.collider.tag == "Platform")
			{
				StartCoroutine(hit.collider.gameObject.GetComponent<Platform>().IEnumeratorIgnoreCollision(gameObject));
			}
		}
	}

	private void Jump()
	{
		if (!isJump && isGround && !isLadder && !isCrouch && !isDead)
		{
			canJump = true;
		}
		else
		{
			canJump = false;
		}

		if (canJump && inputJump == 1)
		{
			// Records the starting height and sets the vertical velocity to force, 12, plus
			// External's vertical velocity, keeping the horizontal velocity.
			isJump = true;
			height = transform.position.y;
			rigidBody2D.velocity = new Vector2(rigidBody2D.velocity.x, force + external.velocity.y);
		}

		// The jump lasts while the height stays the same or rises, and ends on the first frame the
		// body drops below its highest point.
		if (isJump)
		{
			if (transform.position.y >= height)
			{
				height = transform.position.y;
			}
			else
			{
				isJump = false;
			}
		}
	}

	private void Idle()
	{
		if (isGround && !isJump && !isDead)
		{
			canIdle = true;
		}
		else
		{
			canIdle = false;
		}

		if (canIdle && inputHorizontal == 0)
		{
			isIdle = true;
		}
		else
		{
			isIdle = false;
		}

		if (isIdle)
		{
			// On a steep slope, the enemy keeps its physics velocity with zero friction and
			// slides.
			if (isSlope)
			{
				velocity = rigidBody2D.velocity;
				rigidBody2D.sharedMaterial.friction = 0;
				rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
			}
			else
			{
				// On gentler ground, velocity eases toward zero. Friction moves toward 10 at a
				// rate of abs(slopeDirection.y) * deltaTime, so on flat ground, where y is 0,
				// friction does not change.
				velocity = Vector2.Lerp(velocity, Vector2.zero, 10 * Time.deltaTime);
				rigidBody2D.sharedMaterial.friction = Mathf.Lerp(rigidBody2D.sharedMaterial.friction, 10, Mathf.Abs(slopeDirection.y) * Time.deltaTime);
				rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
			}
		}

		// In the air, velocity follows the body's real velocity, so movement after landing starts
		// from the speed it had in the air.
		if (!isMove && !isClimb && !isGround)
		{
			velocity = rigidBody2D.velocity;
		}
	}

	private void FixedIdle()
	{
		if (isIdle)
		{
			rigidBody2D.velocity = velocity + external.velocity;
		}
	}

	private void Float()
	{
		if (!isGround && !isLadder && !isDead)
		{
			canFloat = true;
		}
		else
		{
			canFloat = false;
		}

		if (canFloat && inputHorizontal != 0)
		{
			isFloat = true;
		}
		else
		{
			isFloat = false;
		}

		if (isFloat)
		{
			rigidBody2D.sharedMaterial.friction = 0;
			rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
		}
	}

	private void FixedFloat()
	{
		if (isFloat)
		{
			// Each physics step adds inputHorizontal * fixedDeltaTime. At the default step of 0.02
			// s, that adds about 1 unit per second of air control each second.
			rigidBody2D.velocity += new Vector2(inputHorizontal * Time.fixedDeltaTime, 0);
		}
	}

	private void Climb()
	{
		if (isLadder && !isDead)
		{
			canClimb = true;
		}
		else
		{
			canClimb = false;
		}

		if (canClimb && inputHorizontal != 0 || canClimb && inputVertical != 0)
		{
			isClimb = true;
		}
		else
		{
			isClimb = false;
		}

		if (isClimb)
		{
			// On the ground, climbing drives only the vertical speed; in the air, both axes follow
			// the input.
			if (isGround)
			{
				velocity = Vector2.Lerp(velocity, new Vector2(velocity.x, inputVertical * speed), 5 * Time.deltaTime);
			}
			else
			{
				velocity = Vector2.Lerp(velocity, new Vector2(inputHorizontal * speed, inputVertical * speed), 5 * Time.deltaTime);
			}

			// Pressing sideways into a wall cuts the horizontal speed to a tenth.
			if (inputHorizontal != 0 && isWall)
			{
				velocity = new Vector2(velocity.x * 0.1f, velocity.y);
			}

			// Moving up under a ceiling, or down onto the ground, hands vertical motion back to
			// the physics engine.
			if (inputVertical > 0)
			{
				if (isCelling)
				{
					velocity = new Vector2(velocity.x, rigidBody2D.velocity.y);
				}
			}
			else if (inputVertical < 0)
			{
				if (isGround)
				{
					velocity = new Vector2(velocity.x, rigidBody2D.velocity.y);
				}
			}
			rigidBody2D.sharedMaterial.friction = 0;
			rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
		}
		// While climbing in the air, speed is fixed at 4; Move sets 5 or 2 otherwise.
		if (isClimb && !isGround)
		{
			speed = 4;
		}
	}

	private void FixedClimb()
	{
		if (isClimb)
		{
			rigidBody2D.velocity = velocity + external.velocity;
		}
	}

	private void Move()
	{
		if (isGround && !isSlope && !isJump && !isDead)
		{
			canMove = true;
		}
		else
		{
			canMove = false;
		}

		if (canMove && inputHorizontal != 0)
		{
			isMove = true;
		}
		else
		{
			isMove = false;
		}

		if (isMove)
		{
			// The target follows the slope. Facing +1 on flat ground at speed 5 gives (5, 0), and
			// on a 45-degree downhill it gives about (3.54, -3.54), approached at a factor of 5 *
			// deltaTime per frame.
			velocity = Vector2.Lerp(velocity, new Vector2(inputHorizontal * Mathf.Abs(slopeDirection.x) * speed, slopeDirection.y * speed), 5 * Time.deltaTime);

			// At a wall, the body keeps its physics horizontal speed instead of pushing forward.
			if (isWall)
			{
				velocity = new Vector2(rigidBody2D.velocity.x, velocity.y);
			}
			rigidBody2D.sharedMaterial.friction = 0;
			rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
		}

		// Speed is updated after the velocity step, so the new value takes effect on the next
		// frame.
		if (isMove)
		{
			if (isCrouch)
			{
				speed = 2;
			}
			else
			{
				speed = 5;
			}
		}
	}

	private void FixedMove()
	{
		if (isMove)
		{
			rigidBody2D.velocity = velocity + external.velocity;
		}
	}


	private void Fire()
	{
		if (aiMode == 3)
		{
			// Only one firing sequence runs at a time. It keeps running until AnimationEventFire2
			// clears the handle.
			if (coroutineFire == null)
			{
				coroutineFire = StartCoroutine(IEnumeratorFire());
			}

			// While in fire mode, the enemy turns to face the player's pivot.
			inputFlip = (int)Mathf.Sign(player.transform.position.x - boxCollider2D.bounds.center.x);
		}

		// isFire mirrors inputFire and selects the Attack animation states.
		if (inputFire == 1)
		{
			isFire = true;
		}
		else
		{
			isFire = false;
		}
	}

	private IEnumerator IEnumeratorFire()
	{
		// Stops walking, sets the crouch input from range, and after one second starts a
		// single-loop attack.
		inputHorizontal = 0;
		if (range == 2)
		{
			inputCrouch = 1;
		}
		else
		{
			inputCrouch = 0;
		}
		yield return new WaitForSeconds(1);
		animationLoop = 1;
		inputFire = 1;
	}

	/// <summary>
	/// Nothing in this class calls these two methods; they are named for events in the attack
	/// animation.
	/// </summary>
	public void AnimationEventFire1()
	{
		GameObject bullet = Instantiate(gameObjects[4], gameObjects[3].transform.position, transform.rotation);
		Vector2 direction = (player.GetComponent<BoxCollider2D>().bounds.center - transform.position).normalized;
		float distance = Vector2.Distance(player.GetComponent<BoxCollider2D>().bounds.center, transform.position);
		// The impulse grows with distance and adds an upward 10. For example, a target 10 units
		// straight ahead gives (8, 10).
		bullet.GetComponent<Rigidbody2D>().AddForce(direction * distance * 0.8f + new Vector2(0, 10), ForceMode2D.Impulse);
		// Stops the new bullet from hitting the enemy that fired it.
		Physics2D.IgnoreCollision(bullet.GetComponent<Collider2D>(), GetComponent<Collider2D>());
	}

	/// <summary>
	/// Each call counts down one loop. When the last loop ends, it clears the fire input and the
	/// coroutine handle and sets mode to 0, so AI decides again.
	/// </summary>
	public void AnimationEventFire2()
	{
		if (animationLoop > 1)
		{
			animationLoop -= 1;
		}
		else
		{
			inputFire = 0;
			coroutineFire = null;
			mode = 0;
		}
	}

	private void Animation()
	{
		//アニメーション決定------------------------------------------------------
		if (isJump || !isGround)
		{
			// Being airborne takes priority, then crouching over standing. Within a posture,
			// Attack beats Move, which beats Idle. If none of these applies, the previous state is
			// kept.
			animatorState = "Enemy 3_Jump";
		}
		else if (isCrouch)
		{
			if (isFire)
			{
				animatorState = "Enemy 3_Crouch_Attack";
			}
			else
			{
				if (isMove)
				{
					animatorState = "Enemy 3_Crouch_Move";
				}
				else if (isIdle)
				{
					animatorState = "Enemy 3_Crouch_Idle";
				}
			}
		}
		else if (!isCrouch)
		{
			if (isFire)
			{
				animatorState = "Enemy 3_Stand_Attack";
			}
			else
			{
				if (isMove)
				{
					animatorState = "Enemy 3_Stand_Move";
				}
				else if (isIdle)
				{
					animatorState = "Enemy 3_Stand_Idle";
				}
			}
		}

		//アニメーション適応
		if (!animator.GetCurrentAnimatorStateInfo(0).IsName(animatorState) && gameObject.activeSelf)
		{
			// Plays a state only when the Animator is not already in it, so looping clips are not
			// restarted every frame.
			animator.Play(animatorState);
		}
	}

	/// <summary>
	/// Enter and Stay both set the ladder flag, so it stays true while the enemy overlaps any
	/// collider tagged Ladder.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.tag == "Ladder")
		{
			isLadder = true;
		}
	}

	private void OnTriggerStay2D(Collider2D collision)
	{
		if (collision.gameObject.tag == "Ladder")
		{
			isLadder = true;
		}
	}

	/// <summary>
	/// Leaving any collider tagged Ladder clears the flag.
	/// </summary>
	private void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.gameObject.tag == "Ladder")
		{
			isLadder = false;
		}
	}
}
