/*
 * Drives a 2D side-view player from keyboard and mouse input. Each Update first runs the Check
 * methods, which refresh ground, ceiling, block, slope and ladder flags from casts and triggers;
 * each action method then derives its can flag from those flags, sets its is flag from input and
 * steers the shared velocity field; Animation last picks clip states from the final flags.
 * FixedUpdate then writes velocity, plus External's velocity, to the Rigidbody2D. Fire, reload and
 * slash flags are cleared only by the public AnimationEvent methods. Both loops do nothing while
 * Time.timeScale is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour
{
    External external;
    AudioSource audioSource;
    Rigidbody2D rigidBody2D;
    BoxCollider2D boxCollider2D;
    
    /// <summary>
    /// Pending one-second stamina rest delay started by Run; null when none is pending, so at most
    /// one runs at a time.
    /// </summary>
    Coroutine coroutineRun;
    
    /// <summary>
    /// The can flags say whether an action is allowed this frame and the is flags whether it is
    /// happening; several actions read other actions' is flags, some from this frame and some from
    /// the previous one.
    /// </summary>
    bool canFlip, canJump, canDown, canCrouch, canIdle, canFloat, canClimb, canMove, canRun, canSlash, canFire, canReload;
    
    bool isFlip, isJump, isDown, isCrouch, isIdle, isFloat, isMove, isRun, isSlash, isFire, isReload;
    
    public bool isClimb;
    bool isDead;
    bool isCelling, isBlock, isPlatfrom, isSlope;
    bool isLadder;
    public bool isGround;
    
    string[] animatorState;
    
    /// <summary>
    /// force is the jump's upward speed, speed the current target speed, height the highest y
    /// reached during a jump, and rest is 1 while stamina recovery waits out its delay.
    /// </summary>
    float slopeAngle, force, speed, height, rest;
    
    /// <summary>
    /// velocity is the target that Move, Climb and Idle ease toward and FixedUpdate applies;
    /// slopeDirection is a unit vector along the ground toward the facing side, or (direction, 0)
    /// on flat ground.
    /// </summary>
    Vector2 velocity, slopeDirection;
    
    /// <summary>
    /// direction is 1 facing right and -1 facing left; sp is stamina, kept between 0 and 100 by
    /// Run.
    /// </summary>
    [HideInInspector] public int ammo, direction;
    [HideInInspector] public float sp, hp;
    
    /// <summary>
    /// Needs at least three animators: index 0 plays the Player_Stand/Crouch/Dead states, 1 the
    /// Player_Legs states and 2 the Player_Body states.
    /// </summary>
    public Animator[] animator;
    /// <summary>
    /// Index 0 is the bullet object cloned by AnimationEventFire1 and index 1 supplies the position
    /// it spawns at.
    /// </summary>
    public GameObject[] gameObjects;
    
    void Start()
    {
        external = GetComponent<External>();
        audioSource = GetComponent<AudioSource>();
        rigidBody2D = GetComponent<Rigidbody2D>();
        boxCollider2D = GetComponent<BoxCollider2D>();
        
        // A fresh material for this body, so the friction edits made later change only this
        // player; it starts with zero friction.
        rigidBody2D.sharedMaterial = new PhysicsMaterial2D
        {
            friction = 0,
            bounciness = 0
        };
        
        // Yaw 0 gives 0 / -90 + 1 = 1 and yaw 180 gives 180 / -90 + 1 = -1.
        direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
        
        animatorState = new string[animator.Length];
        ammo = 30;
        force = 12;
        sp = 100;
        hp = 100;
    }
    
    void Update()
    {
        // Order matters: every action reads the flags the Check methods set just before, Run reads
        // the isMove that Move set this frame, and Animation reads the final flags of the frame.
        if (Time.timeScale != 0)
        {
            CheckHP();
            CheckGround();
            CheckCelling();
            CheckBlock();
            CheckSlope();
            CheckLadder();
            Slash();
            Fire();
            Reload();
            Flip();
            Jump();
            Crouch();
            Idle();
            Float();
            Climb();
            Move();
            Run();
            Down();
            Animation();
        }
    }
    
    void FixedUpdate()
    {
        // Later writes win: FixedClimb, FixedMove and FixedIdle each overwrite the body's
        // velocity, while FixedFloat only adds to it.
        if (Time.timeScale != 0)
        {
            FixedFloat();
            FixedClimb();
            FixedMove();
            FixedIdle();
        }
    }
    
    void CheckHP()
    {
        // Death comes from the HPController component, not this class's hp field, and is rechecked
        // each frame, so hp rising above 0 clears isDead again.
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
            // Friction is raised to 1 while dead; each friction edit is followed by assigning the
            // material back so the body picks up the new value, the same pattern used in Idle,
            // Float, Climb and Move.
            rigidBody2D.sharedMaterial.friction = 1;
            rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
        }
    }
    
    void CheckGround()
    {
        LayerMask layerMask = -536870911;
        
        // Casts the collider's own box 0.1 units downward; any hit on the masked layers counts as
        // standing.
        RaycastHit2D raycastHit2D = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0f, Vector2.down, 0.1f, layerMask);
        
        if (raycastHit2D)
        {
            isGround = true;
        }
        else
        {
            isGround = false;
        }
    }
    
    void CheckCelling()
    {
        LayerMask layerMask = -2147483647;
        
        // Same 0.1-unit box cast as CheckGround, but upward and with a different layer mask.
        RaycastHit2D raycastHit2D = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0f, Vector2.up, 0.1f, layerMask);
        
        if (raycastHit2D)
        {
            isCelling = true;
        }
        else
        {
            isCelling = false;
        }
    }
    
    void CheckBlock()
    {
        // Splits the collider into a lower and an upper half and casts each toward the facing
        // side; a hit by either one sets isBlock.
        LayerMask layerMask = -2147483647;
        
        Vector2 center1 = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4);
        Vector2 size1 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        // The lower half travels 60 degrees above horizontal: (1, tan 60) = (1, 1.73) points at 60
        // degrees, and 0.1 / cos 60 = 0.2 along that line is 0.1 sideways, the same reach as the
        // upper cast.
        Vector2 direction1 = new Vector2(direction, Mathf.Tan(60 * Mathf.Deg2Rad));
        float distance1 = 0.1f / Mathf.Cos(60 * Mathf.Deg2Rad);
        
        RaycastHit2D raycastHit2D1 = Physics2D.BoxCast(center1, size1, 0f, direction1, distance1, layerMask);
        
        Vector2 center2 = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4);
        Vector2 size2 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);
        Vector2 direction2 = Vector2.right * direction;
        float distance2 = 0.1f;
        
        RaycastHit2D raycastHit2D2 = Physics2D.BoxCast(center2, size2, 0f, direction2, distance2, layerMask);
        
        if (raycastHit2D1 || raycastHit2D2)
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
        LayerMask layerMask = -536870911;
        
        Vector2 start1 = boxCollider2D.bounds.center + new Vector3(-boxCollider2D.bounds.extents.x, -boxCollider2D.bounds.extents.y);
        Vector2 start2 = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x, -boxCollider2D.bounds.extents.y);

        // start1 is the collider's bottom-left corner and start2 its bottom-right; a ray that hits
        // nothing reports distance 0.
        RaycastHit2D rightRaycast = Physics2D.Raycast(start1, Vector2.down, Mathf.Infinity, layerMask);
        RaycastHit2D leftRaycast = Physics2D.Raycast(start2, Vector2.down, Mathf.Infinity, layerMask);

        // Flat when both corners are equally far from the ground or both are more than 0.1 above
        // it, which also covers both rays missing.
        if (rightRaycast.distance == leftRaycast.distance || rightRaycast.distance > 0.1f && leftRaycast.distance > 0.1f)
        {
            slopeAngle = 0;
            slopeDirection = new Vector2(direction, 0);
        }
        else if (rightRaycast.distance < leftRaycast.distance)
        {
            // The left corner is nearer the ground, so the ground rises to the left; a second ray
            // 0.001 inward measures the drop over that step and Atan2 turns it into degrees, e.g.
            // a drop of 0.001 over 0.001 gives 45.
            RaycastHit2D raycastTemp = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3(-boxCollider2D.bounds.extents.x + 0.001f, -boxCollider2D.bounds.extents.y), Vector2.down, Mathf.Infinity, layerMask);
            
            slopeAngle = Mathf.Atan2(raycastTemp.distance - rightRaycast.distance, 0.001f) * Mathf.Rad2Deg;
            // Facing right (direction 1) the vector points down the slope and facing left it
            // points up; at 30 degrees with direction 1 it is (0.87, -0.5).
            slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * -1 * direction);
        }
        else if (rightRaycast.distance > leftRaycast.distance)
        {
            // Mirror case: the right corner is nearer the ground, so for direction 1
            // slopeDirection.y comes out positive, pointing up the slope.
            RaycastHit2D raycastTemp = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x - 0.001f, -boxCollider2D.bounds.extents.y), Vector2.down, Mathf.Infinity, layerMask);
            
            slopeAngle = Mathf.Atan2(raycastTemp.distance - leftRaycast.distance, 0.001f) * Mathf.Rad2Deg;
            slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * 1 * direction);
        }

        // Above 60 degrees isSlope is set, which disallows Move and Run and makes Idle let the
        // body slide.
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
        // On a ladder and off the ground, gravity is off and drag is 6, so motion dies out quickly
        // when no climb velocity is applied; otherwise gravity 1 and drag 0.2 are restored.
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
    
    void Flip()
    {
        if (!isDead)
        {
            canFlip = true;
        }
        else
        {
            canFlip = false;
        }
        
        // Flips only when input points against the facing side: left input while facing right, or
        // right input while facing left.
        if (canFlip && Input.GetAxis("Horizontal") < 0 && direction > 0 || canFlip && Input.GetAxis("Horizontal") > 0 && direction < 0)
        {
            isFlip = true;
        }
        else
        {
            isFlip = false;
        }
        
        if (isFlip)
        {
            // A negative input gives a yaw of 180 (left), and a positive one a yaw of 0 (right).
            transform.localRotation = Quaternion.Euler(0f, 90 - Mathf.Sign(Input.GetAxis("Horizontal")) * 90, 0f);

            // Moves the pivot by twice its x offset from the collider centre, e.g. pivot at 0 with
            // centre at 0.25 moves it by -0.5.
            transform.position += new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2, 0, 0);
        }
        
        // Recomputed every frame from the actual yaw, so direction follows the rotation set above.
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

        // Holding S on the ground crouches; releasing S or leaving the ground stands up only when
        // a box cast 1 unit upward finds nothing on its masked layers.
        if (canCrouch && Input.GetKey("s"))
        {
            isCrouch = true;
        }
        else
        {
            LayerMask layerMask = -1610612735;
            RaycastHit2D raycastHit2D = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0f, Vector2.up, 1, layerMask);
            
            if (!raycastHit2D)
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

        // Needs S held and Left Shift pressed in this very frame.
        if (canDown && Input.GetKey("s") && Input.GetKeyDown(KeyCode.LeftShift))
        {
            isDown = true;
        }
        else
        {
            isDown = false;
        }
        
        if (isDown)
        {
            // The ground mask, so the cast meets what the player stands on and not its own collider.
            LayerMask layerMask = -536870911;
            RaycastHit2D raycastHit2D = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0f, Vector2.down, 0.1f, layerMask);
            
            if (raycastHit2D)
            {
                // Only Platform-tagged ground is dropped through; started via this player's
                // StartCoroutine, the platform's routine stops if this player is disabled or
                // destroyed.
                if (raycastHit2D.collider.tag == "Platform")
                {
                    StartCoroutine(raycastHit2D.collider.gameObject.GetComponent<Platform>().IEnumeratorIgnoreCollision(gameObject));
                }
            }
        }
    }
    
    void Jump()
    {
        // isJump itself blocks a new jump until the rise ends, as do a ladder, crouching and
        // death.
        if (!isJump && isGround && !isLadder && !isCrouch && !isDead)
        {
            canJump = true;
        }
        else
        {
            canJump = false;
        }
        
        if (canJump && Input.GetKeyDown("w"))
        {
            isJump = true;

            height = transform.position.y;
            
            // Upward speed is force plus External's vertical velocity, e.g. 12 + 2 = 14.
            rigidBody2D.velocity = new Vector2(rigidBody2D.velocity.x, force + external.velocity.y);
        }

        // height tracks the highest y reached; the first frame y drops below it ends isJump, which
        // lets Idle, Move and Run act again.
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
        
        if (canIdle && Input.GetAxis("Horizontal") == 0)
        {
            isIdle = true;
        }
        else
        {
            isIdle = false;
        }
        
        if (isIdle)
        {
            // On a slope over 60 degrees friction drops to 0 and the target copies the body's own
            // velocity, so FixedIdle keeps whatever sliding physics produces.
            if (isSlope)
            {
                velocity = rigidBody2D.velocity;
                
                rigidBody2D.sharedMaterial.friction = 0;
                rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
            }
            else
            {
                // The target eases toward zero by 10 × deltaTime each frame, about a sixth of the
                // way at 60 fps; friction eases toward 10 at a rate of |slopeDirection.y|, so on
                // flat ground, where y is 0, friction stays where it was.
                velocity = Vector2.Lerp(velocity, Vector2.zero, 10 * Time.deltaTime);
                
                rigidBody2D.sharedMaterial.friction = Mathf.Lerp(rigidBody2D.sharedMaterial.friction, 10, Mathf.Abs(slopeDirection.y) * Time.deltaTime);
                rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
            }
        }

        // In the air without moving or climbing the target is re-synced to the body, so later
        // easing starts from the real speed instead of a stale one.
        if (!isMove && !isClimb && !isGround)
        {
            velocity = rigidBody2D.velocity;
        }
    }
    
    void FixedIdle()
    {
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
        
        // Air control only: horizontal input while airborne and off ladders.
        if (canFloat && Input.GetAxis("Horizontal") != 0)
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
        if (isFloat)
        {
            // Adds input × fixedDeltaTime each step instead of setting speed, e.g. full input with
            // a 0.02 s step adds 0.02 per step, 1 unit per second of held input.
            rigidBody2D.velocity += new Vector2(Input.GetAxis("Horizontal") * Time.fixedDeltaTime, 0);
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
        
        // Any input while overlapping a Ladder trigger counts as climbing, even on the ground.
        if (canClimb && Input.GetAxis("Horizontal") != 0 || canClimb && Input.GetAxis("Vertical") != 0)
        {
            isClimb = true;
        }
        else
        {
            isClimb = false;
        }
        
        if (isClimb)
        {
            // Grounded, only the vertical target changes; airborne, both axes ease toward input ×
            // speed at factor 5 × deltaTime.
            if (isGround)
            {
                velocity = Vector2.Lerp(velocity, new Vector2(velocity.x, Input.GetAxis("Vertical") * speed), 5 * Time.deltaTime);
            }
            else
            {
                velocity = Vector2.Lerp(velocity, new Vector2(Input.GetAxis("Horizontal") * speed, Input.GetAxis("Vertical") * speed), 5 * Time.deltaTime);
            }
            
            // Pushing sideways into a wall cuts the horizontal target to a tenth.
            if (Input.GetAxis("Horizontal") != 0 && isBlock)
            {
                velocity = new Vector2(velocity.x * 0.1f, velocity.y);
            }
            
            // Climbing up into a ceiling or down onto the ground hands vertical speed back to the
            // body so the target does not drive into it.
            if (Input.GetAxis("Vertical") > 0)
            {
                if (isCelling)
                {
                    velocity = new Vector2(velocity.x, rigidBody2D.velocity.y);
                }
            }
            else if (Input.GetAxis("Vertical") < 0)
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
        
        if (canMove && Input.GetAxis("Horizontal") != 0)
        {
            isMove = true;
        }
        else
        {
            isMove = false;
        }

        if (isMove)
        {
            // Target follows the ground line: x = input × |slopeDirection.x| × speed and y =
            // slopeDirection.y × speed; at 30 degrees, full input and speed 4 that is about (3.46,
            // ±2), eased at factor 5 × deltaTime.
            velocity = Vector2.Lerp(velocity, new Vector2(Input.GetAxis("Horizontal") * Mathf.Abs(slopeDirection.x) * speed, slopeDirection.y * speed), 5 * Time.deltaTime);
            
            // Against a wall the horizontal target takes the body's actual x speed, so movement
            // does not push into it.
            if (isBlock)
            {
                velocity = new Vector2(rigidBody2D.velocity.x, velocity.y);
            }
            
            rigidBody2D.sharedMaterial.friction = 0;
            rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
        }
        
        // speed is chosen after the target above, so it applies from the next frame, and isRun
        // here is last frame's, since Run comes after Move in Update.
        if (isCrouch)
        {
            speed = 2;
        }
        else if (isRun)
        {
            speed = 6;   
        }
        else
        {
            speed = 4;
        }
    }
    
    void FixedMove()
    {
        if (isMove)
        {
            // External's velocity is added on top each physics step, as in FixedClimb and
            // FixedIdle.
            rigidBody2D.velocity = velocity + external.velocity;
        }
    }
    
    void Run()
    {
        // Needs isMove from this frame's Move and stamina above 0.
        if (isGround && !isSlope && !isJump && !isCrouch && isMove && !isDead && sp > 0)
        {
            canRun = true;
        }
        else
        {
            canRun = false;
        }
        
        if (canRun && Input.GetKey(KeyCode.LeftShift))
        {
            isRun = true;
        }
        else
        {
            isRun = false;
        }
        
        if (isRun)
        {
            if (sp != 0)
            {
                // Stamina drains 15 per second, so a full 100 lasts about 6.7 seconds of running.
                sp = Mathf.MoveTowards(sp, 0, 15 * Time.deltaTime);            
            }
            
            // Running again cancels a pending rest delay, and rest 1 marks that a new delay must
            // start once the run stops.
            if (Time.timeScale != 0 && coroutineRun != null)
            {
                StopCoroutine(coroutineRun);
                coroutineRun = null;
            }
            
            rest = 1;
        }
        else
        {
            // Recovery waits: the first frame without running starts IEnumeratorRun, which clears
            // rest after 1 second; only then does stamina refill at 30 per second, 0 to 100 in
            // about 3.3 seconds.
            if (rest == 1)
            {
                if (Time.timeScale != 0 && coroutineRun == null)
                {
                    coroutineRun = StartCoroutine(IEnumeratorRun());
                }
            }
            else
            {
                if (!isDead && sp != 100)
                {
                    sp = Mathf.MoveTowards(sp, 100, 30 * Time.deltaTime);
                }
            }
        }
    }
    
    IEnumerator IEnumeratorRun()
    {
        yield return new WaitForSeconds(1);

        rest = 0;
        
        // Cleared so Run can start a fresh delay after the next run.
        coroutineRun = null;
    }
    
    void Slash()
    {
        if (!isFire && !isReload && !isSlash && !isDead)
        {
            canSlash = true;
        }
        else
        {
            canSlash = false;
        }

        // isSlash stays set until AnimationEventSlash clears it, so one press gives one slash and
        // blocks fire and reload meanwhile.
        if (canSlash && Input.GetKeyDown("e"))
        {
            isSlash = true;
        }   
    }
    
    public void AnimationEventSlash()
    {
        isSlash = false;
    }
    
    void Fire()
    {
        // ammo is checked only when firing starts; the shot itself spends it in
        // AnimationEventFire1.
        if (!isFire && !isReload && !isSlash && !isDead && ammo > 0)
        {
            canFire = true;
        }
        else
        {
            canFire = false;
        }

        // Holding space or the left mouse button re-arms fire each time AnimationEventFire2 clears
        // isFire.
        if (canFire && Input.GetKey("space") || canFire && Input.GetMouseButton(0))
        {
            isFire = true;
        }
    }

    public void AnimationEventFire1()
    {
        ammo -= 1;
        
        // The clone ignores the player's collider and gets 30 units per second toward the facing
        // side plus External's velocity.
        var bullet = Instantiate(gameObjects[0], gameObjects[1].transform.position, transform.rotation);
        
        Physics2D.IgnoreCollision(bullet.GetComponent<Collider2D>(), GetComponent<Collider2D>());

        bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(direction * 30, 0) + external.velocity;
    }

    public void AnimationEventFire2()
    {
        isFire = false;
    }
    
    void Reload()
    {
        // Allowed only below the full 30 rounds and not during a reload, slash or death; Fire and
        // Slash both wait for isReload, which only AnimationEventReload2 clears.
        if (!isReload && !isSlash && !isDead && ammo < 30)
        {
            canReload = true;
        }
        else
        {
            canReload = false;
        }

        if (canReload && Input.GetKeyDown("r") || canReload && Input.GetMouseButtonDown(1))
        {
            isReload = true;
        }
    }

    public void AnimationEventReload1()
    {
        // Ammo refills here, while isReload stays set until AnimationEventReload2.
        ammo = 30;
    }

    public void AnimationEventReload2()
    {
        isReload = false;
    }
    
    void Animation()
    {
        if (isDead)
        {
            animatorState[0] = "Player_Dead";
        }
        else
        {
            if (isCrouch)
            {
                animatorState[0] = "Player_Crouch";
            }
            else
            {
                if (!isCrouch)
                {
                    animatorState[0] = "Player_Stand";
                }
            }
        }

        // Play is called only when the animator is not already in the wanted state, so the running
        // clip is not restarted each frame; inactive objects are skipped.
        if (!animator[0].GetCurrentAnimatorStateInfo(0).IsName(animatorState[0]))
        {
            if (gameObject.activeSelf)
            {
                animator[0].Play(animatorState[0]);
            }
        }
        
        if (isDead)
        {
            animatorState[1] = "Player_Legs_Dead";
        }
        else
        {
            // Airborne or rising shows the jump clip; otherwise crouch or stand picks run, move or
            // idle, and if none applies the previous state name is kept.
            if (isJump || !isGround)
            {
                animatorState[1] = "Player_Legs_Jump";
            }
            else
            {
                if (isCrouch)
                {
                    if (isMove)
                    {
                        animatorState[1] = "Player_Legs_Crouch_Move";
                    }
                    else if (isIdle)
                    {
                        animatorState[1] = "Player_Legs_Crouch_Idle";
                    }
                }
                else
                {
                    if (!isCrouch)
                    {
                        if (isRun)
                        {
                            animatorState[1] = "Player_Legs_Stand_Run";
                        }
                        else if (isMove)
                        {
                            animatorState[1] = "Player_Legs_Stand_Move";
                        }
                        else if (isIdle)
                        {
                            animatorState[1] = "Player_Legs_Stand_Idle";
                        }
                    }
                }
            }
        }

        // Switching between run and move starts the new clip at the old clip's normalizedTime, so
        // the leg cycle keeps its phase, e.g. halfway through Move becomes halfway through Run.
        if (animatorState[1] == "Player_Legs_Stand_Run")
        {
            if (animator[1].GetCurrentAnimatorStateInfo(0).IsName("Player_Legs_Stand_Move"))
            {
                animator[1].Play(animatorState[1], 0, animator[1].GetCurrentAnimatorStateInfo(0).normalizedTime);
            }
            else
            {
                animator[1].Play(animatorState[1]);
            }
        } 
        else if (animatorState[1] == "Player_Legs_Stand_Move")
        {
            if (animator[1].GetCurrentAnimatorStateInfo(0).IsName("Player_Legs_Stand_Run"))
            {
                animator[1].Play(animatorState[1], 0, animator[1].GetCurrentAnimatorStateInfo(0).normalizedTime);
            }
            else
            {
                if (gameObject.activeSelf)
                {
                    animator[1].Play(animatorState[1]);
                }
            }
        }
        else if (!animator[1].GetCurrentAnimatorStateInfo(0).IsName(animatorState[1]))
        {
            if (gameObject.activeSelf)
            {
                animator[1].Play(animatorState[1]);
            }
        }
        
        // Fire wins over reload and reload over slash.
        if (isFire)
        {
            animatorState[2] = "Player_Body_Fire";
        } 
        else if (isReload)
        {
            animatorState[2] = "Player_Body_Reload";
        }
        else if (isSlash)
        {
            animatorState[2] = "Player_Body_Slash";
        }
        else
        {
            animatorState[2] = "Player_Body_Idle";
        }
        
        // Returning to idle waits until the fire, reload or slash clip has passed its end
        // (normalizedTime above 1) and no transition is running, so idle does not cut an action
        // clip short.
        if (animatorState[2] == "Player_Body_Idle")
        {
            if (animator[2].GetCurrentAnimatorStateInfo(0).IsName("Player_Body_Fire") || animator[2].GetCurrentAnimatorStateInfo(0).IsName("Player_Body_Reload") || animator[2].GetCurrentAnimatorStateInfo(0).IsName("Player_Body_Slash"))
            {
                if (animator[2].GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !animator[2].IsInTransition(0))
                {
                    if (gameObject.activeSelf)
                    {
                        animator[2].Play(animatorState[2]);
                    }
                }
            }
        }
        else if (!animator[2].GetCurrentAnimatorStateInfo(0).IsName(animatorState[2]))
        {
            if (gameObject.activeSelf)
            {
                animator[2].Play(animatorState[2]);
            }
        }
    }
    
    void OnTriggerEnter2D(Collider2D collision)
    {
        // Stay sets isLadder again each physics step, so leaving one of two overlapping ladders
        // clears it in Exit and the other ladder's Stay sets it back.
        if (collision.gameObject.tag == "Ladder")
        {
            isLadder = true;
        }
    }
    
    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Ladder")
        {
            isLadder = true;
        }
    }
    
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Ladder")
        {
            isLadder = false;
        }
    }
}
