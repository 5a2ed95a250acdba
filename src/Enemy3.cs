/*
 * Drives a 2D ground enemy through a state machine of resting, patrolling, chasing, attacking and
 * dying, selected by aiMode. Each frame Update first refreshes shared fields with physics casts:
 * player distance and angle, ground, slope, obstacles ahead, line of sight and attack reach. The
 * mode's method then picks an animation, writes a desired velocity into the velocity field and may
 * switch aiMode. FixedUpdate applies that velocity to the Rigidbody2D through the mode's Fixed
 * method, which repeats the same branch tests so both halves act on one decision. Attack clips
 * call the public AnimationEvent methods, and a coroutine times patrol pauses and turns.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Start and CheckData read Animator, Rigidbody2D, BoxCollider2D, SpriteRenderer, External and
/// HPController from this object. They also need an object named Player that carries HPController
/// and BoxCollider2D.
/// </summary>
public class Enemy3 : MonoBehaviour
{
    /// <summary>
    /// Values for aiMode. Update and FixedUpdate switch on it every frame, and Dead is the only
    /// mode with no physics step.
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
    /// Sub-mode used while aiMode is Patrol. Idle stands still, Flip turns around every
    /// patrolDuration seconds, and Move walks back and forth between the two patrolPosition points.
    /// </summary>
    public enum partrolModeEnum
    {
        Idle,
        Flip,
        Move
    }
    /// <summary>
    /// Sub-mode used while aiMode is Chase. Idle only turns to face the player, and Move walks
    /// toward the player.
    /// </summary>
    public enum chaseModeEnum
    {
        Idle,
        Move
    }
    Animator animator;
    GameObject player;
    External external;
    Rigidbody2D rigidBody2D;
    BoxCollider2D boxCollider2D;
    SpriteRenderer spriteRenderer;
    /// <summary>
    /// Patrol targets at foot level. Index 0 is the start point shifted by patrolDirection and
    /// index 1 is the start point itself; patrolNumber picks the current target and starts at 0.
    /// </summary>
    Vector3[] patrolPosition = new Vector3[2];
    Vector3 playerPosition, playerDirection, patrolPositionDirection;
    /// <summary>
    /// velocity is the desired body velocity that Update computes and FixedUpdate applies.
    /// slopeDirection is the unit walking direction along the ground, set by CheckSlope.
    /// </summary>
    Vector2 velocity, slopeDirection;
    /// <summary>
    /// Handle of the running IEnumeratorPatrol, or null when none is running. The null checks
    /// before each StartCoroutine keep at most one timer alive.
    /// </summary>
    Coroutine coroutinePatrol = null;
    float playerHp, playerDistance, playerAngle, patrolPositionAngle, slopeAngle, jumpHeight, patrolPositionDistance;
    /// <summary>
    /// speed[0] goes with the standing walk clip and speed[1] with the crouching one. height[0] and
    /// height[1] bound the clearance tests in CheckHole and CheckFaceHole.
    /// </summary>
    float[] speed = new float[2], height = new float[2];
    /// <summary>
    /// direction is +1 when facing right (y rotation 0) and -1 when facing left (y rotation 180).
    /// attackRange is 0 for out of reach, 1 for the gameObjects[1] line and 2 for the
    /// gameObjects[2] line.
    /// </summary>
    int direction, patrolNumber, attackRange;
    /// <summary>
    /// Null while the enemy is free to pick a branch. Otherwise it holds Jump,
    /// AnimationEventAttack1, Dead or Fade Out, which lock the current action until it is cleared.
    /// </summary>
    string actionState;
    bool isGround, isBlock, isHighSlope, isHole, isFaceWall, isFaceBlock, isFaceHole, isFaceTrap, isSpot, isRange;
    /// <summary>
    /// Set as soon as the player is seen, but cleared only once the player is more than 30 units
    /// away. A brief loss of sight therefore does not end a chase.
    /// </summary>
    public bool isAlert;
    public aiModeEnum aiMode;
    public partrolModeEnum patrolMode;
    public int patrolDuration;
    public Vector3 patrolDirection;
    public chaseModeEnum chaseMode;
    /// <summary>
    /// Used by index: [0] is the eye for sight rays, [1] and [2] give the heights of the two attack
    /// lines, [3] is the projectile spawn point that is hidden on death, and [4] is the projectile
    /// template.
    /// </summary>
    public GameObject[] gameObjects;
    void Start()
    {
        // Looks the player up by name once. CheckData dereferences it every frame, so a scene
        // without an object named Player fails there.
        player = GameObject.Find("Player");
        animator = GetComponent<Animator>();
        rigidBody2D = GetComponent<Rigidbody2D>();
        boxCollider2D = GetComponent<BoxCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        external = GetComponent<External>();
        // A fresh zero-friction, zero-bounce material for each enemy, so the friction changes made
        // in Idle, Move and Jump affect only this body.
        rigidBody2D.sharedMaterial = new PhysicsMaterial2D { friction = 0, bounciness = 0 };
        // Turns the y rotation into a facing sign: 0 degrees gives 0/-90+1 = 1, and 180 degrees
        // gives -2+1 = -1.
        direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
        // Both points are taken at the bottom middle of the collider, the same reference point
        // CheckData measures distances from.
        patrolPosition[0] = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y) + patrolDirection;
        patrolPosition[1] = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y);
        height[0] = 4.402894f;
        height[1] = 3.128784f;
        speed[0] = 5.0f;
        speed[1] = 2.0f;
    }
    void Update()
    {
        // A time scale of zero skips all AI work, so decisions and velocity writes both freeze
        // while time is stopped.
        if (Time.timeScale != 0)
        {
            switch (aiMode)
            {
                case aiModeEnum.Rest:
                    // CheckData must run first, and CheckSpot must run before CheckAlert and
                    // CheckRange, because the later checks and the mode methods read the fields
                    // these fill.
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
                // Attack skips CheckSpot, CheckAlert and the facing checks, so isSpot keeps its
                // last Chase value when CheckRange reads it.
                case aiModeEnum.Attack:
                    CheckData();
                    CheckGround();
                    CheckBlock();
                    CheckSlope();
                    CheckHole();
                    CheckRange();
                    Attack();
                    break;
                // Dead needs no sensor data; it only disables the body and fades it out.
                case aiModeEnum.Dead:
                    Dead();
                    break;
            }
        }
    }
    void FixedUpdate()
    {
        if (Time.timeScale != 0)
        {
            // Runs the physics half of the mode chosen in Update, using flags from the latest
            // Update. Dead and any other value write nothing.
            switch (aiMode)
            {
                case aiModeEnum.Dead:
                    break;
                default:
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
        // Bottom middle of the enemy's collider; every distance and angle below is measured from
        // here.
        Vector3 center = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y);
        playerHp = player.GetComponent<HPController>().hp;
        playerPosition = player.GetComponent<BoxCollider2D>().bounds.center + new Vector3(0, -player.GetComponent<BoxCollider2D>().bounds.extents.y);
        playerDistance = Vector3.Distance(playerPosition, center);
        playerDirection = playerPosition - center;
        // Angle in degrees from -180 to 180. A value of 90 or -90 means the target is straight
        // above or below, which the mode methods treat as reached.
        playerAngle = Mathf.Atan2(playerDirection.y, playerDirection.x) * Mathf.Rad2Deg;
        patrolPositionDistance = Vector3.Distance(patrolPosition[patrolNumber], center);
        patrolPositionDirection = patrolPosition[patrolNumber] - center;
        patrolPositionAngle = Mathf.Atan2(patrolPositionDirection.y, patrolPositionDirection.x) * Mathf.Rad2Deg;
    }
    void CheckGround()
    {
        // Layers 0, 29, 30 and 31 count as ground here and in CheckSlope, while the obstacle
        // checks leave out layer 30.
        int mask = 1 << 0 | 1 << 29 | 1 << 30 | 1 << 31;
        // Sweeps the whole collider 0.1 units down; any hit means the enemy is standing on
        // something.
        if (Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.down, 0.1f, mask))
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
        int mask = 1 << 0 | 1 << 29 | 1 << 31;
        // Sweeps the lower half of the collider forward and upward at 60 degrees. The direction
        // (direction, tan 60°) is about (1, 1.732) and the length is 0.1/cos 60° = 0.2, so the
        // horizontal reach is 0.2 × cos 60° = 0.1, the same as the upper sweep.
        Vector2 origin = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4);
        Vector2 size = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 direction1 = new Vector2(direction, Mathf.Tan(1.0471976f));
        float distance1 = 0.1f / Mathf.Cos(1.0471976f);
        RaycastHit2D hit1 = Physics2D.BoxCast(origin, size, 0, direction1, distance1, mask);
        // Sweeps the upper half of the collider straight ahead by 0.1; a hit in either sweep sets
        // isBlock.
        Vector2 origin2 = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4);
        Vector2 size2 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 direction2 = Vector2.right * direction;
        float distance2 = 0.1f;
        RaycastHit2D hit2 = Physics2D.BoxCast(origin2, size2, 0, direction2, distance2, mask);
        if (hit1 || hit2)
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
        int mask = 1 << 0 | 1 << 29 | 1 << 30 | 1 << 31;
        // Casts rays straight down from the bottom-left and bottom-right corners with no length
        // limit. A ray that hits nothing reports distance 0.
        Vector2 origin1 = boxCollider2D.bounds.center + new Vector3(-boxCollider2D.bounds.extents.x, -boxCollider2D.bounds.extents.y);
        Vector2 origin2 = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x, -boxCollider2D.bounds.extents.y);
        RaycastHit2D hit11 = Physics2D.Raycast(origin1, Vector2.down, Mathf.Infinity, mask);
        RaycastHit2D hit22 = Physics2D.Raycast(origin2, Vector2.down, Mathf.Infinity, mask);
        // Equal distances mean level ground, and both distances above 0.1 mean neither corner is
        // near the ground. In both cases the slope is treated as flat and the walk direction is
        // plain horizontal.
        if (hit11.distance == hit22.distance
            || hit11.distance > 0.1f && hit22.distance > 0.1f)
        {
            slopeAngle = 0;
            slopeDirection = new Vector2(direction, 0);
        }
        else
        {
            // The corner with the shorter ray sits over the higher ground. A second ray 0.001
            // inward from that corner measures the drop over that width; for example, a drop of
            // 0.001 gives atan2(0.001, 0.001) = 45 degrees.
            if (hit11.distance < hit22.distance)
            {
                Vector2 origin3 = boxCollider2D.bounds.center + new Vector3(-boxCollider2D.bounds.extents.x + 0.001f, -boxCollider2D.bounds.extents.y);
                RaycastHit2D hit33 = Physics2D.Raycast(origin3, Vector2.down, Mathf.Infinity, mask);
                slopeAngle = Mathf.Atan2(hit33.distance - hit11.distance, 0.001f) * Mathf.Rad2Deg;
                // The left corner is higher, so the ground falls to the right. Facing right
                // (direction 1) therefore gives a downward y component, and facing left climbs.
                slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * -1 * direction);
            }
            if (hit11.distance > hit22.distance)
            {
                Vector2 origin3 = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x - 0.001f, -boxCollider2D.bounds.extents.y);
                RaycastHit2D hit33 = Physics2D.Raycast(origin3, Vector2.down, Mathf.Infinity, mask);
                slopeAngle = Mathf.Atan2(hit33.distance - hit22.distance, 0.001f) * Mathf.Rad2Deg;
                // Mirror case: the right corner is higher, so facing right climbs.
                slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * 1 * direction);
            }
        }
        // Slopes steeper than 60 degrees make Idle drop friction to zero so the body slides.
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
        int mask = 1 << 0 | 1 << 29 | 1 << 31;
        // Sweeps the collider upward by height[0] minus its own height, so the sweep reaches
        // exactly height[0] above the feet. A hit means the ceiling is lower than that, which
        // sends Patrol and Chase into their crouching branch and Attack to the crouch clip.
        if (Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.up, height[0] - boxCollider2D.bounds.size.y, mask))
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
        int mask = 1 << 0 | 1 << 29 | 1 << 31;
        Vector2 origin1 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4);
        Vector2 size1 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 direction1 = new Vector2(direction, Mathf.Tan(1.0471976f));
        float distance1 = 0.1f / Mathf.Cos(1.0471976f);
        RaycastHit2D hit1 = Physics2D.BoxCast(origin1, size1, 0, direction1, distance1, mask);
        Vector2 origin2 = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4);
        Vector2 size2 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 direction2 = Vector2.right * direction;
        float distance2 = 0.1f;
        RaycastHit2D hit2 = Physics2D.BoxCast(origin2, size2, 0, direction2, distance2, mask);
        // The casts from here on test whether the blocking obstacle is a step that can be jumped.
        // hit3 looks ahead from the top front corner for anything at head height.
        Vector2 origin3 = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x * direction, boxCollider2D.bounds.extents.y);
        Vector2 direction3 = Vector2.right * direction;
        float distance3 = 0.1f;
        RaycastHit2D hit3 = Physics2D.Raycast(origin3, direction3, distance3, mask);
        // Two rays cast down over the full body height, 0.05 and 0.1 beyond the front edge, find
        // the top of the obstacle. The difference between them over 0.05 gives the surface angle
        // computed below.
        Vector2 origin4 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.05f) * direction, boxCollider2D.bounds.extents.y);
        Vector2 direction4 = Vector2.down;
        float distance4 = boxCollider2D.bounds.size.y;
        RaycastHit2D hit4 = Physics2D.Raycast(origin4, direction4, distance4, mask);
        Vector2 origin5 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, boxCollider2D.bounds.extents.y);
        Vector2 direction5 = Vector2.down;
        float distance5 = boxCollider2D.bounds.size.y;
        RaycastHit2D hit5 = Physics2D.Raycast(origin5, direction5, distance5, mask);
        // hit6 looks up from the obstacle's top for anything within one body height. hit7 sweeps
        // the whole collider upward by the obstacle's height to check there is room to rise.
        Vector2 origin6 = hit5.point;
        Vector2 direction6 = Vector2.up;
        float distance6 = boxCollider2D.bounds.size.y;
        RaycastHit2D hit6 = Physics2D.Raycast(origin6, direction6, distance6, mask);
        Vector2 origin7 = boxCollider2D.bounds.center;
        Vector2 size7 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y);
        Vector2 direction7 = Vector2.up;
        float distance7 = boxCollider2D.bounds.size.y - hit5.distance;
        RaycastHit2D hit7 = Physics2D.BoxCast(origin7, size7, 0, direction7, distance7, mask);
        float angle = Mathf.Atan((hit4.distance - hit5.distance) / 0.05f) * Mathf.Rad2Deg;
        // The obstacle counts as a jumpable step only if its top is clear, nothing sits above it,
        // its surface is under 60 degrees and its height is under 3. Example: a collider 2 tall
        // with hit5 at 1.2 gives a step of 0.8, so isFaceWall stays false and the jump branch can
        // run.
        if (hit1 || hit2)
        {
            if (!hit3 && !hit6 && !hit7 && angle < 60 && (hit5))
            {
                if (boxCollider2D.bounds.size.y - hit5.distance < 3.0f)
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
        // Repeats the two sweeps of CheckBlock with the same mask, so in any frame where both run,
        // isFaceBlock equals isBlock. Patrol and Chase test this flag, while Move and Jump test
        // isBlock.
        int mask = 1 << 0 | 1 << 29 | 1 << 31;
        Vector2 origin1 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4);
        Vector2 size1 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 direction1 = new Vector2(direction, Mathf.Tan(1.0471976f));
        float distance1 = 0.1f / Mathf.Cos(1.0471976f);
        RaycastHit2D hit1 = Physics2D.BoxCast(origin1, size1, 0, direction1, distance1, mask);
        Vector2 origin2 = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4);
        Vector2 size2 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 direction2 = Vector2.right * direction;
        float distance2 = 0.1f;
        RaycastHit2D hit2 = Physics2D.BoxCast(origin2, size2, 0, direction2, distance2, mask);
        if (hit1 || hit2)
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
        int mask = 1 << 0 | 1 << 29 | 1 << 31;
        // Tests one point 0.1 ahead of the front edge and 0.1 above the feet. Rays down and up of
        // length height[0] find the floor and ceiling there.
        Vector2 origin6 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, -boxCollider2D.bounds.extents.y + 0.1f);
        Vector2 direction6 = Vector2.down;
        float distance6 = height[0];
        RaycastHit2D hit6 = Physics2D.Raycast(origin6, direction6, distance6, mask);
        Vector2 origin7 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, -boxCollider2D.bounds.extents.y + 0.1f);
        Vector2 direction7 = Vector2.up;
        float distance7 = height[0];
        RaycastHit2D hit7 = Physics2D.Raycast(origin7, direction7, distance7, mask);
        // The sum of the two rays is the floor-to-ceiling gap ahead. It counts only when both rays
        // hit and the gap lies strictly between height[1] and height[0]. Example: floor 0.1 below
        // and ceiling 3.5 above give 3.6, which is inside the range, so isFaceHole is true.
        if (hit6 && hit7 && hit6.distance + hit7.distance < height[0] && hit6.distance + hit7.distance > height[1])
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
        int mask = 1 << 0 | 1 << 29 | 1 << 31;
        // A ray cast down from 1 unit ahead of the front edge at head height, twice the body
        // height long, finds what lies on the floor ahead. The box sweep checks what the body is
        // about to touch.
        Vector2 origin1 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 1.0f) * direction, boxCollider2D.bounds.extents.y);
        Vector2 direction1 = Vector2.down;
        float distance1 = boxCollider2D.bounds.size.y * 2;
        RaycastHit2D hit1 = Physics2D.Raycast(origin1, direction1, distance1, mask);
        Vector2 origin2 = boxCollider2D.bounds.center;
        Vector2 size2 = boxCollider2D.bounds.size;
        Vector2 direction2 = Vector2.right * direction;
        float distance2 = 0.1f;
        RaycastHit2D hit2 = Physics2D.BoxCast(origin2, size2, 0, direction2, distance2, mask);
        // Only the first collider each cast hits is tested for the Trap tag, so a trap behind
        // another collider on these layers is not detected.
        if ((hit1 && hit1.collider.gameObject.tag == "Trap")
            || (hit2 && hit2.collider.gameObject.tag == "Trap"))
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
        // mask1 holds only layer 8. mask2 adds layer 8 to the level layers, so walls stop sight
        // rays before they reach the player.
        int mask1 = 1 << 8;
        int mask2 = 1 << 0 | 1 << 8 | 1 << 29 | 1 << 30 | 1 << 31;
        Vector2 origin1 = gameObjects[0].transform.position;
        Vector2 origin2 = gameObjects[0].transform.position;
        bool spot = false;
        float eyeHorizontal = 25;
        int eyeVertical = 10;
        float distance3 = 30;
        // i steps by 25/10 = 2.5 degrees through 0, 2.5, … 22.5, ten angles in all. Each angle is
        // cast once above and once below the facing line from gameObjects[0], 30 units long,
        // giving a cone of about ±22.5 degrees.
        for (float i = 0; i < eyeHorizontal; i += eyeHorizontal / eyeVertical)
        {
            float x = Mathf.Cos(i * Mathf.Deg2Rad);
            float y = Mathf.Sin(i * Mathf.Deg2Rad);
            RaycastHit2D hit3 = Physics2D.Raycast(origin1, new Vector2(x * direction, y), distance3, mask2);
            RaycastHit2D hit4 = Physics2D.Raycast(origin2, new Vector2(x * direction, -y), distance3, mask2);
            if (hit3 && hit3.collider.gameObject == player
                || hit4 && hit4.collider.gameObject == player)
            {
                spot = true;
            }
        }
        // Anything on layer 8 that overlaps the enemy's own collider also counts as seen,
        // whichever way the enemy faces.
        if (Physics2D.OverlapBox(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, mask1))
        {
            spot = true;
        }
        if (spot)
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
        // Example: a player seen at 20 units who then hides keeps this true until they are more
        // than 30 units away.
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
        int mask1 = 1 << 8;
        int mask2 = 1 << 0 | 1 << 8 | 1 << 29 | 1 << 30 | 1 << 31;
        // hit1 and hit2 are horizontal rays from the front edge at the heights of gameObjects[1]
        // and gameObjects[2], and level layers block them. hit3 and hit4 repeat the same rays
        // against layer 8 only.
        Vector2 origin1 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[1].transform.position.y);
        Vector2 direction1 = Vector2.right * direction;
        float distance1 = 30;
        RaycastHit2D hit1 = Physics2D.Raycast(origin1, direction1, distance1, mask2);
        Vector2 origin2 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[2].transform.position.y);
        Vector2 direction2 = Vector2.right * direction;
        float distance2 = 30;
        RaycastHit2D hit2 = Physics2D.Raycast(origin2, direction2, distance2, mask2);
        Vector2 origin3 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[1].transform.position.y);
        Vector2 direction3 = Vector2.right * direction;
        float distance3 = 30;
        RaycastHit2D hit3 = Physics2D.Raycast(origin3, direction3, distance3, mask1);
        Vector2 origin4 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[2].transform.position.y);
        Vector2 direction4 = Vector2.right * direction;
        float distance4 = 30;
        RaycastHit2D hit4 = Physics2D.Raycast(origin4, direction4, distance4, mask1);
        // OverlapArea between the two sides of the collider at a single height is a zero-height
        // line across the body. It finds layer-8 colliders already lying on that line.
        Vector2 point1 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x, gameObjects[1].transform.position.y);
        Vector2 point2 = new Vector3(boxCollider2D.bounds.center.x - boxCollider2D.bounds.extents.x, gameObjects[1].transform.position.y);
        Collider2D collider1 = Physics2D.OverlapArea(point1, point2, mask1);
        Vector2 point3 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x, gameObjects[2].transform.position.y);
        Vector2 point4 = new Vector3(boxCollider2D.bounds.center.x - boxCollider2D.bounds.extents.x, gameObjects[2].transform.position.y);
        Collider2D collider2 = Physics2D.OverlapArea(point3, point4, mask1);
        float distanceMelee = 0;
        // A ray that hits nothing reports distance 0, so a distance of 0 is read as a clear
        // 30-unit line.
        if (hit1.distance == 0)
        {
            distanceMelee = distance1;
        }
        else
        {
            distanceMelee = hit1.distance;
        }
        float distanceRange = 0;
        if (hit2.distance == 0)
        {
            distanceRange = distance2;
        }
        else
        {
            distanceRange = hit2.distance;
        }
        float distanceSpot = 0;
        // distanceSpot is the farther of the two layer-8 hits, and again 30 when neither ray hits.
        if (hit4.distance >= hit3.distance)
        {
            distanceSpot = hit4.distance;
        }
        else
        {
            distanceSpot = hit3.distance;
        }
        if (distanceSpot == 0)
        {
            distanceSpot = distance3;
        }
        // Priority order: being seen, then the player or layer 8 on the gameObjects[1] line, then
        // the same on the gameObjects[2] line, then whichever line is strictly the longest clear
        // one.
        if (isSpot)
        {
            attackRange = 1;
        }
        else if (hit1 && hit1.collider.gameObject == player || collider1)
        {
            attackRange = 1;
        }
        else if (hit2 && hit2.collider.gameObject == player || collider2)
        {
            attackRange = 2;
        }
        else
        {
            // Example: melee 30, range 5 and spot 10 give 1. When distanceSpot is 30, neither line
            // can exceed it, so the result is 0; ties also give 0.
            if (distanceMelee > distanceRange && distanceMelee > distanceSpot)
            {
                attackRange = 1;
            }
            else if (distanceRange > distanceMelee && distanceRange > distanceSpot)
            {
                attackRange = 2;
            }
            else
            {
                attackRange = 0;
            }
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
        // Stands still and damps velocity. Only its own death, or the player being alive within 50
        // units, leaves this mode.
        AnimatorPlayClip("Enemy 3_Stand_Idle");
        Idle();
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
    void Patrol()
    {
        switch (patrolMode)
        {
            case partrolModeEnum.Idle:
                AnimatorPlayClip("Enemy 3_Stand_Idle");
                break;
            case partrolModeEnum.Flip:
                AnimatorPlayClip("Enemy 3_Stand_Idle");
                // Flip mode only starts the timer here; the turn itself happens in
                // IEnumeratorPatrol after patrolDuration seconds.
                if (coroutinePatrol == null)
                {
                    coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                }
                break;
            case partrolModeEnum.Move:
                // Branch order matters. The first three branches require actionState to be null,
                // so once a jump starts only the jump branch matches until landing. FixedPatrol
                // repeats these tests and must be changed together with them.
                if (isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
                {
                    // Keeps walking unless the target is within 1 unit (Floor gives 0 below 1) or
                    // straight above or below. For example, at 0.8 units away the enemy stops and
                    // starts the pause timer.
                    if (Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 3_Stand_Move");
                        Move(patrolPosition[patrolNumber], speed[0]);
                        Flip(patrolPosition[patrolNumber]);
                    }
                    else
                    {
                        AnimatorPlayClip("Enemy 3_Stand_Idle");
                        Flip(patrolPosition[patrolNumber]);
                        Idle();
                        if (coroutinePatrol == null)
                        {
                            coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                        }
                    }
                }
                else if (isGround && isFaceHole && !isFaceTrap && actionState == null || isGround && isHole && !isFaceTrap && actionState == null)
                {
                    if (Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 3_Crouch_Move");
                        Move(patrolPosition[patrolNumber], speed[1]);
                        Flip(patrolPosition[patrolNumber]);
                    }
                    else
                    {
                        AnimatorPlayClip("Enemy 3_Crouch_Idle");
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
                    AnimatorPlayClip("Enemy 3_Stand_Idle");
                    Flip(patrolPosition[patrolNumber]);
                    Idle();
                    if (coroutinePatrol == null)
                    {
                        coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                    }
                }
                else if (isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null || actionState == "Jump")
                {
                    if (actionState == null)
                    {
                        actionState = "Jump";
                        AnimatorPlayClip("Enemy 3_Jump");
                        jumpHeight = transform.position.y;
                        Jump();
                    }
                    else if (actionState == "Jump")
                    {
                        jumpHeight = Mathf.Max(jumpHeight, transform.position.y);
                        // Requiring a drop below the recorded peak stops the first frames, when
                        // the body is still grounded at take-off, from ending the jump.
                        if (transform.position.y < jumpHeight && isGround)
                        {
                            actionState = null;
                        }
                    }
                }
                else if (!isGround && actionState == null)
                {
                    AnimatorPlayClip("Enemy 3_Jump");
                    Idle();
                }
                break;
            default:
                break;
        }
        // Every exit from Patrol stops the timer, so a pending coroutine cannot flip the enemy or
        // switch patrol points after the mode changes.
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
    IEnumerator IEnumeratorPatrol()
    {
        // patrolDuration is in whole seconds. After the wait, Flip mode turns the enemy to face
        // the other way by aiming at a point one unit behind the collider center.
        yield return new WaitForSeconds(patrolDuration);
        switch (patrolMode)
        {
            case partrolModeEnum.Flip:
                Flip(boxCollider2D.bounds.center + new Vector3(-direction, 0, 0));
                break;
            case partrolModeEnum.Move:
                // Move mode toggles between the two targets and faces the new one. Clearing the
                // handle afterwards lets Patrol start the next timer.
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
            default:
                break;
        }
        coroutinePatrol = null;
    }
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
                else if (isGround && isFaceHole && !isFaceTrap && actionState == null || isGround && isHole && !isFaceTrap && actionState == null)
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
                else if (isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null || actionState == "Jump")
                {
                    // While jumping, this adds horizontal speed toward the target each step
                    // instead of overwriting the velocity, so the jump's vertical speed is kept.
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
    void Chase()
    {
        // Mirrors Patrol's Move logic with the player's feet as the target and no timer. Reaching
        // the player or facing a wall just stands and faces them.
        switch (chaseMode)
        {
            case chaseModeEnum.Idle:
                AnimatorPlayClip("Enemy 3_Stand_Idle");
                Flip(playerPosition);
                Idle();
                break;
            case chaseModeEnum.Move:
                if (isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
                {
                    if (Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 3_Stand_Move");
                        Move(playerPosition, speed[0]);
                        Flip(playerPosition);
                    }
                    else
                    {
                        AnimatorPlayClip("Enemy 3_Stand_Idle");
                        Flip(playerPosition);
                        Idle();
                    }
                }
                else if (isGround && isFaceHole && !isFaceTrap && actionState == null || isGround && isHole && !isFaceTrap && actionState == null)
                {
                    if (Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 3_Crouch_Move");
                        Move(playerPosition, speed[1]);
                        Flip(playerPosition);
                    }
                    else
                    {
                        AnimatorPlayClip("Enemy 3_Crouch_Idle");
                        Flip(playerPosition);
                        Idle();
                    }
                }
                else if (isFaceBlock && isFaceWall && !isFaceHole && actionState == null || isFaceTrap && !isFaceHole && actionState == null)
                {
                    AnimatorPlayClip("Enemy 3_Stand_Idle");
                    Flip(playerPosition);
                    Idle();
                }
                else if (isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null || actionState == "Jump")
                {
                    if (actionState == null)
                    {
                        actionState = "Jump";
                        AnimatorPlayClip("Enemy 3_Jump");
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
                    AnimatorPlayClip("Enemy 3_Jump");
                    Idle();
                }
                break;
        }
        // Transitions are checked in order: death, then the player gone or dead, then alert lost,
        // then attack when the player is in reach and the enemy is on the ground.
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
    void FixedChase()
    {
        // Physics half of Chase; its tests must match Chase branch for branch, using the flags
        // from the latest Update.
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
                else if (isGround && isFaceHole && !isFaceTrap && actionState == null || isGround && isHole && !isFaceTrap && actionState == null)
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
                else if (isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null || actionState == "Jump")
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
        // While no attack is locked, attackRange 2 or a low ceiling picks the crouching clip and
        // anything else picks the standing clip. Once AnimationEventAttack1 sets actionState, the
        // clip is no longer replaced.
        if (attackRange == 2 && actionState == null || isHole && actionState == null)
        {
            AnimatorPlayClip("Enemy 3_Crouch_Attack");
        }
        else if (attackRange == 0 && !isHole && actionState == null || attackRange == 1 && !isHole && actionState == null)
        {
            AnimatorPlayClip("Enemy 3_Stand_Attack");
        }
        Idle();
        // Within this class, the only way out of Attack other than death is AnimationEventAttack3,
        // so each attack clip needs that event.
        if (GetComponent<HPController>().hp <= 0)
        {
            actionState = null;
            aiMode = aiModeEnum.Dead;
        }
    }
    void FixedAttack()
    {
        FixedIdle();
    }
    public void AnimationEventAttack1()
    {
        // Locks the clip choice in Attack and turns toward the player's last measured position.
        actionState = "AnimationEventAttack1";
        Flip(playerPosition);
    }
    public void AnimationEventAttack2()
    {
        // Spawns gameObjects[4] at gameObjects[3] and throws it with an impulse along the line to
        // the player, scaled by 1.1 times the distance, plus 10 upward. Example: a player 5 units
        // straight ahead gives (5.5, 10). The spawned collider ignores this enemy's own collider.
        GameObject clone = Instantiate(gameObjects[4], gameObjects[3].transform.position, transform.rotation);
        Vector2 normalizeVec = (playerPosition - gameObjects[3].transform.position).normalized;
        float distanceToPlayer = Vector2.Distance(playerPosition, gameObjects[3].transform.position);
        clone.GetComponent<Rigidbody2D>().AddForce(normalizeVec * distanceToPlayer * 1.1f + new Vector2(0, 10), ForceMode2D.Impulse);
        Physics2D.IgnoreCollision(clone.GetComponent<Collider2D>(), GetComponent<Collider2D>());
    }
    public void AnimationEventAttack3()
    {
        // Ends the attack: Rest if the player is gone or dead, Chase if the player is out of
        // reach, otherwise stay and attack again. Clearing actionState lets Attack pick a clip
        // again.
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
        // The first call disables animation, motion and collision and hides gameObjects[3].
        // actionState passes through Dead straight to Fade Out within the same call, so this block
        // runs only once.
        if (actionState != "Dead" && actionState != "Fade Out")
        {
            actionState = "Dead";
            animator.enabled = false;
            rigidBody2D.constraints = RigidbodyConstraints2D.FreezeAll;
            boxCollider2D.enabled = false;
            gameObjects[3].SetActive(false);
            actionState = "Fade Out";
        }
        if (actionState == "Fade Out")
        {
            if (spriteRenderer.color.a != 0)
            {
                // Lowers alpha by Time.deltaTime each frame, so an opaque sprite fades in about
                // one second before the object is deactivated.
                spriteRenderer.color = Vector4.MoveTowards(spriteRenderer.color, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0), Time.deltaTime);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
    void Flip(Vector3 pos)
    {
        // Mathf.Sign returns 1 for 0, so a target exactly level with the center makes the enemy
        // face right.
        int dirSign = (int)Mathf.Sign(pos.x - boxCollider2D.bounds.center.x);
        if (direction != dirSign)
        {
            // Right uses y rotation 0 and left uses 180, matching the formula in Start that turns
            // the rotation back into direction.
            transform.localRotation = Quaternion.Euler(0, 90 - dirSign * 90, 0);
            // Shifts the transform by twice the horizontal gap between its pivot and the collider
            // center. When the bounds already reflect the new rotation, this puts the mirrored
            // collider back over the same x.
            transform.position += new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2, 0, 0);
            direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
        }
    }
    void Idle()
    {
        if (isGround && !isHighSlope)
        {
            // On walkable ground, eases horizontal speed toward zero at a rate of 10 per second;
            // at 60 frames per second each frame keeps about 83% of it. The body's own vertical
            // speed is kept so gravity still acts.
            velocity = Vector2.Lerp(velocity, Vector2.zero, 10 * Time.deltaTime);
            velocity = new Vector2(velocity.x, rigidBody2D.velocity.y);
            // Friction moves toward 10 at a rate scaled by the slope's vertical part, so it stays
            // unchanged on flat ground and grows faster on steeper ground. Reassigning the
            // material makes the collider apply the new value.
            rigidBody2D.sharedMaterial.friction = Mathf.Lerp(rigidBody2D.sharedMaterial.friction, 10, Mathf.Abs(slopeDirection.y) * Time.deltaTime);
            rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
        }
        else
        {
            // In the air or on a slope over 60 degrees, copies the physics velocity so FixedIdle
            // writes back what physics produced, and removes friction so the body slides.
            velocity = rigidBody2D.velocity;
            rigidBody2D.sharedMaterial.friction = 0;
            rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
        }
    }
    void FixedIdle()
    {
        // Applies the velocity from Update plus the velocity held by the External component.
        rigidBody2D.velocity = velocity + external.velocity;
    }
    void Move(Vector3 pos, float sp)
    {
        // If blocked ahead, drops the current speed to zero, then eases toward the slope-aligned
        // speed toward pos at a rate of 5 per second. Example: heading right and down a 30-degree
        // slope at speed 5 aims at (0.866×5, -0.5×5) = (4.33, -2.5).
        int dirSign = (int)Mathf.Sign(pos.x - boxCollider2D.bounds.center.x);
        if (isBlock)
        {
            velocity = Vector2.zero;
        }
        velocity = Vector2.Lerp(velocity, new Vector2(dirSign * Mathf.Abs(slopeDirection.x) * sp, slopeDirection.y * sp), 5 * Time.deltaTime);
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
        // Sets vertical speed to 12 plus External's vertical speed and keeps the current
        // horizontal speed. While the jump lasts, FixedFloat adds drift toward the target.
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
        int dirSign = (int)Mathf.Sign(pos.x - boxCollider2D.bounds.center.x);
        // Gains one unit per second of horizontal speed for each second spent jumping; at a 0.02
        // fixed step, each step adds 0.02.
        rigidBody2D.velocity += new Vector2(dirSign * Time.fixedDeltaTime, 0);
    }
    void AnimatorPlayClip(string animatorClip)
    {
        // Play is called only when layer 0 is in another state, so calling this every frame does
        // not restart the clip from its beginning.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName(animatorClip))
        {
            animator.Play(animatorClip);
        }
    }
}
