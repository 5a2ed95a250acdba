/*
 * Runs a boss enemy as a string-keyed state machine. Each unpaused frame, Update measures the
 * player, lets AI choose the attack, move or dead state, and then runs the death, movement and
 * attack handlers. The movement and attack handlers compute a velocity that FixedUpdate writes to
 * the rigidbody, but only in the move or attack state. Animation events fired from the clips turn
 * the boss, fire projectiles, lob copies of gameObjects[2], and set animatorState back to null so
 * that AI decides again. Two coroutines count the cooldowns down in whole seconds: attackCooldown
 * gates starting any attack, and attack3Cooldown picks between Attack 3 and Attack 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss4 : MonoBehaviour
{
    External external; // 调用

    BoxCollider2D boxCollider2D; // 获取 Box Collider 2D

    GameObject player; // 获取玩家位置

    Animator animator; // 获取动画

    Rigidbody2D rigidBody2D; // 获取刚体

    SpriteRenderer spriteRenderer; // 获取精灵渲染器

    /// <summary>
    /// Facing sign, +1 or -1. The boss's y rotation is always set as 90 - direction * 90, so +1
    /// means 0° and -1 means 180°.
    /// </summary>
    public int direction;

    Vector2 playerPosition;
    Vector2 velocity;
    float playerDistance;
    int playerDirection;

    /// <summary>
    /// Seconds left before AI may enter the attack state; it only counts down inside
    /// IEnumeratorAttackCooldown.
    /// </summary>
    int attackCooldown;
    /// <summary>
    /// While this is above zero, the attack state plays Attack 1 instead of Attack 3.
    /// </summary>
    int attack3Cooldown;

    /// <summary>
    /// Null means no state has been chosen yet, so AI picks the next one. The animation events that
    /// end an attack set it back to null.
    /// </summary>
    string animatorState;
    /// <summary>
    /// Set to "Attack 2" between AnimationEventAttack2a and 2b. While it is non-null, Move neither
    /// walks nor idles, and AI will not switch from moving to attacking.
    /// </summary>
    string animationEvent;

    // 预制体
    public GameObject[] gameObjects;
    /// <summary>
    /// At death its constraints change so that it can move only vertically.
    /// </summary>
    public GameObject ladder;

    // 协程
    Coroutine coroutineAttackCooldown;
    Coroutine coroutineAttack3Cooldown;

    /// <summary>
    /// Aim angle in degrees, computed and clamped by AnimationEventAttack1a and read by
    /// AnimationEventAttack1b.
    /// </summary>
    float bendRotationZ;
    Quaternion rotation;
    Vector2 direction2;

    void Start()
    {
        // 获取 Component
        player = GameObject.Find("Player");
        animator = GetComponent<Animator>();
        external = GetComponent<External>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        boxCollider2D = GetComponent<BoxCollider2D>();

        // 为刚体添加物理材质
        rigidBody2D = GetComponent<Rigidbody2D>();
        // A zero-friction, zero-bounce material, so the velocity set each physics step is not
        // slowed by ground contact.
        rigidBody2D.sharedMaterial = new PhysicsMaterial2D { friction = 0f, bounciness = 0f };

        // 设置面向
        direction = (int)(transform.rotation.eulerAngles.y / -90f + 1);

        // 设置协程
        coroutineAttackCooldown = StartCoroutine(IEnumeratorAttackCooldown());
        coroutineAttack3Cooldown = StartCoroutine(IEnumeratorAttack3Cooldown());

        // 设置 BGM
        BGMController.ChangeMusic(1);
    }

    void Update()
    {
        if (Time.timeScale != 0f)
        {
            // AI reads hp and the state before Dead runs, so the death setup happens in the same
            // frame the state switches.
            CheckPlayer();
            AI();
            Dead();
            Move();
            Attack();
        }
    }

    /// <summary>
    /// Applies the velocity that Update computed; each handler acts only when its own state is
    /// active.
    /// </summary>
    void FixedUpdate()
    {
        FixedMove();
        FixedAttack();
    }

    // **************** 检查玩家 ****************

    void CheckPlayer()
    {
        // 获取 玩家距离
        playerDistance = Vector2.Distance(player.GetComponent<BoxCollider2D>().bounds.center, GetComponent<BoxCollider2D>().bounds.center);

        // 获取 玩家方向
        playerDirection = (int)Mathf.Sign(player.GetComponent<BoxCollider2D>().bounds.center.x - GetComponent<BoxCollider2D>().bounds.center.x);

        // 获取 玩家位置
        playerPosition = player.GetComponent<BoxCollider2D>().bounds.center;
    }

    // **************** AI ****************

    void AI()
    {
        // Death overrides every other state, checked before anything else each frame, until the
        // fade out has begun.
        if (GetComponent<HPController>().hp <= 0f && animatorState != "Boss 4_Dead_Fade Out")
        {
            animatorState = "Boss 4_Dead";
            return;
        }

        // The attack state has no exit here. Only an animation event setting the state to null
        // lets AI choose again.
        if (animatorState == null)
        {
            if (attackCooldown == 0)
            {
                animatorState = "Boss 4_Attack";
                return;
            }

            animatorState = "Boss 4_Move";
            return;
        }

        // A boss that is walking switches to attack as soon as the cooldown reaches zero, unless
        // Attack 2 is mid-swing.
        if (animatorState == "Boss 4_Move" && animationEvent == null)
        {
            if (attackCooldown == 0)
            {
                animatorState = "Boss 4_Attack";
                return;
            }
        }
    }

    // **************** 死亡 ****************

    void Dead()
    {
        if (animatorState == "Boss 4_Dead")
        {
            // 停止 Animator
            animator.enabled = false;

            // 设置刚体为Static
            rigidBody2D.constraints = RigidbodyConstraints2D.FreezeAll;
            ladder.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;

            // 设置碰撞层
            gameObject.layer = 27;

            // 设置 BGM
            BGMController.FadeOut();

            // Leaving the Dead state makes the setup above run once. The fade-out state is also
            // excluded by AI's death check, so the state does not restart.
            animatorState = "Boss 4_Dead_Fade Out";
        }

        if (animatorState == "Boss 4_Dead_Fade Out")
        {
            if (spriteRenderer.color.a != 0f)
            {
                // Only alpha differs from the target, so alpha drops by deltaTime each frame. A
                // fully opaque sprite reaches exactly 0 after about one second, because
                // MoveTowards snaps onto its target.
                spriteRenderer.color = Vector4.MoveTowards(spriteRenderer.color, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0f), Time.deltaTime);
            }
            else
            {
                // Deactivating the object stops Update, FixedUpdate and the running cooldown
                // coroutines.
                gameObject.SetActive(false);
            }
        }
    }

    // **************** 事件 ****************

    public void AnimationEventIdle()
    {

    }

    // **************** 行动 ****************

    void Move()
    {
        if (animatorState == "Boss 4_Move")
        {
			var playerPos = Vector2.zero;

            // The goal is 15 units to the player's right when the player is at x ≤ 540, otherwise
            // 15 units to the left. For example, a player at x = 530 gives 545, and one at x = 560
            // gives 545. The goal keeps the boss's own y, so the distance to it is horizontal.
            if (playerPosition.x <= 540f)
            {
                playerPos = new Vector2(playerPosition.x + 15f, GetComponent<BoxCollider2D>().bounds.center.y);
            }
            else
            {
                playerPos = new Vector2(playerPosition.x - 15f, GetComponent<BoxCollider2D>().bounds.center.y);
            }

            // 位置差
            int posDirection = (int)Mathf.Sign(playerPos.x - GetComponent<BoxCollider2D>().bounds.center.x);
            float posDistance = Vector2.Distance(playerPos, GetComponent<BoxCollider2D>().bounds.center);

            // **************** 事件 ****************

            if (playerDistance < 2f)
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 4_Attack 2"))
                {
                    animator.Play("Boss 4_Attack 2");
                }

                // Eases horizontal speed toward 0 at 5 units/s per second. The second line copies
                // the rigidbody's y velocity so gravity is not overridden.
                velocity = Vector2.MoveTowards(velocity, new Vector2(0, rigidBody2D.velocity.y), 5f * Time.deltaTime);
                velocity = new Vector2(velocity.x, rigidBody2D.velocity.y);
            }
            else if (Mathf.Floor(posDistance) != 0f && animationEvent == null)
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 4_Move"))
                {
                    animator.Play("Boss 4_Move");
                }

                // Accelerates toward 2 units/s in the direction of the goal.
                velocity = Vector2.MoveTowards(velocity, new Vector2(posDirection * 2f, rigidBody2D.velocity.y), 5f * Time.deltaTime);
                velocity = new Vector2(velocity.x, rigidBody2D.velocity.y);

                if (direction != posDirection)
                {
                    direction = posDirection;
                    transform.localRotation = Quaternion.Euler(0, 90f - direction * 90f, 0);
                    // After the mirror rotation, the transform shifts by twice the horizontal gap
                    // between its pivot and the collider's bounds center, as read at this moment.
                    transform.position += new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2f, 0, 0);
                }

            }
            else if (animationEvent == null)
            {
                // Standing at the goal, the boss idles, turns to face the player, and eases to a
                // stop.
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 4_Idle"))
                {
                    animator.Play("Boss 4_Idle");
                }

                if (direction != playerDirection)
                {
                    direction = playerDirection;
                    transform.localRotation = Quaternion.Euler(0, 90f - direction * 90f, 0);
                    transform.position += new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2f, 0, 0);
                }

                velocity = Vector2.MoveTowards(velocity, new Vector2(0f, rigidBody2D.velocity.y), 5f * Time.deltaTime);
                velocity = new Vector2(velocity.x, rigidBody2D.velocity.y);
            }
        }
    }

    void FixedMove()
    {
        // In other states the rigidbody keeps whatever velocity physics gives it; after death,
        // FreezeAll holds it still.
        if (animatorState == "Boss 4_Move")
        {
            rigidBody2D.velocity = velocity; // 速度
        }
    }

    void Attack()
    {
        if (animatorState == "Boss 4_Attack")
        {
            // Attack 3 is chosen whenever its 10-second cooldown has run out; otherwise Attack 1
            // is played.
            if (attack3Cooldown == 0)
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 4_Attack 1"))
                {
                    animator.Play("Boss 4_Attack 3");
                }
            }
            else
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 4_Attack 1"))
                {
                    animator.Play("Boss 4_Attack 1");
                }
            }

            // The boss decelerates to a halt while attacking, in the same way as in the
            // close-range branch of Move.
            velocity = Vector2.MoveTowards(velocity, new Vector2(0, rigidBody2D.velocity.y), 5f * Time.deltaTime);
            velocity = new Vector2(velocity.x, rigidBody2D.velocity.y);
        }
    }

    void FixedAttack()
    {
        if (animatorState == "Boss 4_Attack")
        {
            rigidBody2D.velocity = velocity; // 速度
        }
    }

    public void AnimationEventAttack1a()
    {
        // 转身
        if (direction != playerDirection)
        {
            direction = playerDirection;
            transform.localRotation = Quaternion.Euler(0, 90f - direction * 90f, 0);
            transform.position += new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2f, 0, 0);
        }

        // Aims from the spawn point gameObjects[0] to the player's collider center; Atan2 gives an
        // angle in (-180, 180].
        Vector3 targetRotation = player.GetComponent<BoxCollider2D>().bounds.center - gameObjects[0].transform.position;

        // 获取旋转
        bendRotationZ = Mathf.Atan2(targetRotation.y, targetRotation.x) * Mathf.Rad2Deg;

        // 面向左方时
        if (direction > 0)
        {
            if (bendRotationZ >= 0f && bendRotationZ <= 20f ||
                bendRotationZ <= 0f && bendRotationZ >= -20f)
            {

            }
            else if (bendRotationZ > 20f && bendRotationZ < 90f)
            {
                bendRotationZ = 20f;
            }
            else if (bendRotationZ < -20f && bendRotationZ > -90f)
            {
                bendRotationZ = -20f;
            }
            else
            {
                bendRotationZ = 0;
            }
        }
        // 面向右方时
        else if (direction < 0)
        {
            if (bendRotationZ >= 160f && bendRotationZ <= 180f ||
                bendRotationZ <= -160f && bendRotationZ >= -180f)
            {

            }
            else if (bendRotationZ > 90f && bendRotationZ < 160f)
            {
                bendRotationZ = 160f;
            }
            else if (bendRotationZ < -90f && bendRotationZ > -160f)
            {
                bendRotationZ = -160f;
            }
            else
            {
                bendRotationZ = 180f;
            }
        }
    }

    public void AnimationEventAttack1b()
    {
        // Adds up to ±5° of random spread to the clamped aim.
        float randomAngle = bendRotationZ + Random.Range(-5f, 5f);

        rotation = Quaternion.AngleAxis(randomAngle, Vector3.forward);

        direction2 = (Quaternion.Euler(0, 0, randomAngle) * Vector3.right);
        GameObject prefab = Instantiate(gameObjects[1], gameObjects[0].transform.position, rotation);

        Physics2D.IgnoreCollision(prefab.GetComponent<Collider2D>(), GetComponent<Collider2D>());
        // The projectile flies at speed 30 along the spread angle, plus external.velocity.
        // IgnoreCollision keeps it from colliding with the boss's own collider.
        prefab.GetComponent<Rigidbody2D>().velocity = (Vector2)direction2 * 30f + external.velocity;
    }

    public void AnimationEventAttack1c()
    {
        // Ends Attack 1 and restarts the 3-second cooldown. The old coroutine is stopped first so
        // that two countdowns do not both decrement attackCooldown.
        animatorState = null;

        if (coroutineAttackCooldown != null)
        {
            StopCoroutine(coroutineAttackCooldown);
            coroutineAttackCooldown = StartCoroutine(IEnumeratorAttackCooldown());
        }
        else
        {
            coroutineAttackCooldown = StartCoroutine(IEnumeratorAttackCooldown());
        }
    }

    /// <summary>
    /// Counts 3, 2, 1, 0, one step per second, then clears its handle so callers can tell that no
    /// countdown is running.
    /// </summary>
    IEnumerator IEnumeratorAttackCooldown()
    {
        attackCooldown = 3; // 冷却
        for (int i = attackCooldown; i > 0; i--)
        {
            yield return new WaitForSeconds(1f); // 等待
            attackCooldown -= 1; // 倒数
        }

        coroutineAttackCooldown = null;
    }

    public void AnimationEventAttack2a()
    {
        animationEvent = "Attack 2";

        // 转身
        if (direction != playerDirection)
        {
            direction = playerDirection;
            transform.localRotation = Quaternion.Euler(0, 90f - direction * 90f, 0);
            transform.position += new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2f, 0, 0);
        }
    }

    public void AnimationEventAttack2b()
    {
        animationEvent = null;
    }

    public void AnimationEventAttack3a()
    {
        // 转身
        if (direction != playerDirection)
        {
            direction = playerDirection;
            transform.localRotation = Quaternion.Euler(0, 90f - direction * 90f, 0);
            transform.position += new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2f, 0, 0);
        }
    }

    public void AnimationEventAttack3b()
    {
        GameObject prefab2 = null, prefab3 = null;

        // One object is always lobbed; a second is added below 240 hp and a third below 120 hp.
        GameObject prefab1 = Instantiate(gameObjects[2], gameObjects[0].transform.position, transform.rotation);

        // Direction and distance are measured from the transform's pivot, not from the spawn
        // point.
        Vector2 target = (player.GetComponent<BoxCollider2D>().bounds.center - transform.position).normalized;
        float distance = Vector2.Distance(player.GetComponent<BoxCollider2D>().bounds.center, transform.position);

        if (GetComponent<HPController>().hp < 240f)
        {
            prefab2 = Instantiate(gameObjects[2], gameObjects[0].transform.position, transform.rotation);
        }

        if (GetComponent<HPController>().hp < 120f)
        {
            prefab3 = Instantiate(gameObjects[2], gameObjects[0].transform.position, transform.rotation);
        }

        // The impulse scales with distance: for a player 8 units away, the throw is 12 along the
        // aim plus 15 upward. The third object gets half the distance factor plus 5 upward. The
        // second gets a fixed (-10·direction, 10), away from the facing.
        prefab1.GetComponent<Rigidbody2D>().AddForce(target * distance * 1.5f + new Vector2(0f, 15f), ForceMode2D.Impulse);
        Physics2D.IgnoreCollision(prefab1.GetComponent<Collider2D>(), GetComponent<Collider2D>());

        if (GetComponent<HPController>().hp < 240f)
        {
            prefab2.GetComponent<Rigidbody2D>().AddForce(new Vector2(direction * -10f, 10f), ForceMode2D.Impulse);
            Physics2D.IgnoreCollision(prefab2.GetComponent<Collider2D>(), GetComponent<Collider2D>());
        }

        if (GetComponent<HPController>().hp < 120f)
        {
            prefab3.GetComponent<Rigidbody2D>().AddForce(target * distance * 0.5f + new Vector2(0f, 5f), ForceMode2D.Impulse);
            Physics2D.IgnoreCollision(prefab3.GetComponent<Collider2D>(), GetComponent<Collider2D>());
        }


    }

    public void AnimationEventAttack3c()
    {
        // Ending Attack 3 restarts both cooldowns, 10 seconds for Attack 3 and 3 seconds for any
        // attack, each stopping its previous coroutine first.
        animatorState = null;

        if (coroutineAttack3Cooldown != null)
        {
            StopCoroutine(coroutineAttack3Cooldown);
            coroutineAttack3Cooldown = StartCoroutine(IEnumeratorAttack3Cooldown());
        }
        else
        {
            coroutineAttack3Cooldown = StartCoroutine(IEnumeratorAttack3Cooldown());
        }

        if (coroutineAttackCooldown != null)
        {
            StopCoroutine(coroutineAttackCooldown);
            coroutineAttackCooldown = StartCoroutine(IEnumeratorAttackCooldown());
        }
        else
        {
            coroutineAttackCooldown = StartCoroutine(IEnumeratorAttackCooldown());
        }
    }

    IEnumerator IEnumeratorAttack3Cooldown()
    {
        // Counts 10 down to 0, one step per second, then clears its handle.
        attack3Cooldown = 10; // 冷却
        for (int i = attack3Cooldown; i > 0; i--)
        {
            yield return new WaitForSeconds(1f); // 等待
            attack3Cooldown -= 1; // 倒数
        }

        coroutineAttack3Cooldown = null;
    }
}
