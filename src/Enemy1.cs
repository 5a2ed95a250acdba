/*
 * Drives one 2D enemy as a per-frame state machine over Rest, Patrol, Chase, Attack and Dead.
 * Decisions happen in Update and velocity writes in FixedUpdate. Each Update first runs a
 * mode-specific set of Check methods that refresh shared fields: distances to the player and
 * patrol point, ground, slope, overhead and forward obstacle flags, sight and attack reach. The
 * mode method then reads those flags to pick an animation, set the cached velocity, start jumps or
 * the patrol timer, and switch aiMode. The matching Fixed method repeats the same branch tests and
 * writes the cached velocity plus the External component's velocity to the Rigidbody2D, so both
 * halves must keep identical conditions. Attacks rely on two animation events to mark and end each
 * swing, and death freezes the body and fades the sprite before deactivating the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy1 : MonoBehaviour
{
    /// <summary>
    /// Two patrol targets at foot level, set once in Start: index 0 is the start point plus
    /// patrolDirection, index 1 the start point itself; patrolNumber picks the current one.
    /// </summary>
    Vector3[] patrolPosition = new Vector3[2];
    /// <summary>
    /// speed[0] is the walking speed and speed[1] the crouching speed that the mode methods pass to
    /// Move.
    /// </summary>
    float[] speed = new float[2];
    /// <summary>
    /// height[0] bounds the overhead and gap probes in CheckHole and CheckFaceHole; height[1] is
    /// the lower bound of the gap CheckFaceHole accepts.
    /// </summary>
    float[] height = new float[2];
    
    private Animator animator;
    private GameObject player;
    private External external;
    private Rigidbody2D rigidBody2D;
    private BoxCollider2D boxCollider2D;
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Handle of the running IEnumeratorPatrol; null means none is running, and every start site
    /// checks it so at most one turn-around timer exists.
    /// </summary>
    private Coroutine coroutinePatrol;
    private Vector3 playerPosition;
    private Vector3 playerDirection;
    private Vector3 patrolPositionDirection;
    /// <summary>
    /// Velocity chosen in Update by Idle or Move and applied in FixedUpdate; it carries over
    /// between frames so the Lerp calls ease from the last value.
    /// </summary>
    private Vector2 velocity;
    /// <summary>
    /// Unit-length travel direction along the ground from CheckSlope, (direction, 0) when flat;
    /// Move scales it by speed and Idle uses its vertical part.
    /// </summary>
    private Vector2 slopeDirection;
    private float playerHp;
    private float playerDistance;
    private float playerAngle;
    private float patrolPositionAngle;
    private float slopeAngle;
    private float jumpHeight;
    private float patrolPositionDistance;
    /// <summary>
    /// Facing sign: 1 when the Y rotation is 0° and -1 when it is 180°; every forward probe
    /// multiplies its offsets and directions by it.
    /// </summary>
    private int direction;
    /// <summary>
    /// Index into patrolPosition; it starts at 0, so the first walk heads to the patrolDirection
    /// point, and the patrol coroutine toggles it.
    /// </summary>
    private int patrolNumber;
    /// <summary>
    /// 0, 1 or 2 from CheckRange: 1 and 2 name which probe height, from gameObjects[1] or
    /// gameObjects[2], reaches the player, and 0 means neither.
    /// </summary>
    private int attackRange;
    /// <summary>
    /// Multi-frame action marker: null when free, "Jump" while airborne from a jump,
    /// "AnimationEventAttack1" during a swing, "Fade Out" while dying; most branches run only when
    /// it is null.
    /// </summary>
    private string actionState;
    private bool isGround;
    private bool isBlock;
    private bool isHighSlope;
    private bool isHole;
    private bool isFaceWall;
    private bool isFaceBlock;
    private bool isFaceHole;
    private bool isFaceTrap;
    private bool isSpot;
    private bool isRange;

    /// <summary>
    /// Set in CheckAlert; Patrol reads it to enter Chase and Chase reads it to fall back to Patrol.
    /// </summary>
    public bool isAlert;
    public aiModeEnum aiMode;
    public partrolModeEnum patrolMode;
    /// <summary>
    /// Seconds IEnumeratorPatrol waits before turning around or switching target.
    /// </summary>
    public int patrolDuration;
    /// <summary>
    /// Offset from the starting foot position to the first patrol point.
    /// </summary>
    public Vector3 patrolDirection;
    public chaseModeEnum chaseMode;
    /// <summary>
    /// gameObjects[0] is the origin of the sight rays; the y positions of gameObjects[1] and
    /// gameObjects[2] are the two attack probe heights.
    /// </summary>
    public GameObject[] gameObjects;

    private void Start()
    {
        player = GameObject.Find("Player");
        animator = GetComponent<Animator>();
        rigidBody2D = GetComponent<Rigidbody2D>();
        boxCollider2D = GetComponent<BoxCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        external = GetComponent<External>();

        // Each enemy gets its own zero-friction, zero-bounce material, so the friction edits in
        // Idle, Move and Jump affect only this body.
        rigidBody2D.sharedMaterial = new PhysicsMaterial2D() { friction = 0, bounciness = 0 };
        // Maps Y rotation to facing: 0° gives 0 / -90 + 1 = 1, and 180° gives 180 / -90 + 1 = -1.
        direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
        // Both points use the collider's bottom centre, the same reference CheckData measures
        // from, so patrol distances are foot to foot.
        patrolPosition[0] = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y) + patrolDirection;
        patrolPosition[1] = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y);
        height[0] = 4.402894f;
        height[1] = 3.128784f;
        speed[0] = 5;
        speed[1] = 2;
    }

    private void Update()
    {
        // A time scale of zero skips all AI work, so a paused game freezes decisions, and
        // FixedUpdate below applies the same guard to velocity writes.
        if (Time.timeScale != 0)
        {
            // Checks run before the mode method that reads them; CheckData comes first because
            // later decisions read its distances, and CheckSpot must precede CheckAlert, which
            // reads isSpot. Dead runs no checks because its collider gets disabled.
            switch (aiMode)
            {
                case aiModeEnum.Rest:
                    CheckData();
                    CheckGround();
                    CheckSlope();
                    Rest();
                    break;
                case aiModeEnum.Patrol:
                    CheckData();
                    CheckGround();
                    CheckBlock();
                    CheckSlope();
                    CheckHole();
                    CheckFaceWall();
                    CheckFaceBlock();
                    CheckFaceHole();
                    CheckFaceTrap();
                    CheckSpot();
                    CheckAlert();
                    Patrol();
                    break;
                case aiModeEnum.Chase:
                    CheckData();
                    CheckGround();
                    CheckBlock();
                    CheckSlope();
                    CheckHole();
                    CheckFaceWall();
                    CheckFaceBlock();
                    CheckFaceHole();
                    CheckFaceTrap();
                    CheckSpot();
                    CheckAlert();
                    CheckRange();
                    Chase();
                    break;
                case aiModeEnum.Attack:
                    CheckData();
                    CheckGround();
                    CheckBlock();
                    CheckSlope();
                    CheckHole();
                    CheckRange();
                    Attack();
                    break;
                case aiModeEnum.Dead:
                    Dead();
                    break;
            }
        }
    }

    private void FixedUpdate()
    {
        // Only applies the velocity chosen in the last Update; Dead writes nothing because its
        // body is frozen.
        if (Time.timeScale != 0)
        {
            switch (aiMode)
            {
                case aiModeEnum.Dead:
                    break;
                case aiModeEnum.Rest:
                    FixedRest();
                    break;
                case aiModeEnum.Patrol:
                    FixedPatrol();
                    break;
                case aiModeEnum.Chase:
                    FixedChase();
                    break;
                case aiModeEnum.Attack:
                    FixedAttack();
                    break;
            }
        }
    }

    void CheckData()
    {
        // Feet point: the bottom centre of this collider; the player's position below is taken the
        // same way from the player's collider.
        Vector3 startPos = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y);
        playerHp = player.GetComponent<HPController>().hp;

        playerPosition = player.GetComponent<BoxCollider2D>().bounds.center + new Vector3(0, -player.GetComponent<BoxCollider2D>().bounds.extents.y);
        playerDistance = Vector3.Distance(playerPosition, startPos);
        playerDirection = playerPosition - startPos;
        // Angle in degrees from the feet to the player, 90 or -90 when directly above or below;
        // the move branches stop when its absolute value rounds to 90.
        playerAngle = Mathf.Atan2(playerDirection.y, playerDirection.x) * Mathf.Rad2Deg;

        // Measured to the currently selected patrol target, so it changes as soon as the coroutine
        // toggles patrolNumber.
        patrolPositionDistance = Vector3.Distance(patrolPosition[patrolNumber], startPos);
        patrolPositionDirection = patrolPosition[patrolNumber] - startPos;
        patrolPositionAngle = Mathf.Atan2(patrolPositionDirection.y, patrolPositionDirection.x) * Mathf.Rad2Deg;
    }

    void CheckGround()
    {
        // Layers 0, 29, 30 and 31 count as ground; the full collider box is cast 0.1 down, so any
        // of them within 0.1 below sets isGround.
        LayerMask groundCheck = (1 << 0) | (1 << 29) | (1 << 30) | (1 << 31);
        if (Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.down, 0.1f, groundCheck))
        {
            isGround = true;
        }
        else
        {
            isGround = false;
        }
    }

    void CheckBlock()
    {
        // Two short casts ahead: the lower half of the collider moves 0.2 along a 60° upward line,
        // whose horizontal part is 0.2 × cos 60° = 0.1, and the upper half moves 0.1 straight
        // ahead, so both reach 0.1 forward. Layer 30 is not in this mask, unlike in CheckGround.
        LayerMask blockCheck = (1 << 0) | (1 << 29) | (1 << 31);
        Vector2 slopePoint = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4);
        Vector2 slopeSize = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 slopeDirection = new Vector2(direction, Mathf.Tan(60 * Mathf.Deg2Rad));
        float slopeCastDistance = 0.1f / Mathf.Cos(60 * Mathf.Deg2Rad);
        var castActionLanderIn = Physics2D.BoxCast(slopePoint, slopeSize, 0f, slopeDirection, slopeCastDistance, blockCheck);

        Vector2 landPoint = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4);
        Vector2 landSize = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 landDirection = Vector2.right * direction;
        float landCastDistance = 0.1f;
        var castActionWallLanderIn = Physics2D.BoxCast(landPoint, landSize, 0f, landDirection, landCastDistance, blockCheck);
        // When true, Move and Jump reset the cached velocity to zero.
        if (castActionLanderIn || castActionWallLanderIn)
        {
            isBlock = true;
        }
        else
        {
            isBlock = false;
        }
    }

    void CheckSlope()
    {
        LayerMask slopeCheck = (1 << 0) | (1 << 29) | (1 << 30) | (1 << 31);
        Vector2 point1 = boxCollider2D.bounds.center + new Vector3(-boxCollider2D.bounds.extents.x, -boxCollider2D.bounds.extents.y);
        Vector2 point2 = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x, -boxCollider2D.bounds.extents.y);
        // A ray that hits nothing reports distance 0, so a corner over empty space reads as the
        // nearer one in the comparisons below.
        var castActionDistance1 = Physics2D.Raycast(point1, Vector2.down, Mathf.Infinity, slopeCheck);
        var castActionDistance2 = Physics2D.Raycast(point2, Vector2.down, Mathf.Infinity, slopeCheck);

        // Treated as flat when both corners are the same height above ground, or when both are
        // more than 0.1 up, which covers being airborne; slopeDirection then stays horizontal.
        if (castActionDistance1.distance == castActionDistance2.distance || castActionDistance1.distance > 0.1f && castActionDistance2.distance > 0.1f)
        {
            slopeAngle = 0;
            slopeDirection = new Vector2(direction, 0);
        }
        else if (castActionDistance1.distance < castActionDistance2.distance)
        {
            // The left corner is nearer the ground, so a second ray 0.001 further right measures
            // the drop across 0.001 units; a drop of 0.001 gives atan2(0.001, 0.001) = 45°.
            var castActionSlopeDistance1 = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3(-boxCollider2D.bounds.extents.x + 1e-3f, -boxCollider2D.bounds.extents.y), Vector2.down, Mathf.Infinity, slopeCheck);
            slopeAngle = Mathf.Atan2(castActionSlopeDistance1.distance - castActionDistance1.distance, 1e-3f) * Mathf.Rad2Deg;
            // The ground falls to the right here, so facing right (direction 1) gives a downward y
            // and facing left an upward one.
            slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * (-1) * direction);
        }
        else if (castActionDistance1.distance > castActionDistance2.distance)
        {
            // Mirror case: the ground falls to the left, sampled 0.001 inward from the right
            // corner, and the y sign follows the facing the other way round.
            var castActionSlopeDistance2 = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x - 1e-3f, -boxCollider2D.bounds.extents.y), Vector2.down, Mathf.Infinity, slopeCheck);
            slopeAngle = Mathf.Atan2(castActionSlopeDistance2.distance - castActionDistance2.distance, 1e-3f) * Mathf.Rad2Deg;
            slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * 1 * direction);
        }
        // Above 60° Idle stops adding grip and lets the body slide.
        if (slopeAngle > 60)
        {
            isHighSlope = true;
        }
        else
        {
            isHighSlope = false;
        }
    }

    void CheckHole()
    {
        LayerMask holeCheck = (1 << 0) | (1 << 29) | (1 << 31);
        // The full collider is cast upward by height[0] minus its own height, which reaches
        // height[0] above the feet; a body 2 units tall casts 4.402894 - 2 ≈ 2.40 units. Any
        // ceiling in that span sets isHole, which the move branches answer with a crouch.
        if (Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.up, height[0] - boxCollider2D.bounds.size.y, holeCheck))
        {
            isHole = true;
        }
        else
        {
            isHole = false;
        }
    }

    void CheckFaceWall()
    {
        LayerMask wallCheck = (1 << 0) | (1 << 29) | (1 << 31);
        // These two casts are the same as in CheckBlock, and a hit on either is what lets the rest
        // of the test run.
        Vector2 slopeCheckPoint = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4);
        Vector2 slopeCheckSize = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 slopeCheckDirection = new Vector2(direction, Mathf.Tan(60 * Mathf.Deg2Rad));
        float slopeCheckDistance = 0.1f / Mathf.Cos(60 * Mathf.Deg2Rad);
        var checkFaceSlope = Physics2D.BoxCast(slopeCheckPoint, slopeCheckSize, 0f, slopeCheckDirection, slopeCheckDistance, wallCheck);

        Vector2 landCheckPoint = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4);
        Vector2 landCheckSize = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 landCheckDirection = Vector2.right * direction;
        float landCheckDistance = 0.1f;
        var checkFaceLanderIn = Physics2D.BoxCast(landCheckPoint, landCheckSize, 0f, landCheckDirection, landCheckDistance, wallCheck);

        // Ray 1 runs 0.1 forward from the top front corner; a hit means the obstacle reaches head
        // height.
        Vector2 wallCheckPoint1 = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x * direction, boxCollider2D.bounds.extents.y);
        Vector2 wallCheckDirection1 = Vector2.right * direction;
        float wallCheckDistance1 = 0.1f;
        var checkFaceWall1 = Physics2D.Raycast(wallCheckPoint1, wallCheckDirection1, wallCheckDistance1, wallCheck);

        // Rays 2 and 3 drop one body height from head level at 0.05 and 0.1 past the front edge,
        // so their distances locate the obstacle's top at two points.
        Vector2 wallCheckPoint2 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.05f) * direction, boxCollider2D.bounds.extents.y);
        Vector2 wallCheckDirection2 = Vector2.down;
        float wallCheckDistance2 = boxCollider2D.bounds.size.y;
        var checkFaceWall2 = Physics2D.Raycast(wallCheckPoint2, wallCheckDirection2, wallCheckDistance2, wallCheck);

        Vector2 wallCheckPoint3 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, boxCollider2D.bounds.extents.y);
        Vector2 wallCheckDirection3 = Vector2.down;
        float wallCheckDistance3 = boxCollider2D.bounds.size.y;
        var checkFaceWall3 = Physics2D.Raycast(wallCheckPoint3, wallCheckDirection3, wallCheckDistance3, wallCheck);

        // Ray 4 looks up from where ray 3 landed for anything overhanging that top.
        Vector2 wallCheckPoint4 = checkFaceWall3.point;
        Vector2 wallCheckDirection4 = Vector2.up;
        float wallCheckDistance4 = boxCollider2D.bounds.size.y;
        var checkFaceWall4 = Physics2D.Raycast(wallCheckPoint4, wallCheckDirection4, wallCheckDistance4, wallCheck);

        Vector2 wallCheckPoint5 = boxCollider2D.bounds.center;
        Vector2 wallCheckSize5 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y);
        Vector2 wallCheckDirection5 = Vector2.up;
        // size.y minus ray 3's distance is the height of the obstacle's top above the feet, and
        // the whole collider is cast up that far to test for headroom before climbing; a 2-unit
        // body with ray 3 at 1.5 casts 0.5.
        float wallCheckDistance5 = boxCollider2D.bounds.size.y - checkFaceWall3.distance;
        var checkFaceWall5 = Physics2D.BoxCast(wallCheckPoint5, wallCheckSize5, 0f, wallCheckDirection5, wallCheckDistance5, wallCheck);

        // The slope of the obstacle top is taken between the two drop rays.
        float checkFaceWallAngle = Mathf.Atan((checkFaceWall2.distance - checkFaceWall3.distance) / 0.05f) * Mathf.Rad2Deg;
        // Anything ahead counts as a wall unless it is a step: head-height ray clear, no overhang,
        // headroom free, top flatter than 60°, and ray 3 hitting.
        if (checkFaceSlope || checkFaceLanderIn)
        {
            if (!checkFaceWall1 &&
                !checkFaceWall4 &&
                !checkFaceWall5 &&
                checkFaceWallAngle < 60 &&
                checkFaceWall3)
            {
                // The step must also rise less than 3 above the feet; a 2-unit body with ray 3 at
                // 1.5 faces a 0.5 step, so isFaceWall stays false and the jump branch can take it.
                if (boxCollider2D.bounds.size.y - checkFaceWall3.distance < 3)
                {
                    isFaceWall = false;
                    return;
                }
            }
            isFaceWall = true;
        }
        else
        {
            isFaceWall = false;
        }
    }

    /// <summary>
    /// Repeats the CheckBlock casts into isFaceBlock, which the mode methods read as "something
    /// ahead" before consulting isFaceWall.
    /// </summary>
    void CheckFaceBlock()
    {
        LayerMask slopeCheck = (1 << 0) | (1 << 29) | (1 << 31);
        Vector2 slopePoint = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4);
        Vector2 slopeSize = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 slopeDirection = new Vector2(direction, Mathf.Tan(60 * Mathf.Deg2Rad));
        float slopeCastDistance = 0.1f / Mathf.Cos(60 * Mathf.Deg2Rad);
        var castActionLanderIn = Physics2D.BoxCast(slopePoint, slopeSize, 0f, slopeDirection, slopeCastDistance, slopeCheck);

        Vector2 landPoint = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4);
        Vector2 landSize = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 landDirection = Vector2.right * direction;
        float landCastDistance = 0.1f;
        var castActionWallLanderIn = Physics2D.BoxCast(landPoint, landSize, 0f, landDirection, landCastDistance, slopeCheck);
        if (castActionLanderIn || castActionWallLanderIn)
        {
            isFaceBlock = true;
        }
        else
        {
            isFaceBlock = false;
        }
    }

    void CheckFaceHole()
    {
        LayerMask holeCheck = (1 << 0) | (1 << 29) | (1 << 31);
        // Both rays start 0.1 past the front edge and 0.1 above the feet, one going down and one
        // going up, each up to height[0].
        Vector2 holeCheckPoint1 = boxCollider2D.bounds.center + new Vector3(
            (boxCollider2D.bounds.extents.x + 1e-1f) * direction,
            -boxCollider2D.bounds.extents.y + 1e-1f);
        Vector2 holeCheckDirection1 = Vector2.down;
        float holeCheckDistance1 = height[0];
        var holeDistanceUp = Physics2D.Raycast(holeCheckPoint1, holeCheckDirection1, holeCheckDistance1, holeCheck);

        Vector2 holeCheckPoint2 = boxCollider2D.bounds.center + new Vector3(
            (boxCollider2D.bounds.extents.x + 1e-1f) * direction,
            -boxCollider2D.bounds.extents.y + 1e-1f);
        Vector2 holeCheckDirection2 = Vector2.up;
        float holeCheckDistance2 = height[0];
        var holeDistanceDown = Physics2D.Raycast(holeCheckPoint2, holeCheckDirection2, holeCheckDistance2, holeCheck);
        // The two distances add up to the open gap at that spot; isFaceHole is set only when both
        // rays hit and the gap lies strictly between height[1] and height[0]. If either ray
        // misses, it stays false, and a true value leads the move branches to crouch.
        if (holeDistanceUp && holeDistanceDown && holeDistanceUp.distance + holeDistanceDown.distance < height[0] && holeDistanceUp.distance + holeDistanceDown.distance > height[1])
        {
            isFaceHole = true;
        }
        else
        {
            isFaceHole = false;
        }
    }

    void CheckFaceTrap()
    {
        LayerMask trapCheck = (1 << 0) | (1 << 29) | (1 << 31);
        // One ray drops twice the body height from head level 1 unit past the front edge, and the
        // full collider is cast 0.1 forward. A first hit tagged "Trap" on either cast sets
        // isFaceTrap. Each cast reports only its first collider, so a trap counts only when
        // nothing on these layers lies before it.
        Vector2 trapCheckPoint1 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 1) * direction, boxCollider2D.bounds.extents.y);
        Vector2 trapCheckDirection1 = Vector2.down;
        float trapCheckDistance1 = boxCollider2D.bounds.size.y * 2;
        var trapCheck1 = Physics2D.Raycast(trapCheckPoint1, trapCheckDirection1, trapCheckDistance1, trapCheck);

        Vector2 trapCheckPoint2 = boxCollider2D.bounds.center;
        Vector2 trapCheckSize2 = boxCollider2D.bounds.size;
        Vector2 trapCheckDirection2 = Vector2.right * direction;
        float trapCheckDistance2 = 0.1f;
        var trapCheck2 = Physics2D.BoxCast(trapCheckPoint2, trapCheckSize2, 0f, trapCheckDirection2, trapCheckDistance2, trapCheck);

        if (trapCheck1 && trapCheck1.collider.gameObject.tag == "Trap" || trapCheck2 && trapCheck2.collider.gameObject.tag == "Trap")
        {
            isFaceTrap = true;
        }
        else
        {
            isFaceTrap = false;
        }
    }

    void CheckSpot()
    {
        // The body-overlap test uses layer 8 alone; the sight mask adds the terrain layers so
        // walls stop the rays.
        LayerMask playerCheck = 1 << 8;
        LayerMask enemyCheck = (1 << 0) | (1 << 8) | (1 << 29) | (1 << 30) | (1 << 31);
        Vector2 pos1 = gameObjects[0].transform.position;
        Vector2 pos2 = gameObjects[0].transform.position;
        bool isCheck = false;

        // The loop steps by count / n = 2.5° from 0° to 22.5°, ten steps, casting a mirrored ray
        // up and down each time: a fan of about 45° that is 30 units long and points toward
        // direction.
        int n = 10;
        float count = 25;

        for (float i = 0; i < count; i += count / n)
        {
            float x = Mathf.Cos(i * Mathf.Deg2Rad);
            float y = Mathf.Sin(i * Mathf.Deg2Rad);

            var check1 = Physics2D.Raycast(pos1, new Vector2(x * direction, y), 30, enemyCheck);
            var check2 = Physics2D.Raycast(pos2, new Vector2(x * direction, -y), 30, enemyCheck);

            // A ray counts only when its first hit is the player object itself, so terrain in
            // between blocks sight.
            if (check1 && check1.collider.gameObject == player || check2 && check2.collider.gameObject == player)
            {
                isCheck = true;
            }
        }
        // A layer-8 collider overlapping the enemy's own box also counts as spotted, whichever way
        // it faces.
        if (Physics2D.OverlapBox(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, playerCheck))
        {
            isCheck = true;
        }
        if (isCheck)
        {
            isSpot = true;
        }
        else
        {
            isSpot = false;
        }
    }

    void CheckAlert()
    {
        // Between being spotted and the player passing 30 units away, the flag keeps its last
        // value: a player seen at 10 units who then hides keeps the chase going until the distance
        // exceeds 30.
        if (isSpot)
        {
            isAlert = true;
        }
        else if (playerDistance > 30)
        {
            isAlert = false;
        }
    }

    void CheckRange()
    {
        // Probes two heights, taken from gameObjects[1] and gameObjects[2], up to 1.5 units
        // forward from the front edge.
        LayerMask checkPlayer = 1 << 8;
        LayerMask checkWall = (1 << 0) | (1 << 8) | (1 << 29) | (1 << 30) | (1 << 31);
        Vector2 checkRangePoint1 = new Vector3(boxCollider2D.bounds.center.x + (boxCollider2D.bounds.extents.x * direction), gameObjects[1].transform.position.y);
        Vector2 checkRangeDirection1 = Vector2.right * direction;
        float checkRangeDistance1 = 1.5f;
        // The wall mask includes layer 8, so rays 1 and 2 stop at whatever comes first, player or
        // terrain; rays 3 and 4 see only layer 8.
        var checkRange1 = Physics2D.Raycast(checkRangePoint1, checkRangeDirection1, checkRangeDistance1, checkWall);

        Vector2 checkRangePoint2 = new Vector3(boxCollider2D.bounds.center.x + (boxCollider2D.bounds.extents.x * direction), gameObjects[2].transform.position.y);
        Vector2 checkRangeDirection2 = Vector2.right * direction;
        float checkRangeDistance2 = 1.5f;
        var checkRange2 = Physics2D.Raycast(checkRangePoint2, checkRangeDirection2, checkRangeDistance2, checkWall);
        Vector2 checkRangePoint3 = new Vector3(boxCollider2D.bounds.center.x + (boxCollider2D.bounds.extents.x * direction), gameObjects[1].transform.position.y);
        Vector2 checkRangeDirection3 = Vector2.right * direction;
        float checkRangeDistance3 = 1.5f;
        var checkRange3 = Physics2D.Raycast(checkRangePoint3, checkRangeDirection3, checkRangeDistance3, checkPlayer);

        Vector2 checkRangePoint4 = new Vector3(boxCollider2D.bounds.center.x + (boxCollider2D.bounds.extents.x * direction), gameObjects[2].transform.position.y);
        Vector2 checkRangeDirection4 = Vector2.right * direction;
        float checkRangeDistance4 = 1.5f;
        var checkRange4 = Physics2D.Raycast(checkRangePoint4, checkRangeDirection4, checkRangeDistance4, checkPlayer);

        // Both corners share one y, so each OverlapArea is a flat strip across the body's width at
        // that height, catching a player already overlapping the enemy.
        Vector2 checkRangePoint5 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x, gameObjects[1].transform.position.y);
        Vector2 checkRangePoint6 = new Vector3(boxCollider2D.bounds.center.x - boxCollider2D.bounds.extents.x, gameObjects[1].transform.position.y);
        var checkRange5 = Physics2D.OverlapArea(checkRangePoint5, checkRangePoint6, checkPlayer);

        Vector2 checkRangePoint7 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x, gameObjects[2].transform.position.y);
        Vector2 checkRangePoint8 = new Vector3(boxCollider2D.bounds.center.x - boxCollider2D.bounds.extents.x, gameObjects[2].transform.position.y);
        var checkRange6 = Physics2D.OverlapArea(checkRangePoint7, checkRangePoint8, checkPlayer);



        // checkRange holds the clear distance at each height and checkRangeDistance[0] holds the
        // player's distance, with the full 1.5 used when a ray misses.
        float[] checkRange = new float[2];
        float[] checkRangeDistance = new float[2];

        if (checkRange1.distance == 0)
        {
            checkRange[0] = checkRangeDistance1;
        }
        else
        {
            checkRange[0] = checkRange1.distance;
        }
        if (checkRange2.distance == 0)
        {
            checkRange[1] = checkRangeDistance2;
        }
        else
        {
            checkRange[1] = checkRange2.distance;
        }

        // Takes the farther of the two player hits; if neither hits, the 1.5 below is used.
        if (checkRange3.distance >= checkRange4.distance)
        {
            checkRangeDistance[0] = checkRange3.distance;
        }
        else
        {
            checkRangeDistance[0] = checkRange4.distance;
        }
        if (checkRangeDistance[0] == 0)
        {
            checkRangeDistance[0] = checkRangeDistance3;
        }

        // Direct contact wins first: the player as the first hit at height 1, or inside the
        // height-1 strip, gives 1, and the same at height 2 gives 2.
        if (checkRange1 && checkRange1.collider.gameObject == player || checkRange5)
        {
            attackRange = 1;
        }
        else if (checkRange2 && checkRange2.collider.gameObject == player || checkRange6)
        {
            attackRange = 2;
        }
        else if (checkRange[0] > checkRange[1] && checkRange[0] > checkRangeDistance[0])
        {
            attackRange = 1;
        }
        else if (checkRange[1] > checkRange[0] && checkRange[1] > checkRangeDistance[0])
        {
            attackRange = 2;
        }
        else
        {
            attackRange = 0;
        }
        if (attackRange != 0)
        {
            isRange = true;
        }
        else
        {
            isRange = false;
        }
    }

    void Rest()
    {
        AnimatorPlayClip("Enemy 1_Stand_Idle");
        Idle();

        // Own HP comes from the HPController on this object each frame; zero or less goes straight
        // to Dead.
        if (GetComponent<HPController>().hp <= 0)
        {
            aiMode = aiModeEnum.Dead;
        }
        else if (playerDistance < 50 && playerHp > 0)
        {
            aiMode = aiModeEnum.Patrol;
        }
    }

    void FixedRest()
    {
        FixedIdle();
    }

    /// <summary>
    /// Update half of patrolling; FixedPatrol must take the same branch from the same flags.
    /// </summary>
    void Patrol()
    {
        switch (patrolMode)
        {
            case partrolModeEnum.Idle:
                AnimatorPlayClip("Enemy 1_Stand_Idle");
                break;
            case partrolModeEnum.Flip:
                AnimatorPlayClip("Enemy 1_Stand_Idle");
                // Flip mode idles and keeps one timer running, which turns the enemy around every
                // patrolDuration.
                if (coroutinePatrol == null)
                {
                    coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                }
                break;
            case partrolModeEnum.Move:

                // Clear, grounded path: walk at speed[0] toward the target.
                if (isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
                {
                    // Arrival test: the floored distance is 0 within 1 unit, so 0.8 away counts as
                    // arrived, and an angle rounding to ±90 means the target is straight above or
                    // below. Either way the enemy stops, faces the target and starts the timer
                    // that swaps targets.
                    if (Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 1_Stand_Move");
                        Move(patrolPosition[patrolNumber], speed[0]);
                        Flip(patrolPosition[patrolNumber]);
                    }
                    else
                    {
                        AnimatorPlayClip("Enemy 1_Stand_Idle");
                        Flip(patrolPosition[patrolNumber]);
                        Idle();
                        if (coroutinePatrol == null)
                        {
                            coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                        }
                    }
                }
                else if ((isGround && isFaceHole && !isFaceTrap && actionState == null) ||
                        (isGround && isHole && !isFaceTrap && actionState == null))
                {
                    // A gap ahead or a low ceiling with no trap: the same arrival logic, but
                    // crouched at speed[1].
                    if (Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 1_Crouch_Move");
                        Move(patrolPosition[patrolNumber], speed[1]);
                        Flip(patrolPosition[patrolNumber]);
                    }
                    else
                    {
                        AnimatorPlayClip("Enemy 1_Crouch_Idle");
                        Flip(patrolPosition[patrolNumber]);
                        Idle();
                        if (coroutinePatrol == null)
                        {
                            coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                        }
                    }
                }
                else if ((isFaceBlock && isFaceWall && !isFaceHole && actionState == null) ||
                        (isFaceTrap && !isFaceHole && actionState == null))
                {
                    // A wall or trap ahead halts the walk and starts the timer, so the enemy turns
                    // toward the other point after patrolDuration.
                    AnimatorPlayClip("Enemy 1_Stand_Idle");
                    Flip(patrolPosition[patrolNumber]);
                    Idle();
                    if (coroutinePatrol == null)
                    {
                        coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                    }
                }
                else if ((isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null) ||
                        actionState == "Jump")
                {
                    // A climbable block ahead starts a jump, and actionState "Jump" keeps this
                    // branch chosen on later frames whatever the other flags say.
                    if (actionState == null)
                    {
                        actionState = "Jump";
                        AnimatorPlayClip("Enemy 1_Jump");
                        // jumpHeight tracks the highest y reached; the jump ends only once the
                        // body is below that peak and grounded, so still touching the ground right
                        // after take-off does not end it.
                        jumpHeight = transform.position.y;
                        Jump();
                    }
                    else if (actionState == "Jump")
                    {
                        jumpHeight = Mathf.Max(jumpHeight, transform.position.y);
                        if (transform.position.y < jumpHeight && isGround)
                        {
                            actionState = null;
                        }
                    }
                }
                else if (!isGround && actionState == null)
                {
                    // Airborne without a jump, such as after walking off a ledge: play the jump
                    // clip and let Idle copy the body's own velocity.
                    AnimatorPlayClip("Enemy 1_Jump");
                    Idle();
                }
                break;
        }
        // Each mode change stops the timer first, so a pending turn cannot fire after leaving
        // Patrol.
        if (GetComponent<HPController>().hp <= 0)
        {
            if (coroutinePatrol != null)
            {
                StopCoroutine(coroutinePatrol);
                coroutinePatrol = null;
            }
            aiMode = aiModeEnum.Dead;
        }
        else if (playerDistance > 50 || playerHp <= 0)
        {
            if (coroutinePatrol != null)
            {
                StopCoroutine(coroutinePatrol);
                coroutinePatrol = null;
            }
            coroutinePatrol = null;
            aiMode = aiModeEnum.Rest;
        }
        else if (isAlert)
        {
            if (coroutinePatrol != null)
            {
                StopCoroutine(coroutinePatrol);
                coroutinePatrol = null;
            }
            coroutinePatrol = null;
            aiMode = aiModeEnum.Chase;
        }
    }

    /// <summary>
    /// Physics half of patrolling: it writes velocity only, and in the jump branch it nudges
    /// sideways instead of overwriting, keeping the vertical speed Jump set.
    /// </summary>
    void FixedPatrol()
    {
        switch (patrolMode)
        {
            case partrolModeEnum.Idle:
                break;
            case partrolModeEnum.Flip:
                break;
            case partrolModeEnum.Move:
                if (isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
                {
                    if (Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
                    {
                        FixedMove();
                    }
                    else
                    {
                        FixedIdle();
                    }
                }
                else if ((isGround && isFaceHole && !isFaceTrap && actionState == null) ||
                        (isGround && isHole && !isFaceTrap && actionState == null))
                {
                    if (Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
                    {
                        FixedMove();
                    }
                    else
                    {
                        FixedIdle();
                    }
                }
                else if ((isFaceBlock && isFaceWall && !isFaceHole && actionState == null) ||
                        (isFaceTrap && !isFaceHole && actionState == null))
                {
                    FixedIdle();
                }
                else if ((isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null) ||
                        actionState == "Jump")
                {
                    if (actionState == "Jump")
                    {
                        FixedFloat(patrolPosition[patrolNumber]);
                    }
                }
                else if (!isGround && actionState == null)
                {
                    FixedIdle();
                }
                break;
        }
    }

    IEnumerator IEnumeratorPatrol()
    {
        // Waits patrolDuration seconds, then acts on patrolMode as it is at that moment.
        yield return new WaitForSeconds(patrolDuration);
        switch (patrolMode)
        {
            case partrolModeEnum.Flip:
                // Flipping toward a point one unit behind the collider centre always reverses the
                // facing.
                Flip(boxCollider2D.bounds.center + new Vector3(-direction, 0, 0));
                break;
            case partrolModeEnum.Move:
                // Toggles between the two patrol points and faces the new one; the following
                // Patrol frames walk there.
                switch (patrolNumber)
                {
                    case 0:
                        patrolNumber = 1;
                        break;
                    case 1:
                        patrolNumber = 0;
                        break;
                }
                Flip(patrolPosition[patrolNumber]);
                break;
            case partrolModeEnum.Idle:
                break;
        }
        // Clearing the handle lets Patrol start the next timer.
        coroutinePatrol = null;
    }

    /// <summary>
    /// Same branch structure as Patrol's move mode, but aimed at the player's feet and without
    /// timers; on reaching the player it just idles facing it.
    /// </summary>
    void Chase()
    {
        switch (chaseMode)
        {
            case chaseModeEnum.Idle:
                AnimatorPlayClip("Enemy 1_Stand_Idle");
                Flip(playerPosition);
                Idle();
                break;
            case chaseModeEnum.Move:
                if (isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
                {
                    if (Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 1_Stand_Move");
                        Move(playerPosition, speed[0]);
                        Flip(playerPosition);
                    }
                    else
                    {
                        AnimatorPlayClip("Enemy 1_Stand_Idle");
                        Flip(playerPosition);
                        Idle();
                    }
                }
                else if ((isGround && isFaceHole && !isFaceTrap && actionState == null) ||
                        (isGround && isHole && !isFaceTrap && actionState == null))
                {
                    if (Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 1_Crouch_Move");
                        Move(playerPosition, speed[1]);
                        Flip(playerPosition);
                    }
                    else
                    {
                        AnimatorPlayClip("Enemy 1_Crouch_Idle");
                        Flip(playerPosition);
                        Idle();
                    }
                }
                else if ((isFaceBlock && isFaceWall && !isFaceHole && actionState == null) ||
                        (isFaceTrap && !isFaceHole && actionState == null))
                {
                    AnimatorPlayClip("Enemy 1_Stand_Idle");
                    Flip(playerPosition);
                    Idle();
                }
                else if ((isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null) ||
                        actionState == "Jump")
                {
                    if (actionState == null)
                    {
                        actionState = "Jump";
                        AnimatorPlayClip("Enemy 1_Jump");
                        jumpHeight = transform.position.y;
                        Jump();
                    }
                    else if (actionState == "Jump")
                    {
                        jumpHeight = Mathf.Max(jumpHeight, transform.position.y);
                        if (transform.position.y < jumpHeight && isGround)
                        {
                            actionState = null;
                        }
                    }
                }
                else if (!isGround && actionState == null)
                {
                    AnimatorPlayClip("Enemy 1_Jump");
                    Idle();
                }
                break;
        }
        // The order of transitions matters: death first, then a distant or dead player to Rest,
        // then a lost alert to Patrol, and only then Attack when in reach and grounded.
        if (GetComponent<HPController>().hp <= 0)
        {
            aiMode = aiModeEnum.Dead;
        }
        else if (playerDistance > 50 || playerHp <= 0)
        {
            aiMode = aiModeEnum.Rest;
        }
        else if (!isAlert)
        {
            aiMode = aiModeEnum.Patrol;
        }
        else if (isRange && isGround)
        {
            aiMode = aiModeEnum.Attack;
        }
    }

    /// <summary>
    /// Must mirror Chase's branch tests so the velocity written matches the animation chosen.
    /// </summary>
    void FixedChase()
    {
        switch (chaseMode)
        {
            case chaseModeEnum.Idle:
                FixedIdle();
                break;
            case chaseModeEnum.Move:
                if (isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
                {
                    if (Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
                    {
                        FixedMove();
                    }
                    else
                    {
                        FixedIdle();
                    }
                }
                else if ((isGround && isFaceHole && !isFaceTrap && actionState == null) ||
                        (isGround && isHole && !isFaceTrap && actionState == null))
                {
                    if (Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
                    {
                        FixedMove();
                    }
                    else
                    {
                        FixedIdle();
                    }
                }
                else if ((isFaceBlock && isFaceWall && !isFaceHole && actionState == null) ||
                        (isFaceTrap && !isFaceHole && actionState == null))
                {
                    FixedIdle();
                }
                else if ((isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null) ||
                        actionState == "Jump")
                {
                    if (actionState == "Jump")
                    {
                        FixedFloat(playerPosition);
                    }
                }
                else if (!isGround && actionState == null)
                {
                    FixedIdle();
                }
                break;
        }
    }

    /// <summary>
    /// Picks a crouched swing for reach 2 or a low ceiling, otherwise a standing one, but only
    /// while actionState is null, so a swing already under way is not swapped. Leaving Attack for
    /// modes other than Dead happens in AnimationEventAttack2.
    /// </summary>
    void Attack()
    {
        if (attackRange == 2 && actionState == null || isHole && actionState == null)
        {
            AnimatorPlayClip("Enemy 1_Crouch_Attack");
        }
        else if (attackRange == 0 && !isHole && actionState == null || attackRange == 1 && !isHole && actionState == null)
        {
            AnimatorPlayClip("Enemy 1_Stand_Attack");
        }
        // Idle eases the body to rest during the swing.
        Idle();

        if (GetComponent<HPController>().hp <= 0)
        {
            // Clearing actionState lets Dead's one-time setup run.
            actionState = null;
            aiMode = aiModeEnum.Dead;
        }
    }

    void FixedAttack()
    {
        FixedIdle();
    }

    /// <summary>
    /// Called by an animation event: marks the swing as under way and turns to face the player.
    /// </summary>
    public void AnimationEventAttack1()
    {
        actionState = "AnimationEventAttack1";
        Flip(playerPosition);
    }

    /// <summary>
    /// Called by an animation event at the end of a swing: goes to Rest if the player is far or
    /// dead, to Chase if out of reach, otherwise stays in Attack for another swing, and frees
    /// actionState either way.
    /// </summary>
    public void AnimationEventAttack2()
    {
        if (playerDistance > 50 || playerHp <= 0)
        {
            aiMode = aiModeEnum.Rest;
        }
        else if (!isRange)
        {
            aiMode = aiModeEnum.Chase;
        }
        actionState = null;
    }

    void Dead()
    {
        // One-time setup, skipped on later frames because actionState ends as "Fade Out".
        if (actionState != "Dead" && actionState != "Fade Out")
        {
            actionState = "Dead";
            animator.enabled = false;
            rigidBody2D.constraints = RigidbodyConstraints2D.FreezeAll;
            boxCollider2D.enabled = false;
            actionState = "Fade Out";
        }
        if (actionState == "Fade Out")
        {
            if (spriteRenderer.color.a != 0)
            {
                // Color converts to Vector4, so alpha falls by Time.deltaTime per frame and a
                // fully opaque sprite fades in about one second; MoveTowards lands exactly on 0,
                // which the check above then catches.
                spriteRenderer.color = Vector4.MoveTowards(spriteRenderer.color, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0), Time.deltaTime);
            }
            else
            {
                // The object is deactivated, not destroyed.
                gameObject.SetActive(false);
            }
        }
    }

    void Flip(Vector3 pos)
    {
        // Mathf.Sign returns 1 for 0, so a target at the same x counts as to the right.
        int lookDirection = (int)Mathf.Sign(pos.x - boxCollider2D.bounds.center.x);
        if (direction != lookDirection)
        {
            // Rotation 0° faces right (lookDirection 1) and 180° faces left (-1).
            transform.localRotation = Quaternion.Euler(0, 90 - (lookDirection * 90), 0);
            // Shifts the object by twice the horizontal gap between its pivot and its collider
            // centre, measured before the turn.
            transform.position += new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2, 0, 0);
            // Facing is re-read from the new rotation with the same formula as in Start.
            direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
        }
    }

    void Idle()
    {
        if (isGround && !isHighSlope)
        {
            // Horizontal speed decays by a factor of 10 × deltaTime per frame, about a sixth at 60
            // fps, while y keeps the body's own velocity so gravity still acts.
            velocity = Vector2.Lerp(velocity, Vector2.zero, 10 * Time.deltaTime);
            velocity = new Vector2(velocity.x, rigidBody2D.velocity.y);

            // Friction is eased toward 10 at a rate scaled by the slope's vertical part. On flat
            // ground that part is 0 and friction stays as it was; on a slope it rises so the body
            // holds its place.
            rigidBody2D.sharedMaterial.friction = Mathf.Lerp(rigidBody2D.sharedMaterial.friction, 10, Mathf.Abs(slopeDirection.y) * Time.deltaTime);
            // Assigning the material again after editing it makes the body take up the new
            // friction value.
            rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
        }
        else
        {
            // In the air or on a slope over 60°, the cached velocity follows the body and friction
            // drops to 0, so it slides or falls freely.
            velocity = rigidBody2D.velocity;

            rigidBody2D.sharedMaterial.friction = 0;
            rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
        }
    }

    void FixedIdle()
    {
        // FixedIdle and FixedMove make the same write, adding the External component's velocity on
        // top at every physics step.
        rigidBody2D.velocity = velocity + external.velocity;
    }

    void Move(Vector3 pos, float sp)
    {
        // The heading comes from the target's side, not the current facing; the mode methods call
        // Flip after Move within the same frame.
        int lookDirection = (int)Mathf.Sign(pos.x - boxCollider2D.bounds.center.x);

        if (isBlock)
        {
            // Against a block, the eased velocity restarts from zero.
            velocity = Vector2.zero;
        }
        // Eases toward the speed along the slope: on flat ground with sp 5 the target is (±5, 0),
        // and the Lerp factor 5 × deltaTime is about 0.083 at 60 fps.
        velocity = Vector2.Lerp(velocity, new Vector2(lookDirection * Mathf.Abs(slopeDirection.x) * sp, slopeDirection.y * sp), 5 * Time.deltaTime);

        // Zero friction while walking, so ground contact does not slow the body.
        rigidBody2D.sharedMaterial.friction = 0;
        rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
    }

    void FixedMove()
    {
        rigidBody2D.velocity = velocity + external.velocity;
    }

    void Jump()
    {
        if (isBlock)
        {
            velocity = Vector2.zero;
        }
        // Only the y velocity is set, to 12 plus any External y velocity; x stays as the body had
        // it.
        rigidBody2D.velocity = new Vector2(rigidBody2D.velocity.x, 12 + external.velocity.y);

        rigidBody2D.sharedMaterial.friction = 0;
        rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
    }

    void Float()
    {
        rigidBody2D.sharedMaterial.friction = 0;
        rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
    }

    void FixedFloat(Vector3 pos)
    {
        int lookDirection = (int)Mathf.Sign(pos.x - boxCollider2D.bounds.center.x);
        // Adds lookDirection × fixedDeltaTime at each physics step, 0.02 at a 0.02 s step, so
        // airborne drift toward the target builds by 1 unit/s every 50 steps.
        rigidBody2D.velocity += new Vector2(lookDirection * Time.fixedDeltaTime, 0);
    }

    /// <summary>
    /// Top-level modes, switched by the mode methods and the animation events.
    /// </summary>
    public enum aiModeEnum
    {
        Rest,
        Patrol,
        Chase,
        Attack,
        Dead
    }

    /// <summary>
    /// Patrol behaviours: stand still, turn around on a timer, or walk between the two points.
    /// </summary>
    public enum partrolModeEnum
    {
        Idle,
        Flip,
        Move
    }

    /// <summary>
    /// Chase behaviours: stand facing the player, or pursue.
    /// </summary>
    public enum chaseModeEnum
    {
        Idle,
        Move
    }

    void AnimatorPlayClip(string animatorClip)
    {
        // Play is called only when layer 0 is not already in that state, so the per-frame calls
        // issue it only on a change of clip.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName(animatorClip))
        {
            animator.Play(animatorClip);
        }
    }
}
