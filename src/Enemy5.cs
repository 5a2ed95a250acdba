/*
 * Drives a 2D enemy through five modes held in aiMode: rest, patrol, chase, attack and dead. Each
 * Update, while the game is not paused, the current mode first refreshes its sensing flags through
 * a fixed sequence of Check methods, covering player and patrol-point geometry, ground, slope,
 * obstacles, gaps, traps, sight and firing lines. It then runs its mode method, which picks an
 * animation, prepares the velocity field and may change aiMode. FixedUpdate repeats the same
 * branch choice from those flags and writes that velocity to the Rigidbody2D, so the checks must
 * run before the mode logic reads them. Attack timing comes from three public AnimationEventAttack
 * methods, and death fades the sprite before deactivating the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Needs Animator, Rigidbody2D, BoxCollider2D, SpriteRenderer, External and HPController components
/// on the same object; HPController is also read from the player.
/// </summary>
public class Enemy5 : MonoBehaviour
{
    Animator animator;

    GameObject player;

    /// <summary>
    /// Supplies a velocity that FixedIdle, FixedMove and Jump add on top of the enemy's own motion,
    /// and that AnimationEventAttack2 adds to each projectile.
    /// </summary>
    External external;

    Rigidbody2D rigidBody2D;

    BoxCollider2D boxCollider2D;

    SpriteRenderer spriteRenderer;

    /// <summary>
    /// Handle of the pending patrol timer; null when none is running, which is how Patrol makes
    /// sure only one IEnumeratorPatrol runs at a time.
    /// </summary>
    Coroutine coroutinePatrol;

    /// <summary>
    /// Top-level state; Update and FixedUpdate switch on it, and only the mode methods and
    /// AnimationEventAttack3 change it.
    /// </summary>
    public enum aiModeEnum
    {
        Rest = 0,
        Patrol = 1,
        Chase = 2,
        Attack = 3,
        Dead = 4,
    }

    /// <summary>
    /// Sub-mode used while aiMode is Patrol: stand still, turn around every patrolDuration seconds,
    /// or walk between the two patrolPosition points.
    /// </summary>
    public enum partrolModeEnum
    {
        Idle = 0,
        Flip = 1,
        Move = 2,
    }

    /// <summary>
    /// Sub-mode used while aiMode is Chase: stand facing the player, or move toward the player.
    /// </summary>
    public enum chaseModeEnum
    {
        Idle = 0,
        Move = 1,
    }


    /// <summary>
    /// Bottom-centre of the player's collider, refreshed by CheckData; the enemy's own reference
    /// point is its bottom-centre too, so distances are measured foot to foot.
    /// </summary>
    Vector3 playerPosition;

    Vector3 playerDirection;

    Vector3 patrolPositionDirection;

    Vector2 velocity;

    /// <summary>
    /// Direction along the ground under the enemy for the current facing, set by CheckSlope; it is
    /// (direction, 0) on flat ground.
    /// </summary>
    Vector2 slopeDirection;

    /// <summary>
    /// Index 0 is the start point shifted by patrolDirection, index 1 is the start point itself;
    /// patrolNumber picks the current target.
    /// </summary>
    Vector3[] patrolPosition = new Vector3[2];

    /// <summary>
    /// Index 0 is the standing move speed, index 1 the crouching move speed, in units per second.
    /// </summary>
    float[] speed = new float[2];

    /// <summary>
    /// Index 0 is the upper and index 1 the lower bound on vertical clearance that CheckHole and
    /// CheckFaceHole use to decide when the enemy moves crouched.
    /// </summary>
    float[] height = new float[2];

    float playerHp;

    float playerDistance;

    float playerAngle;

    float patrolPositionAngle;

    float slopeAngle;

    /// <summary>
    /// Highest transform y seen during the current jump; the jump ends once the enemy is below it
    /// again and grounded.
    /// </summary>
    float jumpHeight;

    float patrolPositionDistance;

    int patrolNumber;

    /// <summary>
    /// 0 when no firing line is chosen, 1 for the line at the height of gameObjects[1], 2 for the
    /// line at gameObjects[2], which Attack plays crouched; set by CheckRange.
    /// </summary>
    int attackRange;

    /// <summary>
    /// Null when the enemy is free to choose an action; otherwise "Jump", "AnimationEventAttack1",
    /// "Dead" or "Fade Out", which lock the mode methods into finishing that action.
    /// </summary>
    string actionState;

    bool isGround;

    bool isBlock;

    bool isHighSlope;

    bool isHole;
    bool isFaceWall;

    bool isFaceBlock;

    bool isFaceHole;

    bool isFaceTrap;

    bool isSpot;

    bool isRange;


    /// <summary>
    /// Latched by CheckAlert: set whenever the player is spotted and cleared only when the player
    /// is more than 30 units away.
    /// </summary>
    public bool isAlert;

    /// <summary>
    /// Facing sign, 1 for right (y rotation 0) and -1 for left (y rotation 180); every forward
    /// probe is aimed with it.
    /// </summary>
    public int direction;

    public aiModeEnum aiMode;

    public partrolModeEnum patrolMode;

    /// <summary>
    /// Seconds IEnumeratorPatrol waits before turning or switching patrol target.
    /// </summary>
    public int patrolDuration;

    /// <summary>
    /// Offset from the start point to the second patrol point.
    /// </summary>
    public Vector3 patrolDirection;


    public chaseModeEnum chaseMode;


    /// <summary>
    /// Indices used: 0 eye point for CheckSpot, 1 and 2 the heights of the two firing lines, 3
    /// projectile spawn point, 4 projectile prefab, 5 an object hidden on death along with 3.
    /// </summary>
    public GameObject[] gameObjects;

    void Start()
    {
        // Requires an object named Player to exist when this runs, because CheckData reads this
        // reference every frame.
        player = GameObject.Find("Player");

        animator = GetComponent<Animator>();

        rigidBody2D = GetComponent<Rigidbody2D>();

        boxCollider2D = GetComponent<BoxCollider2D>();

        spriteRenderer = GetComponent<SpriteRenderer>();

        external = GetComponent<External>();

        // Because the material is created here for this body, the friction edits in Idle, Move and
        // Jump affect only this enemy.
        rigidBody2D.sharedMaterial = new PhysicsMaterial2D() { friction = 0, bounciness = 0 };

        // Maps the y rotation to a facing sign: 0 degrees gives 0 / -90 + 1 = 1, 180 degrees gives
        // -2 + 1 = -1.
        direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);

        // Patrol points are taken from the collider's bottom-centre, the same reference CheckData
        // measures from, so patrolPositionDistance drops to about zero at the point.
        patrolPosition[0] = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y) + patrolDirection;
        patrolPosition[1] = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y);

        height[0] = 4.402894f;
        height[1] = 3.128784f;

        speed[0] = 5;
        speed[1] = 2;
    }

    void Update()
    {
        // A time scale of zero is treated as paused; neither sensing nor mode logic runs, and the
        // velocity field keeps its value until play resumes.
        if (Time.timeScale != 0)
        {
            switch (aiMode)
            {
                case aiModeEnum.Rest:

                    // Rest only needs ground and slope, which Idle uses to decide on braking and
                    // friction.
                    CheckData();

                    CheckGround();

                    CheckSlope();


                    Rest();

                    break;

                case aiModeEnum.Patrol:

                    // CheckData comes first because CheckAlert reads playerDistance, and every
                    // obstacle flag must be fresh before Patrol picks a movement branch.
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

                    // CheckRange runs only in Chase and Attack, so isRange keeps an old value
                    // while patrolling or resting.
                    CheckRange();


                    Chase();

                    break;

                case aiModeEnum.Attack:

                    // Attack skips the facing probes and sight checks: it never moves, and its
                    // only exits are death and AnimationEventAttack3.
                    CheckData();

                    CheckGround();

                    CheckBlock();

                    CheckSlope();

                    CheckHole();

                    CheckRange();


                    Attack();

                    break;

                case aiModeEnum.Dead:


                    // Dead runs no sensing checks, only its freeze and fade sequence.
                    Dead();

                    break;
            }
        }
    }

    /// <summary>
    /// Physics-step half of each mode: writes the velocity chosen in Update to the Rigidbody2D.
    /// Dead has no fixed-step work because its body is frozen.
    /// </summary>
    void FixedUpdate()
    {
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
        // Bottom-centre of the enemy's box; every distance and angle below is measured from here.
        Vector2 boxCenterPosition = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y);


        playerHp = player.GetComponent<HPController>().hp;

        playerPosition = player.GetComponent<BoxCollider2D>().bounds.center + new Vector3(0, -player.GetComponent<BoxCollider2D>().bounds.extents.y);

        playerDistance = Vector3.Distance(playerPosition, boxCenterPosition);

        playerDirection = playerPosition - (Vector3)boxCenterPosition;

        // Angle in degrees in -180..180; values that round to plus or minus 90 mean the target is
        // straight above or below, which the mode methods treat as arrived.
        playerAngle = Mathf.Atan2(playerDirection.y, playerDirection.x) * Mathf.Rad2Deg;


        // Recomputed against whichever patrol point patrolNumber selects, so swapping patrolNumber
        // in IEnumeratorPatrol retargets on the next frame.
        patrolPositionDistance = Vector3.Distance(patrolPosition[patrolNumber], boxCenterPosition);

        patrolPositionDirection = patrolPosition[patrolNumber] - (Vector3)boxCenterPosition;

        patrolPositionAngle = Mathf.Atan2(patrolPositionDirection.y, patrolPositionDirection.x) * Mathf.Rad2Deg;


    }

    void CheckGround()
    {
        // Layers 0, 29, 30 and 31 count as ground; the obstacle checks leave out layer 30, so
        // surfaces on it can be stood on but never block, wall or gap the enemy.
        LayerMask layerMask = 1 << 0 | 1 << 29 | 1 << 30 | 1 << 31;

        // Casts the whole box 0.1 units down; any hit within that distance counts as standing.
        if (Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.down, 0.1f, layerMask))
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
        LayerMask layerMask = 1 << 0 | 1 << 29 | 1 << 31;

        Vector2 startPosition1 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4);
        Vector2 size1 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        // The lower half of the box is cast up and forward along a 60 degree line; 0.1 / cos 60° =
        // 0.2 along it covers the same 0.1 horizontally as the upper cast, so a rise gentler than
        // this path is cleared while a steeper face is hit.
        Vector2 direction1 = new Vector2(direction, Mathf.Tan(60 * Mathf.Deg2Rad));
        float distance1 = 0.1f / Mathf.Cos(60 * Mathf.Deg2Rad);
        RaycastHit2D raycastHit1 = Physics2D.BoxCast(startPosition1, size1, 0, direction1, distance1, layerMask);

        Vector2 startPosition2 = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4);
        Vector2 size2 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        // The upper half is cast straight forward 0.1 units to catch anything at body height.
        Vector2 direction2 = Vector2.right * direction;
        float distance2 = 0.1f;
        RaycastHit2D raycastHit2 = Physics2D.BoxCast(startPosition2, size2, 0, direction2, distance2, layerMask);


        // isBlock only zeroes the velocity in Move and Jump; the movement branches test
        // isFaceBlock instead.
        if (raycastHit1 || raycastHit2)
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
        LayerMask layerMask = 1 << 0 | 1 << 29 | 1 << 30 | 1 << 31;

        // Rays go down from both bottom corners; a ray that hits nothing reports distance 0.
        Vector2 startPosition1 = boxCollider2D.bounds.center + new Vector3(-boxCollider2D.bounds.extents.x, -boxCollider2D.bounds.extents.y);
        Vector2 startPosition2 = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x, -boxCollider2D.bounds.extents.y);
        RaycastHit2D raycastHit1 = Physics2D.Raycast(startPosition1, Vector2.down, Mathf.Infinity, layerMask);
        RaycastHit2D raycastHit2 = Physics2D.Raycast(startPosition2, Vector2.down, Mathf.Infinity, layerMask);


        // Equal distances, or both corners more than 0.1 above the surface, count as flat:
        // slopeAngle 0 and slopeDirection straight ahead.
        if (raycastHit1.distance == raycastHit2.distance || raycastHit1.distance > 0.1f && raycastHit2.distance > 0.1f)
        {
            slopeAngle = 0;
            slopeDirection = new Vector2(direction, 0);
        }
        else if (raycastHit1.distance < raycastHit2.distance)
        {
            // Ground is nearer under the left corner, so it falls away to the right; a second ray
            // 0.001 units inward measures the drop over that short step.
            RaycastHit2D raycastHit = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3(-boxCollider2D.bounds.extents.x + 0.001f, -boxCollider2D.bounds.extents.y), Vector2.down, Mathf.Infinity, layerMask);

            // Worked example: left corner 0.010 above ground and the inner ray at 0.011 gives
            // atan2(0.001, 0.001) = 45 degrees.
            slopeAngle = Mathf.Atan2(raycastHit.distance - raycastHit1.distance, 0.001f) * Mathf.Rad2Deg;
            // With ground falling to the right, facing right (direction 1) gives a downward y and
            // facing left an upward y, so slopeDirection follows the surface in the facing
            // direction.
            slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * -1 * direction);
        }
        else if (raycastHit1.distance > raycastHit2.distance)
        {
            // Mirror case: ground is nearer under the right corner and falls away to the left,
            // measured 0.001 inward from that corner.
            RaycastHit2D raycastHit = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x - 0.001f, -boxCollider2D.bounds.extents.y), Vector2.down, Mathf.Infinity, layerMask);

            slopeAngle = Mathf.Atan2(raycastHit.distance - raycastHit2.distance, 0.001f) * Mathf.Rad2Deg;
            slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * 1 * direction);
        }

        // Slopes over 60 degrees make Idle drop friction and stop braking, so the body slides.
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
        LayerMask layerMask = 1 << 0 | 1 << 29 | 1 << 31;

        // The box is swept up by height[0] minus its own height, so its top reaches height[0]
        // above the enemy's feet; any solid in that band means the head room is under height[0].
        if (Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.up, height[0] - boxCollider2D.bounds.size.y, layerMask))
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
        LayerMask layerMask = 1 << 0 | 1 << 29 | 1 << 31;

        // The first two casts repeat CheckBlock; the rest decide whether what blocks the front is
        // a low step the enemy may jump onto.
        Vector2 startPosition1 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4);
        Vector2 size1 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 direction1 = new Vector2(direction, Mathf.Tan(60 * Mathf.Deg2Rad));
        float distance1 = 0.1f / Mathf.Cos(60 * Mathf.Deg2Rad);
        RaycastHit2D raycastHit1 = Physics2D.BoxCast(startPosition1, size1, 0, direction1, distance1, layerMask);

        Vector2 startPosition2 = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4);
        Vector2 size2 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 direction2 = Vector2.right * direction;
        float distance2 = 0.1f;
        RaycastHit2D raycastHit2 = Physics2D.BoxCast(startPosition2, size2, 0, direction2, distance2, layerMask);


        // Ray 3 looks forward 0.1 from the top front corner; a hit means the obstacle reaches full
        // body height.
        Vector2 startPosition3 = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x * direction, boxCollider2D.bounds.extents.y);
        Vector2 direction3 = Vector2.right * direction;
        float distance3 = 0.1f;
        RaycastHit2D raycastHit3 = Physics2D.Raycast(startPosition3, direction3, distance3, layerMask);

        // Rays 4 and 5 drop from body-top height at 0.05 and 0.1 beyond the front edge; their
        // distances give the height of the step top and its slope.
        Vector2 startPosition4 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.05f) * direction, boxCollider2D.bounds.extents.y);
        Vector2 direction4 = Vector2.down;
        float distance4 = boxCollider2D.bounds.size.y;
        RaycastHit2D raycastHit4 = Physics2D.Raycast(startPosition4, direction4, distance4, layerMask);

        Vector2 startPosition5 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, boxCollider2D.bounds.extents.y);
        Vector2 direction5 = Vector2.down;
        float distance5 = boxCollider2D.bounds.size.y;
        RaycastHit2D raycastHit5 = Physics2D.Raycast(startPosition5, direction5, distance5, layerMask);


        // Ray 6 looks up from the step top for an overhang within one body height.
        Vector2 startPosition6 = raycastHit5.point;
        Vector2 direction6 = Vector2.up;
        float distance6 = boxCollider2D.bounds.size.y;
        RaycastHit2D raycastHit6 = Physics2D.Raycast(startPosition6, direction6, distance6, layerMask);

        // Box 7 sweeps the enemy's own box upward by the step height, size.y - hit5.distance, to
        // check there is room to rise that far.
        Vector2 startPosition7 = boxCollider2D.bounds.center;
        Vector2 size7 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y);
        Vector2 direction7 = Vector2.up;
        float distance7 = boxCollider2D.bounds.size.y - raycastHit5.distance;
        RaycastHit2D raycastHit7 = Physics2D.BoxCast(startPosition7, size7, 0, direction7, distance7, layerMask);


        // Slope of the step top between rays 4 and 5; for example a 0.05 difference in drop over
        // the 0.05 spacing gives atan(1) = 45 degrees.
        float angle = Mathf.Atan((raycastHit4.distance - raycastHit5.distance) / 0.05f) * Mathf.Rad2Deg;


        if (raycastHit1 || raycastHit2)
        {
            // The front counts as a jumpable step only when the top front is clear, nothing hangs
            // over the step or above the enemy, the step top is flatter than 60 degrees, and ray 5
            // actually found it.
            if (!raycastHit3 && !raycastHit6 && !raycastHit7 && angle < 60 && raycastHit5)
            {
                // Step height is body height minus ray 5's drop; with a 4 unit box and a drop of
                // 2.5 the step is 1.5, under 3, so it is not a wall and Patrol and Chase take
                // their jump branch.
                if (boxCollider2D.bounds.size.y - raycastHit5.distance < 3)
                {
                    isFaceWall = false;
                }
                else
                {
                    isFaceWall = true;
                }
            }
            else
            {
                isFaceWall = true;
            }
        }
        else
        {
            isFaceWall = false;
        }
    }

    void CheckFaceBlock()
    {
        // Same two casts as CheckBlock, kept as a separate flag that the movement branches test.
        LayerMask layerMask = 1 << 0 | 1 << 29 | 1 << 31;

        Vector2 startPosition1 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4);
        Vector2 size1 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 direction1 = new Vector2(direction, Mathf.Tan(60 * Mathf.Deg2Rad));
        float distance1 = 0.1f / Mathf.Cos(60 * Mathf.Deg2Rad);
        RaycastHit2D raycastHit1 = Physics2D.BoxCast(startPosition1, size1, 0, direction1, distance1, layerMask);

        Vector2 startPosition2 = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4);
        Vector2 size2 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 direction2 = Vector2.right * direction;
        float distance2 = 0.1f;
        RaycastHit2D raycastHit2 = Physics2D.BoxCast(startPosition2, size2, 0, direction2, distance2, layerMask);


        if (raycastHit1 || raycastHit2)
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
        LayerMask layerMask = 1 << 0 | 1 << 29 | 1 << 31;

        // Probe point 0.1 beyond the front edge and 0.1 above the feet; rays up and down from it
        // measure the vertical gap ahead.
        Vector2 startPosition1 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, -boxCollider2D.bounds.extents.y + 0.1f);
        Vector2 direction1 = Vector2.down;
        float distance1 = height[0];
        RaycastHit2D raycastHit1 = Physics2D.Raycast(startPosition1, direction1, distance1, layerMask);

        Vector2 startPosition2 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, -boxCollider2D.bounds.extents.y + 0.1f);
        Vector2 direction2 = Vector2.up;
        float distance2 = height[0];
        RaycastHit2D raycastHit2 = Physics2D.Raycast(startPosition2, direction2, distance2, layerMask);


        // The two distances add up to the clear height at the probe; a gap between height[1] and
        // height[0] sends Patrol and Chase into the crouch clips at speed[1]. If either ray hits
        // nothing, the flag stays false.
        if (raycastHit1 && raycastHit2 && raycastHit1.distance + raycastHit2.distance < height[0] && raycastHit1.distance + raycastHit2.distance > height[1])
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
        LayerMask layerMask = 1 << 0 | 1 << 29 | 1 << 31;

        // Ray down from one unit ahead of the front edge, starting at body-top height and reaching
        // twice the body height, so a trap on the floor ahead or in a dip is seen before contact.
        Vector2 startPosition1 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 1) * direction, boxCollider2D.bounds.extents.y);
        Vector2 direction1 = Vector2.down;
        float distance1 = boxCollider2D.bounds.size.y * 2;
        RaycastHit2D raycastHit1 = Physics2D.Raycast(startPosition1, direction1, distance1, layerMask);

        // Box cast 0.1 forward for a trap directly in front.
        RaycastHit2D raycastHit2 = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.right * direction, 0.1f, layerMask);


        // Only colliders tagged Trap count; && binds tighter than ||, so each hit is tested with
        // its own tag.
        if (raycastHit1 && raycastHit1.collider.gameObject.tag == "Trap" || raycastHit2 && raycastHit2.collider.gameObject.tag == "Trap")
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
        // Layer 8 alone is used for touch detection; the sight rays also include the blocking
        // layers, so walls stop them before they reach the player.
        LayerMask layerMask1 = 1 << 8;
        LayerMask layerMask2 = 1 << 0 | 1 << 8 | 1 << 29 | 1 << 30 | 1 << 31;


        Vector2 startPosition1 = gameObjects[0].transform.position;
        Vector2 startPosition2 = gameObjects[0].transform.position;

        bool isForward = false;

        // Fans 20 ray pairs from the eye point, at 0, 1.25, ... 23.75 degrees above and below the
        // facing direction, each 100 units long; the 0 degree pair casts the same ray twice.
        for (float a = 25, b = 0; b < a; b += a / 20)
        {
            float x = Mathf.Cos(b * Mathf.Deg2Rad);
            float y = Mathf.Sin(b * Mathf.Deg2Rad);

            RaycastHit2D raycastHit1 = Physics2D.Raycast(startPosition1, new Vector2(x * direction, y), 100, layerMask2);
            RaycastHit2D raycastHit2 = Physics2D.Raycast(startPosition2, new Vector2(x * direction, -y), 100, layerMask2);


            Debug.DrawRay(startPosition1, new Vector2(x * direction, y) * 100, Color.green);
            Debug.DrawRay(startPosition2, new Vector2(x * direction, -y) * 100, Color.green);


            // A ray sees the player only if the player's collider is its first hit.
            if (raycastHit1 && raycastHit1.collider.gameObject == player || raycastHit2 && raycastHit2.collider.gameObject == player)
            {
                isForward = true;
            }
        }

        // Anything on layer 8 overlapping the enemy's own box also counts as spotted, whatever the
        // facing.
        Collider2D collider = Physics2D.OverlapBox(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, layerMask1);


        if (isForward || collider)
        {
            isSpot = true;
        }
        else
        {
            isSpot = false;
        }
    }

    /// <summary>
    /// Between spotting and 30 units away the previous value holds, so losing line of sight alone
    /// does not end a chase.
    /// </summary>
    void CheckAlert()
    {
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
        LayerMask layerMask1 = 1 << 8;
        LayerMask layerMask2 = 1 << 0 | 1 << 8 | 1 << 29 | 1 << 30 | 1 << 31;


        // Rays 1 and 2 run forward 100 units from the front edge at the two firing heights and
        // stop at the first blocker or layer 8 collider.
        Vector2 startPosition1 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[1].transform.position.y);
        Vector2 direction1 = Vector2.right * direction;
        float distance1 = 100;
        RaycastHit2D raycastHit1 = Physics2D.Raycast(startPosition1, direction1, distance1, layerMask2);

        Vector2 startPosition2 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[2].transform.position.y);
        Vector2 direction2 = Vector2.right * direction;
        float distance2 = 100;
        RaycastHit2D raycastHit2 = Physics2D.Raycast(startPosition2, direction2, distance2, layerMask2);


        // Rays 3 and 4 repeat those lines against layer 8 only, so they pass through blockers.
        Vector2 startPosition3 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[1].transform.position.y);
        Vector2 direction3 = Vector2.right * direction;
        float distance3 = 100;
        RaycastHit2D raycastHit3 = Physics2D.Raycast(startPosition3, direction3, distance3, layerMask1);

        Vector2 startPosition4 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[2].transform.position.y);
        Vector2 direction4 = Vector2.right * direction;
        float distance4 = 100;
        RaycastHit2D raycastHit4 = Physics2D.Raycast(startPosition4, direction4, distance4, layerMask1);


        // Overlap areas spanning the enemy's width at each firing height catch a layer 8 collider
        // already inside the enemy's box.
        Vector2 startPosition5 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x, gameObjects[1].transform.position.y);
        Vector2 endPosition5 = new Vector3(boxCollider2D.bounds.center.x - boxCollider2D.bounds.extents.x, gameObjects[1].transform.position.y);
        Collider2D collider1 = Physics2D.OverlapArea(startPosition5, endPosition5, layerMask1);

        Vector2 startPosition6 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x, gameObjects[2].transform.position.y);
        Vector2 endPosition6 = new Vector3(boxCollider2D.bounds.center.x - boxCollider2D.bounds.extents.x, gameObjects[2].transform.position.y);
        Collider2D collider2 = Physics2D.OverlapArea(startPosition6, endPosition6, layerMask1);


        float distance5;

        // A ray that hits nothing reports distance 0, which is replaced by the full 100 so a clear
        // line counts as the longest.
        if (raycastHit1.distance == 0)
        {
            distance5 = distance1;
        }
        else
        {
            distance5 = raycastHit1.distance;
        }

        float distance6 = 0;

        if (raycastHit2.distance == 0)
        {
            distance6 = distance2;
        }
        else
        {
            distance6 = raycastHit2.distance;
        }

        float distance8 = 0;

        // distance8 is the farther of the two layer 8 hits, or 100 when neither line reaches any.
        if (raycastHit3.distance >= raycastHit4.distance)
        {
            distance8 = raycastHit3.distance;
        }
        else
        {
            distance8 = raycastHit4.distance;
        }

        if (distance8 == 0)
        {
            distance8 = distance4;
        }


        if (raycastHit1 && raycastHit1.collider.gameObject == player || collider1)
        {
            attackRange = 1;
        }
        else if (raycastHit2 && raycastHit2.collider.gameObject == player || collider2)
        {
            attackRange = 2;
        }
        else if (distance5 > distance6 && distance5 > distance8)
        {
            attackRange = 0;
        }
        else if (distance6 > distance5 && distance6 > distance8)
        {
            attackRange = 2;
        }
        else
        {
            attackRange = 0;
        }

        // Chase tests isRange to enter Attack, and AnimationEventAttack3 tests it to stay there.
        if (attackRange != 0)
        {
            isRange = true;
        }
        else
        {
            isRange = false;
        }
    }

    /// <summary>
    /// Waits in place until the player is within 100 units and alive; own hit points at or below
    /// zero go straight to Dead.
    /// </summary>
    void Rest()
    {
        AnimatorPlayClip("Enemy 5_Stand_Idle");


        Idle();


        if (GetComponent<HPController>().hp <= 0)
        {
            aiMode = aiModeEnum.Dead;
        }
        else if (playerDistance < 100 && playerHp > 0)
        {
            aiMode = aiModeEnum.Patrol;
        }
    }

    void FixedRest()
    {
        FixedIdle();
    }

    /// <summary>
    /// Runs the patrol sub-mode, then checks transitions in priority order: own death, player dead
    /// or beyond 100 units, alert.
    /// </summary>
    void Patrol()
    {
        switch (patrolMode)
        {
            // Idle only sets the animation; neither this method nor FixedPatrol touches the
            // velocity, so physics alone moves the body.
            case partrolModeEnum.Idle:


                AnimatorPlayClip("Enemy 5_Stand_Idle");


                break;

            case partrolModeEnum.Flip:


                AnimatorPlayClip("Enemy 5_Stand_Idle");


                // A timer starts only when none is pending and clears its handle when done, so the
                // enemy turns once every patrolDuration seconds.
                if (coroutinePatrol == null)
                {
                    coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                }

                break;

            case partrolModeEnum.Move:

                // Branches are tested in order and must match those in FixedPatrol: clear ground,
                // low passage or low ceiling, wall or trap, jumpable step or jump in progress,
                // airborne.
                if (isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
                {
                    // Counts as arrived when less than 1 unit away (Floor gives 0) or when the
                    // point is straight above or below, where horizontal movement cannot bring it
                    // nearer.
                    if (Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 5_Stand_Move");

                        // Move takes its velocity sign from the target; Flip afterwards brings the
                        // facing in line so the next frame's probes look the right way.
                        Move(patrolPosition[patrolNumber], speed[0]);
                        Flip(patrolPosition[patrolNumber]);
                    }
                    else
                    {
                        AnimatorPlayClip("Enemy 5_Stand_Idle");

                        Flip(patrolPosition[patrolNumber]);
                        Idle();

                        // On arrival a timer starts; when it ends, IEnumeratorPatrol swaps
                        // patrolNumber and turns toward the other point.
                        if (coroutinePatrol == null)
                        {
                            coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                        }
                    }
                }
                else if ((isGround && isFaceHole && !isFaceTrap && actionState == null) || isGround && isHole && !isFaceTrap && actionState == null)
                {
                    // Same as the clear case but crouched at speed[1], under low head room or into
                    // a low passage ahead.
                    if (Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 5_Crouch_Move");

                        Move(patrolPosition[patrolNumber], speed[1]);
                        Flip(patrolPosition[patrolNumber]);
                    }
                    else
                    {
                        AnimatorPlayClip("Enemy 5_Crouch_Idle");

                        Flip(patrolPosition[patrolNumber]);
                        Idle();

                        if (coroutinePatrol == null)
                        {
                            coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                        }
                    }
                }
                else if (isFaceBlock && isFaceWall && !isFaceHole && actionState == null || isFaceTrap && !isFaceHole && actionState == null)
                {
                    // Facing a wall or a trap: stop and let the timer swap targets, which turns
                    // the enemy back toward the other point.
                    AnimatorPlayClip("Enemy 5_Stand_Idle");

                    Flip(patrolPosition[patrolNumber]);
                    Idle();

                    if (coroutinePatrol == null)
                    {
                        coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                    }
                }
                else if ((isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null) || actionState == "Jump")
                {
                    // First frame of a jump records the start height and launches; later frames
                    // track the peak.
                    if (actionState == null)
                    {
                        actionState = "Jump";


                        AnimatorPlayClip("Enemy 5_Jump");


                        jumpHeight = transform.position.y;
                        Jump();
                    }
                    else if (actionState == "Jump")
                    {
                        jumpHeight = Mathf.Max(jumpHeight, transform.position.y);

                        // Landing counts only after passing the peak, so the grounded flag still
                        // set at take-off does not end the jump.
                        if (transform.position.y < jumpHeight && isGround)
                        {
                            actionState = null;
                        }
                    }
                }
                else if (!isGround && actionState == null)
                {
                    // Airborne without a jump: Idle copies the body's own velocity, so gravity and
                    // momentum are kept.
                    AnimatorPlayClip("Enemy 5_Jump");


                    Idle();
                }

                break;

        }


        // Any pending timer is stopped before leaving Patrol, so it cannot swap targets or turn
        // the enemy in another mode.
        if (GetComponent<HPController>().hp <= 0)
        {
            if (coroutinePatrol != null)
            {
                StopCoroutine(coroutinePatrol);

                coroutinePatrol = null;
            }

            aiMode = aiModeEnum.Dead;
        }
        else if (playerDistance > 100 || playerHp <= 0)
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
    /// Fixed-step half of Patrol: the same branch tests on the same flags, applying the velocity
    /// Patrol prepared.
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
                else if ((isGround && isFaceHole && !isFaceTrap && actionState == null) || isGround && isHole && !isFaceTrap && actionState == null)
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
                else if (isFaceBlock && isFaceWall && !isFaceHole && actionState == null || isFaceTrap && !isFaceHole && actionState == null)
                {
                    FixedIdle();
                }
                else if ((isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null) || actionState == "Jump")
                {
                    // During a jump the body keeps its launch velocity and only gets a small push
                    // toward the target each step.
                    if (actionState != null && actionState == "Jump")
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

    /// <summary>
    /// Waits patrolDuration seconds, then acts on the patrolMode current at that moment, not the
    /// one it was started in.
    /// </summary>
    IEnumerator IEnumeratorPatrol()
    {
        yield return new WaitForSeconds(patrolDuration);


        switch (patrolMode)
        {
            case partrolModeEnum.Flip:


                // A point one unit behind the box centre makes Flip turn the enemy around.
                Flip(boxCollider2D.bounds.center + new Vector3(-direction, 0, 0));


                break;

            case partrolModeEnum.Move:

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
    /// Same branches as Patrol, but aimed at the player's position each frame and with no timers;
    /// at walls and traps it stops facing the player instead of turning back.
    /// </summary>
    void Chase()
    {
        switch (chaseMode)
        {
            case chaseModeEnum.Idle:


                AnimatorPlayClip("Enemy 5_Stand_Idle");


                Flip(playerPosition);
                Idle();

                break;

            case chaseModeEnum.Move:

                if (isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
                {
                    if (Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 5_Stand_Move");

                        Move(playerPosition, speed[0]);
                        Flip(playerPosition);
                    }
                    else
                    {
                        AnimatorPlayClip("Enemy 5_Stand_Idle");

                        Flip(playerPosition);
                        Idle();
                    }
                }
                else if ((isGround && isFaceHole && !isFaceTrap && actionState == null) || isGround && isHole && !isFaceTrap && actionState == null)
                {
                    if (Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 5_Crouch_Move");

                        Move(playerPosition, speed[1]);
                        Flip(playerPosition);
                    }
                    else
                    {
                        AnimatorPlayClip("Enemy 5_Crouch_Idle");

                        Flip(playerPosition);
                        Idle();
                    }
                }
                else if (isFaceBlock && isFaceWall && !isFaceHole && actionState == null || isFaceTrap && !isFaceHole && actionState == null)
                {
                    AnimatorPlayClip("Enemy 5_Stand_Idle");

                    Flip(playerPosition);
                    Idle();
                }
                else if ((isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null) || actionState == "Jump")
                {
                    if (actionState == null)
                    {
                        actionState = "Jump";


                        AnimatorPlayClip("Enemy 5_Jump");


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
                    AnimatorPlayClip("Enemy 5_Jump");


                    Idle();
                }

                break;
        }


        // Transitions in priority order: own death, player dead or far, alert lost (back to
        // Patrol), firing line found while grounded (Attack).
        if (GetComponent<HPController>().hp <= 0)
        {
            aiMode = aiModeEnum.Dead;
        }
        else if (playerDistance > 100 || playerHp <= 0)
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
                else if ((isGround && isFaceHole && !isFaceTrap && actionState == null) || isGround && isHole && !isFaceTrap && actionState == null)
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
                else if (isFaceBlock && isFaceWall && !isFaceHole && actionState == null || isFaceTrap && !isFaceHole && actionState == null)
                {
                    FixedIdle();
                }
                else if ((isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null) || actionState == "Jump")
                {
                    if (actionState != null && actionState == "Jump")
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

    void Attack()
    {
        if (attackRange == 2 && actionState == null || isHole && actionState == null)
        {
            AnimatorPlayClip("Enemy 5_Crouch_Attack");
        }
        else if (attackRange == 0 && !isHole && actionState == null || attackRange == 1 && !isHole && actionState == null)
        {
            AnimatorPlayClip("Enemy 5_Stand_Attack");
        }


        // The enemy brakes to a stop and holds still through the whole attack.
        Idle();


        if (GetComponent<HPController>().hp <= 0)
        {
            // Clearing actionState lets Dead start its one-time setup.
            actionState = null;

            aiMode = aiModeEnum.Dead;
        }
    }

    void FixedAttack()
    {
        FixedIdle();
    }

    /// <summary>
    /// Locks Attack onto the running clip and turns toward the player's last sampled position.
    /// </summary>
    public void AnimationEventAttack1()
    {
        actionState = "AnimationEventAttack1";


        Flip(playerPosition);
    }

    public void AnimationEventAttack2()
    {
        // Spawns gameObjects[4] at the spawn point gameObjects[3] with the enemy's rotation.
        GameObject projectile = Instantiate(gameObjects[4], gameObjects[3].transform.position, transform.rotation);


        // Collision between the projectile and the enemy that fired it is disabled, so it cannot
        // hit its shooter.
        Physics2D.IgnoreCollision(projectile.GetComponent<Collider2D>(), GetComponent<Collider2D>());


        // Flies at 100 units per second in the facing direction, plus external.velocity.
        projectile.GetComponent<Rigidbody2D>().velocity = new Vector2(direction * 100, 0) + external.velocity;
    }

    /// <summary>
    /// Ends one attack cycle: goes to Rest or Chase when needed, otherwise stays in Attack.
    /// Clearing actionState lets Attack choose the next clip from the current attackRange.
    /// </summary>
    public void AnimationEventAttack3()
    {
        if (playerDistance > 100 || playerHp <= 0)
        {
            aiMode = aiModeEnum.Rest;
        }
        else if (!isRange)
        {
            aiMode = aiModeEnum.Chase;
        }

        actionState = null;
    }

    /// <summary>
    /// The first call freezes the enemy and starts the fade; each later call fades further until
    /// the object is deactivated.
    /// </summary>
    void Dead()
    {
        // This guard keeps the one-time setup from repeating on later frames.
        if (actionState != "Dead" && actionState != "Fade Out")
        {
            actionState = "Dead";


            animator.enabled = false;


            // Freezing position and rotation and disabling the collider keep the body in place and
            // out of every cast.
            rigidBody2D.constraints = RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation;


            boxCollider2D.enabled = false;


            gameObjects[3].SetActive(false);
            gameObjects[5].SetActive(false);


            actionState = "Fade Out";
        }

        if (actionState == "Fade Out")
        {
            if (spriteRenderer.color.a != 0)
            {
                // MoveTowards limits the change of the colour vector to Time.deltaTime per frame;
                // only alpha differs from the target, so alpha falls by deltaTime each frame and a
                // fully opaque sprite is gone in about one second.
                spriteRenderer.color = Vector4.MoveTowards(spriteRenderer.color, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0), Time.deltaTime);
            }
            else
            {
                // Once alpha reaches exactly 0 the object is deactivated, which stops Update and
                // FixedUpdate.
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Turns to face pos; Mathf.Sign returns 1 for zero, so a target at the same x counts as being
    /// to the right.
    /// </summary>
    void Flip(Vector3 pos)
    {
        int lookDirection = (int)Mathf.Sign(pos.x - boxCollider2D.bounds.center.x);

        if (direction != lookDirection)
        {
            // Facing right uses y rotation 0, facing left 180.
            transform.localRotation = Quaternion.Euler(0, 90 - lookDirection * 90, 0);

            // Adds twice the horizontal gap between the pivot and the collider centre as read
            // right after the rotation. Example: collider 0.5 right of a pivot at x=10; if the
            // rotation has moved the centre to 9.5, the shift is +1, putting the pivot at 11 and
            // the centre back at 10.5.
            transform.position += new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2, 0, 0);


            // Re-derived from the rotation just set, with the same mapping as Start.
            direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
        }
    }

    /// <summary>
    /// Prepares the velocity FixedIdle applies: brake on walkable ground, otherwise follow physics.
    /// </summary>
    void Idle()
    {
        if (isGround && !isHighSlope)
        {
            // Eases the velocity toward zero; at 60 frames per second the factor is about 0.17 of
            // the remaining gap per frame.
            velocity = Vector2.Lerp(velocity, Vector2.zero, 10 * Time.deltaTime);

            // Vertical velocity is taken from the body, so gravity is not overridden.
            velocity = new Vector2(velocity.x, rigidBody2D.velocity.y);


            // Friction eases toward 10 at a rate scaled by the slope's vertical component, so on
            // flat ground (slopeDirection.y = 0) it does not change and on a slope it climbs.
            rigidBody2D.sharedMaterial.friction = Mathf.Lerp(rigidBody2D.sharedMaterial.friction, 10, Mathf.Abs(slopeDirection.y) * Time.deltaTime);

            // Re-assigning the edited material makes the body pick up the new friction.
            rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
        }
        else
        {
            // Off the ground or on a steep slope, the velocity follows the body and friction drops
            // to zero so it can slide.
            velocity = rigidBody2D.velocity;

            rigidBody2D.sharedMaterial.friction = 0;

            rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
        }
    }

    void FixedIdle()
    {
        rigidBody2D.velocity = velocity + external.velocity;
    }

    /// <summary>
    /// Steers toward pos at speed sp along the ground; FixedMove applies the result.
    /// </summary>
    void Move(Vector3 pos, float sp)
    {
        int lookDirection = (int)Mathf.Sign(pos.x - boxCollider2D.bounds.center.x);


        // When blocked ahead, acceleration restarts from rest.
        if (isBlock)
        {
            velocity = Vector2.zero;
        }


        // Target velocity follows the ground; for example, flat ground, sp 5 and a target on the
        // left give (-5, 0). The vertical part comes from slopeDirection, which CheckSlope built
        // from the current facing. Easing by 5 * deltaTime closes about 8 percent of the gap per
        // frame at 60 frames per second.
        velocity = Vector2.Lerp(velocity, new Vector2(lookDirection * Mathf.Abs(slopeDirection.x) * sp, slopeDirection.y * sp), 5 * Time.deltaTime);


        // Zero friction while moving, so only the set velocity drives the body.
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


        // Launch sets the vertical speed directly to 12 plus the external vertical velocity and
        // keeps the horizontal speed.
        rigidBody2D.velocity = new Vector2(rigidBody2D.velocity.x, 12 + external.velocity.y);


        rigidBody2D.sharedMaterial.friction = 0;

        rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
    }

    void Float()
    {
        rigidBody2D.sharedMaterial.friction = 0;

        rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
    }

    /// <summary>
    /// Adds lookDirection times the fixed step to the x velocity on each physics step; with a 0.02
    /// second step that is 0.02 per step, about 1 unit per second gained each second.
    /// </summary>
    void FixedFloat(Vector3 pos)
    {
        int lookDirection = (int)Mathf.Sign(pos.x - boxCollider2D.bounds.center.x);

        rigidBody2D.velocity += new Vector2(lookDirection * Time.fixedDeltaTime, 0);
    }

    void AnimatorPlayClip(string animatorClip)
    {
        // Play is called only when layer 0 is not already in that state, so calling this every
        // frame does not restart the clip.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName(animatorClip))
        {
            animator.Play(animatorClip);
        }
    }
}
