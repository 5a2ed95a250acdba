/*
 * Drives a boss enemy as a string-keyed state machine. Each unpaused frame, Update refreshes the
 * sensor flags and player distance, lets AI pick a state, and then the per-state methods play
 * animations and ease a target velocity, which FixedUpdate writes into the Rigidbody2D. An attack
 * state is left only through its animation event methods, which reset animatorState to null so AI
 * can choose again, and for attacks 1 and 2 also restart their cooldown coroutines. The sensors
 * must run before AI and Move, because those read isGround, isWall, isBlock and playerDistance.
 * Death stops animation and motion, unlocks the door, fades the sprite and deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Boss3 : MonoBehaviour
{
    External external;
    BoxCollider2D boxCollider2D;
    Rigidbody2D rigidBody2D;
    Animator animator;
    SpriteRenderer spriteRenderer;
    GameObject player;

    /// <summary>
    /// Target horizontal velocity, eased in Update and applied by the Fixed methods; its y stays 0
    /// because every assignment lerps toward a vector with zero y.
    /// </summary>
    Vector2 velocity;
    /// <summary>
    /// animatorState is the current state of the state machine; null means AI is free to choose the
    /// next one.
    /// </summary>
    string animatorState, animationEvent;
    bool isGround, isBlock, isWall;
    float playerDistance;
    /// <summary>
    /// direction is the facing, 1 or -1, derived from the Y rotation; playerDirection is the sign
    /// of the player's x offset.
    /// </summary>
    public int direction, playerDirection;
    /// <summary>
    /// Seconds left before Attack 1 may start; AI requires it to be 0, and the same holds for
    /// attack2Cooldown.
    /// </summary>
    public int attack1Cooldown;
    public int attack2Cooldown;
    /// <summary>
    /// gameObjects[0] holds a ParticleSystem and is also the spawn point for Attack 2;
    /// gameObjects[1] is the prefab that Attack 2 instantiates.
    /// </summary>
    public GameObject[] gameObjects;
    public GameObject door;

    void Start() 
    {
        player = GameObject.Find("Player");
        animator = GetComponent<Animator>();
        external = GetComponent<External>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        boxCollider2D = GetComponent<BoxCollider2D>();
        rigidBody2D = GetComponent<Rigidbody2D>();
        // Zero friction and bounciness mean contacts neither slow nor bounce a body whose velocity
        // is written directly.
        rigidBody2D.sharedMaterial = new PhysicsMaterial2D {friction = 0, bounciness = 0};
        // Maps the Y rotation to a facing: 0 degrees gives 0 / -90 + 1 = 1 (right), and 180 gives
        // -2 + 1 = -1 (left).
        direction = (int)(transform.rotation.eulerAngles.y / -90f + 1);
        // Starting both cooldowns here makes Attack 1 unavailable for the first 3 seconds and
        // Attack 2 for the first 15.
        StartCoroutine(IEnumeratorAttack1Cooldown());
        StartCoroutine(IEnumeratorAttack2Cooldown());
        // The door stays locked until Dead unlocks it.
        door.GetComponent<SideDoor>().isLock = true;
        BGMController.ChangeMusic(1);
    }

    void Update() 
    {
        // A zero time scale is treated as paused, so sensing, AI and all state handlers are
        // skipped.
        if(Time.timeScale != 0f) 
        {
            // Order matters: the sensors run first, AI reads them, and then Dead and the state
            // handlers act on the chosen state.
            CheckPlayer();
            CheckGround();
            CheckWall();
            CheckBlock();
            AI();
            Dead();
            Move();
            Attack1();
            Attack2();
            Attack3();
        }
    }

    void FixedUpdate() 
    {
        if(Time.timeScale != 0f) 
        {
            FixedMove();
            FixedAttack1();
            FixedAttack2();
            FixedAttack3();
        }
    }

    void CheckPlayer()
    {
        // Measures between the two collider centers, not between the transform pivots.
        playerDistance = Vector2.Distance(player.GetComponent<BoxCollider2D>().bounds.center, GetComponent<BoxCollider2D>().bounds.center);
        // Mathf.Sign returns 1 for zero, so a player at exactly the same x counts as being to the
        // right.
        playerDirection = (int)Mathf.Sign(player.GetComponent<BoxCollider2D>().bounds.center.x - GetComponent<BoxCollider2D>().bounds.center.x);
    }

    void CheckGround()
    {
        // Complemented mask: casts hit only layers whose bit is clear in 0x1FFFFFFE.
        LayerMask layerMask = ~0x1FFFFFFE;
        // Sweeps the whole collider 0.1 units downward; any hit counts as standing on ground.
        RaycastHit2D raycastHit = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0f, Vector2.down, 0.1f, layerMask);
        if(raycastHit.collider) {
            isGround = true;
        }
        else {
            isGround = false;
        }
    }

    void CheckWall()
    {
        LayerMask layerMask = ~0x1FFFFFFE;
        // Cast 1 sweeps the lower half of the body up a 60 degree diagonal; with length 0.1 / cos
        // 60 = 0.2 it reaches 0.1 forward and about 0.17 up.
        Vector2 origin1 = boxCollider2D.bounds.center + new Vector3(0f, -boxCollider2D.bounds.size.y / 4f);
        Vector2 size1 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2f);
        Vector2 direction1 = new Vector2(direction, Mathf.Tan(60f * Mathf.Deg2Rad));
        float distance1 = 0.1f / Mathf.Cos(60f * Mathf.Deg2Rad);
        RaycastHit2D raycastHit1 = Physics2D.BoxCast(origin1, size1, 0f, direction1, distance1, layerMask);

        // Cast 2 sweeps the upper half of the body 0.1 units straight ahead.
        Vector2 origin2 = boxCollider2D.bounds.center + new Vector3(0f, boxCollider2D.bounds.size.y / 4f);
        Vector2 size2 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2f);
        Vector2 direction2 = Vector2.right * direction;
        float distance2 = 0.1f;
        RaycastHit2D raycastHit2 = Physics2D.BoxCast(origin2, size2, 0f, direction2, distance2, layerMask);

        // Ray from the top front corner, looking 0.1 ahead for an obstacle at head height.
        Vector2 origin3 = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x * direction, boxCollider2D.bounds.extents.y);
        Vector2 direction3 = Vector2.right * direction;
        float distance3 = 0.1f;
        RaycastHit2D raycastHit3 = Physics2D.Raycast(origin3, direction3, distance3, layerMask);

        // Rays 4 and 5 drop the full body height from 0.05 and 0.1 past the front edge; their hit
        // distances give the height of the surface ahead.
        Vector2 origin4 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.05f) * direction, boxCollider2D.bounds.extents.y);
        Vector2 direction4 = Vector2.down;
        float distance4 = boxCollider2D.bounds.size.y;
        RaycastHit2D raycastHit4 = Physics2D.Raycast(origin4, direction4, distance4, layerMask);

        Vector2 origin5 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, boxCollider2D.bounds.extents.y);
        Vector2 direction5 = Vector2.down;
        float distance5 = boxCollider2D.bounds.size.y;
        RaycastHit2D raycastHit5 = Physics2D.Raycast(origin5, direction5, distance5, layerMask);

        // Looks up from the surface found by ray 5 for an overhang above that step.
        Vector2 origin6 = raycastHit5.point;
        Vector2 direction6 = Vector2.up;
        float distance6 = boxCollider2D.bounds.size.y;
        RaycastHit2D raycastHit6 = Physics2D.Raycast(origin6, direction6, distance6, layerMask);

        Vector2 origin7 = boxCollider2D.bounds.center;
        Vector2 size7 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y);
        Vector2 direction7 = Vector2.up;
        // Sweeps the body upward by the step height, size.y minus ray 5's distance, to test for
        // headroom to climb it.
        float distance7 = boxCollider2D.bounds.size.y - raycastHit5.distance;
        RaycastHit2D raycastHit7 = Physics2D.BoxCast(origin7, size7, 0f, direction7, distance7, layerMask);

        // Slope of the surface ahead, from the drop difference over the 0.05 gap between rays 4
        // and 5; for example, distances 3.0 and 2.95 give atan(1) = 45 degrees.
        float angle2 = Mathf.Atan((raycastHit4.distance - raycastHit5.distance) / 0.05f) * Mathf.Rad2Deg;
        
        // An obstacle ahead counts as a wall unless it is a clear step: nothing at head height, no
        // overhang, headroom above, a slope under 60 degrees and a surface found ahead.
        if(raycastHit1 || raycastHit2)
        {
            if(!raycastHit3 && !raycastHit6 && !raycastHit7 && angle2 < 60f && raycastHit5)
            {
                // Step height is size.y minus ray 5's distance; a body 4 tall with ray 5 hitting
                // at 2.5 gives a step of 1.5, under 3, so it is not a wall.
                if(boxCollider2D.bounds.size.y - raycastHit5.distance < 3f)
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

    /// <summary>
    /// Runs the same two forward casts as CheckWall but sets isBlock on any hit, climbable or not;
    /// Move jumps when isBlock is set and isWall is not.
    /// </summary>
    void CheckBlock()
    {
        LayerMask layerMask = ~0x1FFFFFFE;
        Vector2 origin1 = boxCollider2D.bounds.center + new Vector3(0f, -boxCollider2D.bounds.size.y / 4f);
        Vector2 size1 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2f);
        Vector2 direction1 = new Vector2(direction, Mathf.Tan(60f * Mathf.Deg2Rad));
        float distance1 = 0.1f / Mathf.Cos(60f * Mathf.Deg2Rad);
        RaycastHit2D raycastHit1 = Physics2D.BoxCast(origin1, size1, 0f, direction1, distance1, layerMask);

        Vector2 origin2 = boxCollider2D.bounds.center + new Vector3(0f, boxCollider2D.bounds.size.y / 4f);
        Vector2 size2 = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2f);
        Vector2 direction2 = Vector2.right * direction;
        float distance2 = 0.1f;
        RaycastHit2D raycastHit2 = Physics2D.BoxCast(origin2, size2, 0f, direction2, distance2, layerMask);
        
        if(raycastHit1 || raycastHit2)
        {
            isBlock = true;
        }
        else
        {
            isBlock = false;
        }
    }

    /// <summary>
    /// A new state is picked only when none is active or the boss is moving, so an attack keeps
    /// running until its animation event clears animatorState.
    /// </summary>
    void AI()
    {
        // Boss 3 Dead
        if(GetComponent<HPController>().hp <= 0f)
        {
            // This is checked before the state gate, so death overrides any state, including an
            // attack in progress.
            animatorState = "Boss 3_Dead";
            return;
        }

        if(animatorState == null || animatorState == "Boss 3_Move")
        {
            // Boss 3 Attack 3
            if(playerDistance < 2f && isGround)
            {
                // Close range wins regardless of cooldown: at distance 1.5, Attack 3 is chosen
                // even when the other attacks are ready.
                animatorState = "Boss 3_Attack 3";
                return;
            }

            // Boss 3 Attack 2
            if(attack2Cooldown == 0 && playerDistance > 10f && isGround)
            {
                // Attack 2 is only for range above 10; at exactly 10 neither Attack 2 nor Attack 1
                // qualifies, so the boss keeps moving.
                animatorState = "Boss 3_Attack 2";
                return;
            }

            // Boss 3 Attack 1
            if(attack1Cooldown == 0 && playerDistance < 10f && isGround)
            {
                animatorState = "Boss 3_Attack 1";
                return;
            }

            // Boss 3 Move
            animatorState = "Boss 3_Move";
        }
    }

    void Dead()
    {
        if(animatorState == "Boss 3_Dead")
        {
            // Stops animation and all rigidbody motion during the fade.
            animator.enabled = false;
            rigidBody2D.constraints = RigidbodyConstraints2D.FreezeAll;
            gameObjects[0].GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
            door.GetComponent<SideDoor>().isLock = false;
            gameObject.layer = 27;
            BGMController.FadeOut();
            // Switching state lets the fade branch below run in this same call.
            animatorState = "Boss 3_Dead_FadeOut";
        }

        if(animatorState == "Boss 3_Dead_FadeOut")
        {
            if(spriteRenderer.color.a != 0f) 
            {
                // MoveTowards limits the whole colour step to deltaTime, and only alpha differs,
                // so alpha drops by deltaTime each frame: from 1 to 0 in about one second.
                spriteRenderer.color = Vector4.MoveTowards(spriteRenderer.color, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0f), Time.deltaTime);
            }
            else
            {
                // Once fully transparent, the object is deactivated, which also stops its Update
                // and its coroutines.
                gameObject.SetActive(false);
            }
        }
    }

    void Move()
    {
        // Animation
        if(animatorState == "Boss 3_Move")
        {
            // The floor is 0 only when the player is under 1 unit away, so the boss idles there
            // instead of walking into them.
            if(Mathf.Floor(playerDistance) != 0f)
            {
                // Walk
                if(isGround && !isWall && !isBlock)
                {
                    if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 3_Move"))
                    {
                        animator.Play("Boss 3_Move");
                    }
                    // Eases toward 4 units per second in the player's direction; each frame closes
                    // a 5 * deltaTime share of the gap.
                    velocity = Vector2.Lerp(velocity, new Vector2(playerDirection * 4, 0f), 5f * Time.deltaTime);
                }
                // Jump
                else if(isGround && !isWall && isBlock)
                {
                    if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 3_Jump"))
                    {
                        animator.Play("Boss 3_Jump");
                    }
                    // The jump writes the rigidbody directly in Update: it keeps the horizontal
                    // speed and sets the upward speed to 12 plus External's vertical velocity.
                    rigidBody2D.velocity = new Vector2(rigidBody2D.velocity.x, 12f + external.velocity.y);
                }
                // Idle
                else if(isGround)
                {
                    if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 3_Idle"))
                    {
                        animator.Play("Boss 3_Idle");
                    }
                    // Grounded and facing a wall, so the boss eases to a stop.
                    velocity = Vector2.Lerp(velocity, new Vector2(0f, 0f), 10f * Time.deltaTime);
                }
            }
            // Idle
            else if(isGround)
            {
                if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 3_Idle"))
                {
                    animator.Play("Boss 3_Idle");
                }
                velocity = Vector2.Lerp(velocity, new Vector2(0f, 0f), 10f * Time.deltaTime);
            }
            // Jump
            else
            {
                // Close to the player and airborne, only the jump animation plays, and FixedMove
                // leaves the velocity unchanged.
                if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 3_Jump"))
                {
                    animator.Play("Boss 3_Jump");
                }
            }

            if(direction != playerDirection)
            {
                // Turns to face the player: playerDirection 1 gives a Y rotation of 0, and -1
                // gives 180.
                transform.localRotation = Quaternion.Euler(0f, 90f - playerDirection * 90f, 0f);
                // Shifts by twice the x gap from pivot to collider center, measured after the
                // turn; with the pivot at 0 and the center at -0.5, the pivot moves by +1.
                transform.position += new Vector3((transform.position.x - GetComponent<BoxCollider2D>().bounds.center.x) * 2f, 0f, 0f);
                // Recomputes direction from the new rotation so that it matches playerDirection.
                direction = (int)(transform.rotation.eulerAngles.y / -90f + 1);
            }
        }
    }

    /// <summary>
    /// Applies Move's result in physics steps; the branches mirror Move's conditions.
    /// </summary>
    void FixedMove()
    {
        if(animatorState == "Boss 3_Move")
        {
            if(Mathf.Floor(playerDistance) != 0f)
            {
                // Walk
                if(isGround && !isWall && !isBlock)
                {
                    // Replaces the whole velocity, so while grounded the vertical speed comes only
                    // from External; the empty jump branch below leaves Move's jump velocity
                    // untouched.
                    rigidBody2D.velocity = velocity + external.velocity;
                }
                // Jump
                else if(isGround && !isWall && isBlock) {}
                // Idle
                else if(!isGround && !isWall && !isBlock)
                {
                    // Airborne with nothing ahead, the boss drifts toward the player by
                    // playerDirection * fixedDeltaTime each step, for example 0.02 per step at a
                    // 0.02 step.
                    rigidBody2D.velocity += new Vector2(playerDirection * Time.fixedDeltaTime, 0f);
                }
                // Walk
                else if(isGround)
                {
                    // Grounded against a wall, so the eased-to-zero velocity is applied together
                    // with External's velocity.
                    rigidBody2D.velocity = velocity + external.velocity;
                }
            }
            else
            {
                // Idle
                if(isGround)
                {
                    rigidBody2D.velocity = velocity + external.velocity;
                }
                // Jump
                else
                {
                    rigidBody2D.velocity = rigidBody2D.velocity;
                }
            }
        }
    }

    void Attack1()
    {
        if(animatorState == "Boss 3_Attack 1")
        {
            if(animator.enabled) // Animator is not reactivated
            {
                if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 3_Attack 1"))
                {
                    animator.Play("Boss 3_Attack 1");
                }
            }
            // Brakes the horizontal target to zero during the attack.
            velocity = Vector2.Lerp(velocity, new Vector2(0f, 0f), 10f * Time.deltaTime);

            // Unlike Attacks 2 and 3, Attack 1 keeps turning toward the player every frame while
            // it plays.
            if(direction != playerDirection)
            {
                transform.localRotation = Quaternion.Euler(0f, 90f - playerDirection * 90f, 0f);
                transform.position += new Vector3((transform.position.x - GetComponent<BoxCollider2D>().bounds.center.x) * 2f, 0f, 0f);
                direction = (int)(transform.rotation.eulerAngles.y / -90f + 1);
            }
        }
    }

    void FixedAttack1()
    {
        if(animatorState == "Boss 3_Attack 1")
        {
            // Horizontal speed comes from the braking velocity and vertical speed from physics,
            // both offset by External's velocity.
            rigidBody2D.velocity = new Vector2(velocity.x, rigidBody2D.velocity.y) + external.velocity;
        }
    }

    /// <summary>
    /// Animation event that turns the boss toward the player, using the same flip as Move.
    /// </summary>
    public void AnimationEventAttack1a()
    {
        if(direction != playerDirection)
        {
            transform.localRotation = Quaternion.Euler(0f, 90f - playerDirection * 90f, 0f);
            transform.position += new Vector3((transform.position.x - GetComponent<BoxCollider2D>().bounds.center.x) * 2f, 0f, 0f);
            direction = (int)(transform.rotation.eulerAngles.y / -90f + 1);
        }
    }

    public void AnimationEventAttack1b()
    {
        // Starts the particle effect on gameObjects[0]; AnimationEventAttack1c and Dead stop its
        // emission.
        gameObjects[0].GetComponent<ParticleSystem>().Play();
    }

    public void AnimationEventAttack1c()
    {
        gameObjects[0].GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }

    public void AnimationEventAttack1d()
    {
        // Final event: clearing the state hands control back to AI and starts the 3 second
        // cooldown.
        animatorState = null;
        StartCoroutine(IEnumeratorAttack1Cooldown());
    }

    /// <summary>
    /// Sets the counter to 3 and lowers it once per second, so it reads 0 after 3 seconds; the loop
    /// bound is copied at the start.
    /// </summary>
    IEnumerator IEnumeratorAttack1Cooldown()
    {
        attack1Cooldown = 3;
        for(int i=attack1Cooldown; i>0; i--)
        {
            yield return new WaitForSeconds(1);
            attack1Cooldown -= 1;
        }
    }

    void Attack2()
    {
        if(animatorState == "Boss 3_Attack 2")
        {
            if(animator.enabled) // Animator is not reactivated
            {
                if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 3_Attack 2"))
                {
                    animator.Play("Boss 3_Attack 2");
                }
            }
            velocity = Vector2.Lerp(velocity, new Vector2(0f, 0f), 10f * Time.deltaTime);
        }
    }

    void FixedAttack2()
    {
        if(animatorState == "Boss 3_Attack 2")
        {
            rigidBody2D.velocity = new Vector2(velocity.x, rigidBody2D.velocity.y) + external.velocity;
        }
    }

    public void AnimationEventAttack2a()
    {
        if(direction != playerDirection)
        {
            transform.localRotation = Quaternion.Euler(0f, 90f - playerDirection * 90f, 0f);
            transform.position += new Vector3((transform.position.x - GetComponent<BoxCollider2D>().bounds.center.x) * 2f, 0f, 0f);
            direction = (int)(transform.rotation.eulerAngles.y / -90f + 1);
        }
    }

    public void AnimationEventAttack2b()
    {
        // Aim vector from the boss pivot to the player's collider center; multiplying the
        // normalized vector by distance restores the full offset.
        Vector2 normalized = (player.GetComponent<BoxCollider2D>().bounds.center - transform.position).normalized;
        float distance = Vector2.Distance(player.GetComponent<BoxCollider2D>().bounds.center, transform.position);

        // Spawns the prefab at gameObjects[0], tilted -70 degrees about z times the facing.
        GameObject gameObject2 = Instantiate(gameObjects[1], gameObjects[0].transform.position, Quaternion.Euler(0f, 0f, -70 * direction));
        // The impulse is the offset scaled by 1.5 plus 10 upward; a player 8 units to the right at
        // pivot height gives (12, 10).
        gameObject2.GetComponent<Rigidbody2D>().AddForce(normalized * distance * 1.5f + new Vector2(0f, 10f), ForceMode2D.Impulse);
        // Stops the projectile from colliding with the boss that threw it.
        Physics2D.IgnoreCollision(gameObject2.GetComponent<Collider2D>(), GetComponent<Collider2D>()); 

        // Below 200 HP a second, higher throw is added, and below 100 a third, lower one, so up to
        // three per attack.
        if(GetComponent<HPController>().hp < 200f)
        {
            GameObject gameObject3 = Instantiate(gameObjects[1], gameObjects[0].transform.position, Quaternion.Euler(0f, 0f, -70 * direction));
            gameObject3.GetComponent<Rigidbody2D>().AddForce(normalized * distance * 1.75f + new Vector2(0f, 12.5f), ForceMode2D.Impulse); 
            Physics2D.IgnoreCollision(gameObject3.GetComponent<Collider2D>(), GetComponent<Collider2D>()); 
        }

        if(GetComponent<HPController>().hp < 100f)
        {
            GameObject gameObject4 = Instantiate(gameObjects[1], gameObjects[0].transform.position, Quaternion.Euler(0f, 0f, -70 * direction));
            gameObject4.GetComponent<Rigidbody2D>().AddForce(normalized * distance * 1.25f + new Vector2(0f, 7.5f), ForceMode2D.Impulse);
            Physics2D.IgnoreCollision(gameObject4.GetComponent<Collider2D>(), GetComponent<Collider2D>()); 
        }
    }

    public void AnimationEventAttack2c()
    {
        // Clears the state for AI and starts the 15 second cooldown.
        animatorState = null;
        StartCoroutine(IEnumeratorAttack2Cooldown());
    }

    IEnumerator IEnumeratorAttack2Cooldown()
    {
        // Counts 15 down by one per second; AI picks Attack 2 only at 0.
        attack2Cooldown = 15;
        for(int i=attack2Cooldown; i>0; i--)
        {
            yield return new WaitForSeconds(1);
            attack2Cooldown -= 1;
        }
    }

    void Attack3()
    {
        if(animatorState == "Boss 3_Attack 3")
        {
            if(animator.enabled) // Animator is not reactivated
            {
                if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 3_Attack 3"))
                {
                    animator.Play("Boss 3_Attack 3");
                }
            }
            // Brakes the horizontal target as Attack 1 does, but without turning each frame.
            velocity = Vector2.Lerp(velocity, new Vector2(0f, 0f), 10f * Time.deltaTime);
        }
    }

    void FixedAttack3()
    {
        if(animatorState == "Boss 3_Attack 3")
        {
            rigidBody2D.velocity = new Vector2(velocity.x, rigidBody2D.velocity.y) + external.velocity;
        }
    }

    public void AnimationEventAttack3a()
    {
        if(direction != playerDirection)
        {
            transform.localRotation = Quaternion.Euler(0f, 90f - playerDirection * 90f, 0f);
            transform.position += new Vector3((transform.position.x - GetComponent<BoxCollider2D>().bounds.center.x) * 2f, 0f, 0f);
            direction = (int)(transform.rotation.eulerAngles.y / -90f + 1);
        }
    }

    public void AnimationEventAttack3b()
    {
        // Attack 3 sets no cooldown, so AI can pick it again on the next frame while the player
        // stays within 2 units.
        animatorState = null;
    }
}
