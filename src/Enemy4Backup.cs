/*
 * Drives one ground enemy that patrols, chases and shoots at the player, but only while it is
 * within 60 units of the player. Each Update runs a fixed pipeline. Check methods turn raycasts
 * and HP into flags, AI picks a mode from those flags, and Patrol, Search or Fire write the input
 * fields. The action methods then turn those inputs into state flags and a target velocity, and
 * Animation picks a clip. FixedUpdate writes that velocity plus External.velocity onto the
 * Rigidbody2D, and animation events on the attack clip spawn shots and end each firing burst.
 */
using System.Collections;
using UnityEngine;

public class Enemy4Backup : MonoBehaviour
{
	GameObject player;
	External external;
	Rigidbody2D rigidBody2D;
	BoxCollider2D boxCollider2D;
	SpriteRenderer spriteRenderer;
	Animator animator;
	/// <summary>
	/// Handles of the running fire and patrol coroutines; null means none is running, which is what
	/// Fire, Patrol and AI test before starting or stopping one.
	/// </summary>
	Coroutine coroutineFire, coroutinePatrol;

	bool canFlip, canJump, canDown, canCrouch, canIdle, canFloat, canClimb, canMove, canFire, canPatrol, canSearch;
	bool isFlip, isJump, isDown, isCrouch, isIdle, isFloat, isClimb, isMove, isFire, isDead, isGround, isCelling, isSlope, isLadder, isBlock, isWall, isHole, isRange;
	public bool isSpot;
	/// <summary>
	/// Written by Patrol, Search and IEnumeratorFire and read by the action methods later in the
	/// same frame; 1 or -1 picks a side or a press, 0 means none.
	/// </summary>
	int inputFlip, inputHorizontal, inputVertical, inputJump, inputCrouch, inputFire, inputDown;
	int ammo;
	/// <summary>
	/// direction is 1 at y rotation 0 and -1 at 180. mode is the mode requested this frame (0
	/// undecided, 1 patrol, 2 search, 3 fire), while aiMode is the mode last acted on, so a
	/// difference marks a switch. animationLoop counts the plays of the attack clip still due.
	/// </summary>
	int direction, mode, aiMode, animationLoop;
	float slopeAngle;
	/// <summary>
	/// range is 0 when neither firing line reaches the player, 1 for the line at the height of
	/// gameObjects[1] and 2 for the line at gameObjects[2].
	/// </summary>
	float force, speed, height, range;
	string animatorState;
	/// <summary>
	/// velocity is the target built in Update and written to the body in FixedUpdate;
	/// slopeDirection is the unit walking direction along the ground below.
	/// </summary>
	Vector2 velocity, slopeDirection;
	Vector3[] patrolPosition;
	/// <summary>
	/// Used by index: 0 is the origin of the sight rays, 1 and 2 give the heights of the two firing
	/// lines, 3 is the spawn point of shots and is switched off on death, and 4 is the object
	/// spawned per shot.
	/// </summary>
	public GameObject[] gameObjects;
	/// <summary>
	/// patrolTargetPosition is read once in Start as an offset from the start position; afterwards
	/// it holds the patrol point currently being walked to.
	/// </summary>
	public int searchMode, patrolMode; public float patrolDuration; public Vector3 patrolTargetPosition;



	void Start()
	{
		player = GameObject.Find("Player");
		animator = GetComponent<Animator>();
		external = GetComponent<External>();
		rigidBody2D = GetComponent<Rigidbody2D>();
		boxCollider2D = GetComponent<BoxCollider2D>();
		spriteRenderer = GetComponent<SpriteRenderer>();

		// Each enemy gets a material of its own, so the friction edits made every frame touch only
		// this body.
		rigidBody2D.sharedMaterial = new PhysicsMaterial2D { friction = 0, bounciness = 0 };

		// Worked: y rotation 0 gives 0 / -90 + 1 = 1, and 180 gives -1.
		direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);

		// PatrolPoint
		patrolPosition = new Vector3[2];
		// The start position and start plus the inspector offset are the two patrol ends.
		// Resetting the target to the start means Patrol first finds itself already arrived, waits
		// patrolDuration, then heads for the second point.
		patrolPosition[0] = transform.position;
		patrolPosition[1] = transform.position + patrolTargetPosition;
		patrolTargetPosition = patrolPosition[0];

		// force is the upward speed Jump gives.
		force = 12;
		ammo = 30;
	}



	void Update() // CheckCheackをFixedUpdateにすると下記の原因で挙動がおかしくなる、ただし、CheckへのAddForceはFixedUpdateでやらないとプレイヤー固定Roomの挙動がおかしい。
	{
		if (Time.timeScale != 0)
		{
			// Order matters: each step reads flags set by the steps above it in this same frame,
			// e.g. AI reads canFire from CheckFire, and Move reads inputHorizontal from Patrol or
			// Search.
			if (Vector3.Distance(player.GetComponent<BoxCollider2D>().bounds.center, gameObject.transform.position) < 60)
			{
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
				// Beyond 60 units the enemy stops animating and takes high friction so it stays
				// put.
				Rest();
			}
		}
	}

	void FixedUpdate()
	{
		// These only apply velocities computed in Update, using the flags the last Update left.
		if (Time.timeScale != 0)
		{
			FixedFloat();
			FixedClimb();
			FixedMove();
			FixedIdle();
		}
	}

	void Rest()
	{
		// Reassigning the same material makes the physics engine apply the changed friction; the
		// same pattern follows every friction edit below.
		animator.enabled = false;
		rigidBody2D.sharedMaterial.friction = 10;
		rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
	}



	void CheckHP()
	{
		// CheckHP runs first, so every later step in the frame sees isDead; zero or negative hp
		// counts as dead.
		if (GetComponent<HPController>().hp <= 0)
		{
			isDead = true;
		}
		else
		{
			isDead = false;
		}

		if (isDead)
		{
			animator.enabled = false;
			rigidBody2D.sharedMaterial.friction = 10;
			rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
			gameObject.layer = 27; // Enemy, SinkTypeGround, SinkTypeBox, SinkTypeObject
			gameObjects[3].SetActive(false);

			// Alpha drops by 2 per second, so an opaque sprite is gone in about half a second,
			// after which the whole object is deactivated and stops updating.
			if (spriteRenderer.color.a != 0)
			{
				spriteRenderer.color = Vector4.MoveTowards(spriteRenderer.color, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0), 2 * Time.deltaTime); //LayerSortingOrder

			}
			else
			{
				gameObject.SetActive(false);
			}
		}
		else
		{
			animator.enabled = true;
		}
	}

	/// <summary>
	/// A 0.1-unit downward cast of the whole collider; any collider on the mask counts as ground.
	/// </summary>
	void CheckGround() // true...ground, false...air
	{
		LayerMask layerMask = unchecked((int)0b_11100000_00000000_00000000_00000001);
		RaycastHit2D raycastHit2D = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.down, 0.1f, layerMask);

		if (raycastHit2D.collider)
		{
			isGround = true;
		}
		else
		{
			isGround = false;
		}
	}

	void CheckCelling() // true...celling, false...-celling
	{
		LayerMask layerMask = unchecked((int)0b_10000000_00000000_00000000_00000001);
		if (Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.up, 0.1f, layerMask))
		{
			isCelling = true;
		}
		else
		{
			isCelling = false;
		}

	}

	/// <summary>
	/// Casts a ray straight down from each bottom corner. Equal distances, or both above 0.1, give
	/// angle 0 and a horizontal walking direction. Otherwise the corner nearer the ground casts
	/// again 0.001 inward, and the extra drop over that step gives the angle: a drop of 0.001 gives
	/// atan2(0.001, 0.001) = 45 degrees. A ray that hits nothing reports distance 0.
	/// </summary>
	void CheckSlope()
	{
		LayerMask layerMask = unchecked((int)0b_11100000_00000000_00000000_00000001);

		Vector2 vector2First = boxCollider2D.bounds.center + new Vector3(-(boxCollider2D.bounds.extents.x), -(boxCollider2D.bounds.extents.y));
		Vector2 vector2Second = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x, -(boxCollider2D.bounds.extents.y));
		RaycastHit2D raycastHit2DFirst = Physics2D.Raycast(vector2First, Vector2.down, Mathf.Infinity, layerMask);
		RaycastHit2D raycastHit2DSecond = Physics2D.Raycast(vector2Second, Vector2.down, Mathf.Infinity, layerMask);

		if (raycastHit2DFirst.distance == raycastHit2DSecond.distance || raycastHit2DFirst.distance > 0.1f && raycastHit2DSecond.distance > 0.1f)
		{
			slopeAngle = 0;
			slopeDirection = new Vector2(direction, 0);
		}
		else if (raycastHit2DFirst.distance < raycastHit2DSecond.distance)
		{
			RaycastHit2D raycastHit2Drelative = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3(-(boxCollider2D.bounds.extents.x) + 0.001f, -(boxCollider2D.bounds.extents.y)), Vector2.down, Mathf.Infinity, layerMask);

			slopeAngle = Mathf.Atan2(raycastHit2Drelative.distance - raycastHit2DFirst.distance, 0.001f) * Mathf.Rad2Deg;

			// Ground is higher on the left here, so moving in +x gives a downward y component.
			slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * -1 * direction);

		}
		else if (raycastHit2DFirst.distance > raycastHit2DSecond.distance)
		{
			RaycastHit2D raycastHit2Drelative = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x - 0.001f), -(boxCollider2D.bounds.extents.y)), Vector2.down, Mathf.Infinity, layerMask);

			slopeAngle = Mathf.Atan2(raycastHit2Drelative.distance - raycastHit2DSecond.distance, 0.001f) * Mathf.Rad2Deg;

			// Ground is higher on the right here, so moving in +x gives an upward y component.
			slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * 1 * direction);
		}

		// Above 60 degrees, Move refuses to walk and Idle lets the body slide.
		if (slopeAngle > 60)
		{
			isSlope = true;
		}
		else
		{
			isSlope = false;
		}

	}

	void CheckLadder()
	{
		// Off the ground on a ladder, gravity is off and drag high so only the climb velocity
		// moves the body; every other frame restores gravity 1 and drag 0.2.
		if (isLadder && !isGround)
		{
			rigidBody2D.gravityScale = 0;
			rigidBody2D.drag = 6;
		}
		else
		{
			rigidBody2D.gravityScale = 1;
			rigidBody2D.drag = 0.2f;
		}
	}

	void CheckWall()
	{
		// isWall means an obstacle ahead that a jump cannot clear. hit1 and hit2 find anything
		// within 0.1 ahead; the lower cast is tilted 60 degrees upward with length 0.2, so its
		// forward reach is 0.2 × cos 60° = 0.1 as well.
		LayerMask layerMask = unchecked((int)0b_10100000_00000000_00000000_00000001);

		//とりあえずTrue Falseを返す場合
		Vector2 origin1 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4);
		Vector2 size1 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
		Vector2 direction1 = new Vector2(direction, Mathf.Tan(Mathf.PI / 3));
		float distance1 = 0.1f / Mathf.Cos(Mathf.PI / 3);

		RaycastHit2D hit1 = Physics2D.BoxCast(origin1, size1, 0, direction1, distance1, layerMask);

		Vector2 origin2 = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4);
		Vector2 size2 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
		Vector2 direction2 = Vector2.right * direction;
		float distance2 = 0.1f;

		RaycastHit2D hit2 = Physics2D.BoxCast(origin2, size2, 0, direction2, distance2, layerMask);

		Vector2 origin3 = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x * direction, boxCollider2D.bounds.extents.y);
		Vector2 direction3 = Vector2.right * direction;
		float distance3 = 0.1f;

		RaycastHit2D hit3 = Physics2D.Raycast(origin3, direction3, distance3, layerMask);

		// hitBlock and hitHead1 drop from head height 0.05 and 0.1 ahead to find the obstacle's
		// top; hitHead2, hitHead3 and hit3 look for anything above that top or in front of the
		// head.
		Vector2 originBlock = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.05f) * direction, boxCollider2D.bounds.extents.y);
		Vector2 directionBlock = Vector2.down;
		float distanceBlock = boxCollider2D.bounds.size.y;
		RaycastHit2D hitBlock = Physics2D.Raycast(originBlock, directionBlock, distanceBlock, layerMask);

		Vector2 originHead1 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, boxCollider2D.bounds.extents.y);
		Vector2 directionHead1 = Vector2.down;
		float distanceHead1 = boxCollider2D.bounds.size.y;
		RaycastHit2D hitHead1 = Physics2D.Raycast(originHead1, directionHead1, distanceHead1, layerMask);
		Vector2 originHead2 = hitHead1.point;
		Vector2 directionHead2 = Vector2.up;
		float distanceHead2 = boxCollider2D.bounds.size.y;
		RaycastHit2D hitHead2 = Physics2D.Raycast(originHead2, directionHead2, distanceHead2, layerMask);

		Vector2 originHead3 = boxCollider2D.bounds.center;
		Vector2 sizeHead3 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y);
		Vector2 directionHead3 = Vector2.up;
		float distanceHead3 = boxCollider2D.bounds.size.y - hitHead1.distance;
		RaycastHit2D hitHead3 = Physics2D.BoxCast(originHead3, sizeHead3, 0, directionHead3, distanceHead3, layerMask);

		// Steepness of the obstacle's top from two drops 0.05 apart; a level top gives 0 degrees.
		float slopeHead = Mathf.Atan((hitBlock.distance - hitHead1.distance) / 0.05f) * Mathf.Rad2Deg;


		// An obstacle is a wall unless the head is clear, its top is flatter than 60 degrees and
		// it rises under 3 units above the feet. E.g. a collider 4 tall with hitHead1 at 2 has a
		// top 2 above the feet, so isWall is false and Patrol may jump it.
		if (hit1 || hit2)
		{
			if (!hit3 && !hitHead2 && !hitHead3 && slopeHead < 60 && hitHead1)
			{
				if (boxCollider2D.bounds.size.y - hitHead1.distance < 3)
				{
					isWall = false;
				}
				else
				{
					isWall = true;
				}
			}
			else
			{
				isWall = true;
			}
		}
		else
		{
			isWall = false;
		}
	}

	void CheckBlock()
	{
		// The same two forward casts as CheckWall, so isBlock is true for any obstacle ahead, low
		// or high; Patrol and Search jump when isBlock holds and isWall does not.
		LayerMask layerMask = unchecked((int)0b_10100000_00000000_00000000_00000001);

		Vector2 origin1 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4);
		Vector2 size1 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
		Vector2 direction1 = new Vector2(direction, Mathf.Tan(Mathf.PI / 3));
		float distance1 = 0.1f / Mathf.Cos(Mathf.PI / 3);

		RaycastHit2D hit1 = Physics2D.BoxCast(origin1, size1, 0, direction1, distance1, layerMask);

		Vector2 origin2 = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4);
		Vector2 size2 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
		Vector2 direction2 = Vector2.right * direction;
		float distance2 = 0.1f;

		RaycastHit2D hit2 = Physics2D.BoxCast(origin2, size2, 0, direction2, distance2, layerMask);

		if (hit1 || hit2)
		{
			isBlock = true;
		}
		else
		{
			isBlock = false;
		}


	}

	void CheckHole()
	{
		// isHole marks a low opening ahead, which Patrol and Search crouch into. castFirst must
		// find something ahead higher up while the two lower forward casts find nothing.
		LayerMask layerMask = unchecked((int)0b_11100000_00000000_00000000_00000001);
		float holeRange = 3; // 1マスが2なのでjumpHeight 6に合わせた。過去に1.5単位でセットをおいているので、2.9にしたら穴に落ちないことがあった。3は時基点があっあおい行ける距離、穴になかなか入らないが6は入る。
		float holeDepth = 4.3959556f; // jumpHeight6か7 高さ3 holeDepth7の場合 4.3871689

		//とりあえずTrue Falseを返す場合
		Vector2 origin1 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y + holeRange + holeDepth / 2);
		Vector2 size1 = new Vector2(boxCollider2D.bounds.size.x, holeRange);
		Vector2 direction1 = new Vector2(direction, 0);
		float distance1 = 0.1f;
		RaycastHit2D castFirst = Physics2D.BoxCast(origin1, size1, 0, direction1, distance1, layerMask);

		Vector2 origin2 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y + holeRange / 4);
		Vector2 size2 = new Vector2(boxCollider2D.bounds.size.x, holeRange / 2);
		Vector2 direction2 = new Vector2(direction, Mathf.Tan(Mathf.PI / 3));
		float distance2 = 0.1f / Mathf.Cos(Mathf.PI / 3);

		RaycastHit2D castSecond = Physics2D.BoxCast(origin2, size2, 0, direction2, distance2, layerMask);

		Vector2 origin3 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y + holeRange / 3);
		Vector2 size3 = new Vector2(boxCollider2D.bounds.size.x, holeRange / 2);
		Vector2 direction3 = Vector2.right * direction;
		float distance3 = 0.1f;
		RaycastHit2D castThird = Physics2D.BoxCast(origin3, size3, 0, direction3, distance3, layerMask);

		Vector2 origin4 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, -boxCollider2D.bounds.extents.y);
		Vector2 direction4 = Vector2.up;
		RaycastHit2D castSide1 = Physics2D.Raycast(origin4, direction4, boxCollider2D.bounds.size.y, layerMask);

		Vector2 origin5 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, -boxCollider2D.bounds.extents.y);
		Vector2 direction5 = Vector2.down;
		RaycastHit2D castSide2 = Physics2D.Raycast(origin5, direction5, boxCollider2D.bounds.size.y, layerMask);

		// castSide1 measures up and castSide2 down from foot height 0.1 ahead, so their sum is the
		// open height; e.g. 2.5 up plus 1 down gives 3.5, which lies between holeRange and
		// holeDepth. A ray that hits nothing adds 0.
		if (castFirst && !castSecond && !castThird && castSide1.distance + castSide2.distance > holeRange && castSide1.distance + castSide2.distance < holeDepth)
		{
			isHole = true;
		}
		else
		{
			isHole = false;
		}
	}

	void CheckSpot()
	{
		LayerMask layerPlayer = 0b_00000000_00000000_00000001_00000000;
		// The ray mask shares the player's bit with other layers, so a ray counts only when the
		// first collider it meets is the player itself.
		LayerMask layerRoom = unchecked((int)0b_11100000_00000000_00000001_00000001);

		Vector2 vector2First = gameObjects[0].transform.position;
		Vector2 vector2Second = gameObjects[0].transform.position;
		float angle = 45;
		// Ten ray pairs fan out at 0, 4.5, … 40.5 degrees above and below the facing direction,
		// each 30 long.
		for (float i = 0f; i < angle; i += angle / 10)
		{
			float cos = Mathf.Cos(i * Mathf.Deg2Rad);
			float sin = Mathf.Sin(i * Mathf.Deg2Rad);
			RaycastHit2D raycastHit2D = Physics2D.Raycast(vector2First, new Vector2(cos * direction, sin), 30, layerRoom);
			RaycastHit2D raycastHit2DD = Physics2D.Raycast(vector2Second, new Vector2(cos * direction, -sin), 30, layerRoom);
			if (raycastHit2D && raycastHit2D.collider.gameObject == player || raycastHit2DD && raycastHit2DD.collider.gameObject == player)
			{
				isSpot = true;
			}
		}

		if (Physics2D.OverlapBox(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, layerPlayer))
		{
			isSpot = true;
		}

		// This method sets isSpot to false only here, so after seeing the player the enemy stays
		// alerted until the player is over 30 units away.
		if (Vector3.Distance(player.transform.position, transform.position) > 30)
		{
			isSpot = false;
		}
	}

	void CheckRange()
	{
		LayerMask layerPlayer = 0b_00000000_00000000_00000001_00000000;
		LayerMask layerRoom = unchecked((int)0b_11100000_00000000_00000001_00000001);

		// Two horizontal lines start at the front edge, at the heights of gameObjects[1] and [2],
		// and run 30 forward; the first pair stops at level colliders, while the second pair hits
		// only the player.
		Vector2 vector2CenterFirst = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[1].transform.position.y);
		Vector2 vector2CenterDirection = Vector2.right * direction;

		float rangeCenter = 30;
		RaycastHit2D raycastHit2DRangeCenter = Physics2D.Raycast(vector2CenterFirst, vector2CenterDirection, rangeCenter, layerRoom);

		Vector2 vector2CenterSecond = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[2].transform.position.y);
		Vector2 vector2CenterDirectionSecond = Vector2.right * direction;
		float rangeCenterSecond = 30;
		RaycastHit2D raycastHit2DRangeCenterSecond = Physics2D.Raycast(vector2CenterSecond, vector2CenterDirectionSecond, rangeCenterSecond, layerRoom);



		Vector2 vector2CenterFirstFirst = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[1].transform.position.y);
		Vector2 vector2CenterDirectionFirst = Vector2.right * direction;

		float rangeCenterFirst = 30;
		RaycastHit2D raycastHit2DRangeCenterFirst = Physics2D.Raycast(vector2CenterFirstFirst, vector2CenterDirectionFirst, rangeCenterFirst, layerPlayer);

		Vector2 vector2CenterSecondSecond = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[2].transform.position.y);
		float rangeCenterSecondSecond = 30;
		Vector2 vector2CenterDirectionSecondSecond = Vector2.right * direction;
		RaycastHit2D raycastHit2DRangeCenterSecondSecond = Physics2D.Raycast(vector2CenterSecondSecond, vector2CenterDirectionSecondSecond, rangeCenterSecondSecond, layerPlayer);




		// Areas spanning the collider's width at each line's height catch a player who is already
		// overlapping the enemy.
		Vector2 vector2CenterFirstFirstFirst = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x, gameObjects[1].transform.position.y);
		Vector2 vector2CenterFirstSecond = new Vector3(boxCollider2D.bounds.center.x - boxCollider2D.bounds.extents.x, gameObjects[1].transform.position.y);
		Vector2 vector2CenterSecondFirst = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x, gameObjects[2].transform.position.y);
		Vector2 vector2CenterSecondSecondSecond = new Vector3(boxCollider2D.bounds.center.x - boxCollider2D.bounds.extents.x, gameObjects[2].transform.position.y);

		Collider2D collider01 = Physics2D.OverlapArea(vector2CenterFirstFirstFirst, vector2CenterFirstSecond, layerPlayer);
		Collider2D collider02 = Physics2D.OverlapArea(vector2CenterSecondFirst, vector2CenterSecondSecondSecond, layerPlayer);


		// hit1 and hit2 are the clear distance along each line, 30 when nothing is hit. hit3 is
		// the player's distance from the farther player-only ray, 30 when neither ray finds the
		// player.
		float hit1 = 0;
		if (raycastHit2DRangeCenter.distance == 0)
		{
			hit1 = rangeCenter;
		}
		else
		{
			hit1 = raycastHit2DRangeCenter.distance;
		}

		float hit2 = 0;
		if (raycastHit2DRangeCenterSecond.distance == 0)
		{
			hit2 = rangeCenterSecond;
		}
		else
		{
			hit2 = raycastHit2DRangeCenterSecond.distance;
		}

		float hit3 = 0;
		if (raycastHit2DRangeCenterSecondSecond.distance >= raycastHit2DRangeCenterFirst.distance)
		{
			hit3 = raycastHit2DRangeCenterSecondSecond.distance;
		}
		else
		{
			hit3 = raycastHit2DRangeCenterFirst.distance;
		}

		if (hit3 == 0)
		{
			hit3 = rangeCenterSecondSecond;
		}

		//（２点が見れる）
		if (raycastHit2DRangeCenter && raycastHit2DRangeCenter.collider.gameObject == player || collider01)
		{
			range = 1; //high
		}
		else if (raycastHit2DRangeCenterSecond && raycastHit2DRangeCenterSecond.collider.gameObject == player || collider02)
		{
			range = 2; //low
		}
		else if (hit1 > hit2 && hit1 > hit3)
		{
			range = 1;
		}
		else if (hit2 > hit1 && hit2 > hit3)
		{
			range = 2;
		}
		else
		{
			range = 0;
		}

		if (range != 0)
		{
			isRange = true;
		}
		else
		{
			isRange = false;
		}
	}

	void CheckPatrol()
	{
		if (!isSpot && !isDead && player.GetComponent<HPController>().hp > 0)
		{
			canPatrol = true;
		}
		else
		{
			canPatrol = false;
		}
	}

	void CheckSearch()
	{
		// Search needs the player seen but not reachable by either firing line.
		if (isSpot && !isRange && !isDead && player.GetComponent<HPController>().hp > 0)
		{
			canSearch = true;
		}
		else
		{
			canSearch = false;
		}
	}

	void CheckFire()
	{
		// Firing also needs the enemy to be on the ground.
		if (isGround && isRange && !isDead && player.GetComponent<HPController>().hp > 0)
		{
			canFire = true;
		}
		else
		{
			canFire = false;
		}
	}

	void AI()
	{
		// Patrol and Search reset mode to 0 at the end of each frame they run, so those choices
		// are redone every frame. Fire keeps mode 3 until AnimationEventFire3 clears it, so a
		// chosen burst runs to its end.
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

		// On leaving a mode, its leftover inputs and coroutine are cleared so that they do not
		// keep acting in the next mode.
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

	void Patrol()
	{
		if (aiMode == 1)
		{
			// Mode 1 stands still and turns around every patrolDuration seconds.
			if (patrolMode == 1) // シンプルパトロール
			{
				if (coroutinePatrol == null)
				{
					coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
				}
			}
			else if (patrolMode == 2) // 座標移動パトロール
			{
				// Floor of the gap is 0 only below 1 unit, so arrival means within 1 unit of the
				// target x.
				if (Mathf.Floor(Mathf.Abs(patrolTargetPosition.x - boxCollider2D.bounds.center.x)) != 0)
				{
					inputHorizontal = (int)Mathf.Sign(patrolTargetPosition.x - transform.position.x);
					inputFlip = (int)Mathf.Sign(patrolTargetPosition.x - transform.position.x);

					if (isMove && isBlock && !isWall)
					{
						inputJump = 1; // JumpHeight5マス
					}
					else
					{
						inputJump = 0; // JumpHeight5マス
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
				// At the target, or at a wall with no opening to crouch into, the enemy stops; the
				// coroutine then waits and swaps the target.
				if (Mathf.Floor(Mathf.Abs(patrolTargetPosition.x - boxCollider2D.bounds.center.x)) == 0 || (isWall && isBlock && !isHole))
				{
					inputHorizontal = 0;
					inputJump = 0; // JumpHeight5マス
					inputCrouch = 0;
					if (coroutinePatrol == null)
					{
						coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
					}
				}
			}
			mode = 0;
		}
	}

	/// <summary>
	/// At most one copy runs, since callers test coroutinePatrol for null and the coroutine clears
	/// it at its end. In mode 2 it swaps the target between the two patrol points and faces the new
	/// one, e.g. from patrolPosition[0] to [1].
	/// </summary>
	IEnumerator IEnumeratorPatrol()
	{
		yield return new WaitForSeconds(patrolDuration);
		if (patrolMode == 1)
		{
			inputFlip = -direction;
		}
		else if (patrolMode == 2)
		{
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
		coroutinePatrol = null;
	}

	void Search()
	{
		if (aiMode == 2)
		{
			// searchMode 0 only turns toward the player; mode 1 also walks to the player's
			// collider center with the patrol jump and crouch rules, stopping within 1 unit or at
			// a wall.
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
						inputJump = 1; // JumpHeight5マス
					}
					else
					{
						inputJump = 0; // JumpHeight5マス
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

				if (Mathf.Floor(Mathf.Abs(player.GetComponent<BoxCollider2D>().bounds.center.x - boxCollider2D.bounds.center.x)) == 0 || (isWall && isBlock && !isHole))
				{
					inputFlip = (int)Mathf.Sign(player.GetComponent<BoxCollider2D>().bounds.center.x - boxCollider2D.bounds.center.x);
					inputHorizontal = 0;
				}
			}
			mode = 0;
		}
	}

	void Flip() // FlipMovementの応用、振り向きはUpdate
	{
		if (!isDead)
		{
			canFlip = true;
		}
		else
		{
			canFlip = false;
		}

		// A flip needs the requested side to differ from the current direction; inputFlip 0 never
		// flips.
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
			// inputFlip 1 gives y rotation 0 and -1 gives 180; x then moves by twice the gap
			// between pivot and collider center, e.g. pivot 0 with center -0.5 shifts by +1.
			transform.localRotation = Quaternion.Euler(0, 90 - inputFlip * 90, 0);
			transform.position = transform.position + new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2, 0, 0);
		}
		// Rederived from the rotation each frame, so direction stays in step with any flip.
		direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
	}

	void Crouch()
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
			// Uncrouching waits until an upward 1.3 cast finds nothing or only a Platform-tagged
			// object, so the enemy stays low under a ceiling even after inputCrouch drops.
			RaycastHit2D raycastHit2D = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.up, 1.3f); // Playerはcast1.3 rayまではよくない

			if (!raycastHit2D || (raycastHit2D && raycastHit2D.collider && raycastHit2D.collider.gameObject.tag == "Platform"))
			{
				isCrouch = false;
			}
		}
	}

	void Down()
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
			RaycastHit2D raycastHit2D = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.down, 0.1f);
			if (raycastHit2D && raycastHit2D.collider.tag == "Platform") // Hashにすると見つからない
			{
				// Hands this object to the IEnumeratorIgnoreCollision of the Platform below.
				StartCoroutine(raycastHit2D.collider.gameObject.GetComponent<Platform>().IEnumeratorIgnoreCollision(gameObject));
			}
		}
	}

	void Jump() // ResetYで高さは4になり、跳べなくなる。ポジションを変えるスクリプトが一つでも出来ると変えなくなる。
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
			isJump = true;
			height = transform.position.y;
			// The vertical speed becomes force plus External's vertical velocity, so a jump from a
			// rising object goes higher.
			rigidBody2D.velocity = new Vector2(rigidBody2D.velocity.x, force + external.velocity.y);
		}
		// height tracks the rising y; the first frame y is below the last frame's, isJump ends.
		// Until then canJump, canIdle and canMove stay false.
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

	void Idle()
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
			// On a steep slope the body keeps its own velocity with zero friction, so it slides.
			if (isSlope)
			{
				velocity = rigidBody2D.velocity;
				rigidBody2D.sharedMaterial.friction = 0;
				rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
			}
			else
			{
				// Elsewhere the stored velocity decays toward zero, while friction moves toward 10
				// at a rate scaled by |slopeDirection.y|; on flat ground that is 0, so friction
				// keeps its current value.
				velocity = Vector2.Lerp(velocity, Vector2.zero, 10 * Time.deltaTime);
				rigidBody2D.sharedMaterial.friction = Mathf.Lerp(rigidBody2D.sharedMaterial.friction, 10, Mathf.Abs(slopeDirection.y) * Time.deltaTime);
				rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
			}
		}

		// In the air without moving or climbing, velocity follows the body, so the blending after
		// landing starts from the real speed.
		if (!isMove && !isClimb && !isGround)
		{
			velocity = rigidBody2D.velocity;
		}
	}

	void FixedIdle()
	{
		// Idle overrides the body velocity every physics step, adding External's velocity.
		if (isIdle)
		{
			rigidBody2D.velocity = velocity + external.velocity;
		}
	}

	void Float()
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

	void FixedFloat()
	{
		// Adds inputHorizontal × fixedDeltaTime per step, an acceleration of 1 unit per second
		// squared on top of the body's own motion.
		if (isFloat)
		{
			rigidBody2D.velocity += new Vector2(inputHorizontal * Time.fixedDeltaTime, 0);
		}
	}

	void Climb()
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
			// On the ground only the vertical climb speed is approached; off it both axes are, at
			// 5 × deltaTime of the gap per frame.
			if (isGround)
			{
				velocity = Vector2.Lerp(velocity, new Vector2(velocity.x, inputVertical * speed), 5 * Time.deltaTime);
			}
			else
			{
				velocity = Vector2.Lerp(velocity, new Vector2(inputHorizontal * speed, inputVertical * speed), 5 * Time.deltaTime);
			}

			// Against a wall, sideways climbing drops to a tenth of its speed.
			if (inputHorizontal != 0 && isWall)
			{
				velocity = new Vector2(velocity.x * 0.1f, velocity.y);
			}

			if (inputVertical > 0) // 浮かないように 1浮いて2になると跳べない
			{
				// Pushing up into a ceiling or down onto ground hands vertical speed back to the
				// body.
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

		if (isClimb && !isGround)
		{
			// Sets the speed used by the next frame's climb.
			speed = 4;
		}
	}

	void FixedClimb()
	{
		if (isClimb)
		{
			rigidBody2D.velocity = velocity + external.velocity;
		}
	}

	void Move()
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
			// The target is slopeDirection scaled by speed, with the x sign taken from the input;
			// e.g. flat ground, input 1 and speed 5 give (5, 0).
			velocity = Vector2.Lerp(velocity, new Vector2(inputHorizontal * Mathf.Abs(slopeDirection.x) * speed, slopeDirection.y * speed), 5 * Time.deltaTime);
			if (isWall)
			{
				// Against a wall, x comes from the body rather than the target.
				velocity = new Vector2(rigidBody2D.velocity.x, velocity.y);
			}
			rigidBody2D.sharedMaterial.friction = 0;
			rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
		}

		// speed is set after the blend above, so switching between crouch and standing changes
		// speed from the next frame on.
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

	void FixedMove()
	{
		if (isMove)
		{
			rigidBody2D.velocity = velocity + external.velocity;
		}
	}



	void Fire()
	{
		// The burst coroutine starts once per fire mode; isFire mirrors inputFire, which Animation
		// turns into an attack clip.
		if (aiMode == 3)
		{
			if (coroutineFire == null)
			{
				coroutineFire = StartCoroutine(IEnumeratorFire());
			}
		}

		if (inputFire == 1)
		{
			isFire = true;
		}
		else
		{
			isFire = false;
		}
	}

	IEnumerator IEnumeratorFire()
	{
		inputHorizontal = 0;
		inputFlip = (int)Mathf.Sign(player.transform.position.x - boxCollider2D.bounds.center.x);

		if (range == 2)
		{
			inputCrouch = 1;
		}
		else
		{
			inputCrouch = 0;
		}

		// After 1 second of aiming, animationLoop becomes 5, 10 or 15, because Random.Range with
		// int arguments excludes 4.
		yield return new WaitForSeconds(1);
		animationLoop = Random.Range(1, 4) * 5;
		inputFire = 1;
	}

	/// <summary>
	/// Called from the attack clip: spawns gameObjects[4] at gameObjects[3], stops it colliding
	/// with this enemy and sends it at 30 units per second along the facing, plus External's
	/// velocity.
	/// </summary>
	public void AnimationEventFire1()
	{
		GameObject hitEffect = Instantiate(gameObjects[4], gameObjects[3].transform.position, transform.rotation);
		Physics2D.IgnoreCollision(hitEffect.GetComponent<Collider2D>(), GetComponent<Collider2D>());
		hitEffect.GetComponent<Rigidbody2D>().velocity = new Vector2(direction * 30, 0) + external.velocity;
	}
	/// <summary>
	/// Restarts the current clip from time 0 while animationLoop is above 1, so the clip plays
	/// animationLoop times in all; 5 gives four restarts and a final run.
	/// </summary>
	public void AnimationEventFire2()
	{
		if (animationLoop > 1)
		{
			animationLoop--;
			animator.Play(animator.GetCurrentAnimatorClipInfo(0)[0].clip.name, -1, 0);
		}
	}
	/// <summary>
	/// Ends the burst: clearing inputFire and the handle lets the next burst start afresh, and mode
	/// 0 lets AI choose again next frame.
	/// </summary>
	public void AnimationEventFire3()
	{
		inputFire = 0;
		coroutineFire = null;
		mode = 0;
	}

	void Animation()
	{
		// Airborne wins over every other state. When crouched or standing with none of fire, move
		// or idle true, animatorState keeps last frame's value.
		if (isJump || !isGround)
		{
			animatorState = "Enemy 4_Jump";
		}
		else if (isCrouch)
		{
			if (isFire)
			{
				animatorState = "Enemy 4_Crouch_Attack";
			}
			else if (isMove)
			{
				animatorState = "Enemy 4_Crouch_Move";
			}
			else if (isIdle)
			{
				animatorState = "Enemy 4_Crouch_Idle";
			}
		}
		else if (!isCrouch)
		{
			if (isFire)
			{
				animatorState = "Enemy 4_Stand_Attack";
			}
			else if (isMove)
			{
				animatorState = "Enemy 4_Stand_Move";
			}
			else if (isIdle)
			{
				animatorState = "Enemy 4_Stand_Idle";
			}
		}

		// activeSelf is checked because CheckHP may have deactivated the object earlier this
		// frame.
		if (!animator.GetCurrentAnimatorStateInfo(0).IsName(animatorState) && gameObject.activeSelf)
		{
			animator.Play(animatorState); // PlayはstateNameが同じだったら反応しない
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.tag == "Ladder")
		{
			isLadder = true;
		}
	}

	private void OnTriggerStay2D(Collider2D collision)
	{
		// Stay sets the flag again while inside a ladder, and Exit clears it.
		if (collision.gameObject.tag == "Ladder")
		{
			isLadder = true;
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.gameObject.tag == "Ladder")
		{
			isLadder = false;
		}
	}
}
