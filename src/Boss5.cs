/*
 * Runs a boss as a string-keyed state machine: each unpaused frame it measures where the player
 * is, lets AI pick a state, and then lets Dead, Idle and the three attack handlers act on
 * whichever state matches. An attack state stays set until an animation event method clears it to
 * null, spawns its projectiles, and restarts the timed cooldown coroutines that gate the next
 * pick. The cooldowns are integer second counts that tick down once per second, and AI reads them
 * only when the state is null or idle. On death it stops the animator, marks a saved flag and
 * fades out before loading the ending scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class Boss5 : MonoBehaviour
{
    private External external;
    private BoxCollider2D boxCollider2D;
    private GameObject player;
    private Animator animator;
    private Rigidbody2D rigidBody2D;
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Facing as +1 (y rotation 0) or -1 (y rotation 180), kept in step with playerDirection by the
    /// turn code.
    /// </summary>
    private int direction;
    private int playerDirection;
    private int idleCooldown;
    private int attack2Cooldown;
    private int attack3Cooldown;
    private float playerDistance;
    private string animatorState;
    private string animationEvent;

    /// <summary>
    /// Each handle is reset to null by its coroutine when it finishes, so a null handle means that
    /// cooldown is not running.
    /// </summary>
    private Coroutine coroutineIdleCooldown;
    private Coroutine coroutineAttack2Cooldown;
    private Coroutine coroutineAttack3Cooldown;

    /// <summary>
    /// Index 0 serves only as the spawn point; indexes 1, 2 and 3 are the prefabs for attacks 1, 2
    /// and 3.
    /// </summary>
    public GameObject[] gameObjects;
    public GameObject[] door;

    void Start()
    {
        player = GameObject.Find("Player");
        animator = GetComponent<Animator>();
        external = GetComponent<External>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        boxCollider2D = GetComponent<BoxCollider2D>();
        rigidBody2D = GetComponent<Rigidbody2D>();
        rigidBody2D.sharedMaterial = new PhysicsMaterial2D { friction = 0, bounciness = 0 };

        // y 0 gives 0 / -90 + 1 = 1 and y 180 gives -2 + 1 = -1.
        direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);

        // All three cooldowns start together, so the first pick after 5 seconds is Attack 1
        // (attack 2 still has 5 seconds left), attack 2 is first possible at 10 seconds and attack
        // 3 at 30.
        coroutineAttack3Cooldown = StartCoroutine(IEnumeratorAttack3Cooldown());
        coroutineAttack2Cooldown = StartCoroutine(IEnumeratorAttack2Cooldown());
        coroutineIdleCooldown = StartCoroutine(IEnumeratorIdleCooldown(5));

        door[0].GetComponent<SideDoor>().isLock = true;
        door[1].GetComponent<SideDoor>().isLock = true;

        BGMController.ChangeMusic(1);
    }

    void Update()
    {
        // A zero time scale pauses the whole boss; the calls run in this order so the state AI
        // picks is acted on in the same frame.
        if (Time.timeScale != 0)
        {
            CheckPlayer();
            AI();
            Dead();
            Idle();
            Attack1();
            Attack2();
            Attack3();
        }
    }

    void CheckPlayer()
    {
        playerDistance = Vector2.Distance(player.GetComponent<BoxCollider2D>().bounds.center, GetComponent<BoxCollider2D>().bounds.center);
        // Mathf.Sign returns 1 for zero, so a player at exactly the same x counts as being on the
        // right.
        playerDirection = Mathf.RoundToInt(Mathf.Sign(player.GetComponent<BoxCollider2D>().bounds.center.x - GetComponent<BoxCollider2D>().bounds.center.x));
    }

    void AI()
    {
        if (GetComponent<HPController>().hp > 0)
        {
            // An attack state is never replaced here; it lasts until its animation event sets the
            // state back to null.
            if (animatorState == null || animatorState == "Boss 5_Idle")
            {
                if (idleCooldown == 0)
                {
                    // Priority is attack 3, then attack 2, then attack 1, which has no cooldown of
                    // its own and only waits for the idle cooldown.
                    if (attack3Cooldown == 0)
                        animatorState = "Boss 5_Attack 3";
                    else if (attack2Cooldown == 0)
                        animatorState = "Boss 5_Attack 2";
                    else
                        animatorState = "Boss 5_Attack 1";
                }
                else
                {
                    animatorState = "Boss 5_Idle";
                }
            }
        }
        else
        {
            // Death overrides any state on every frame, including an attack in progress, because
            // this branch does not check the current state.
            animatorState = "Boss 5_Dead";
        }

    }

    void Dead()
    {
        if (animatorState == "Boss 5_Dead")
        {
            // With the animator off, the animator.enabled checks in Idle and the attack handlers
            // stop them from playing clips.
            animator.enabled = false;

            // The handle is never cleared, so the scene load starts only once even though this
            // runs every frame.
            if (coroutineLoadScene == null)
            {
                coroutineLoadScene = StartCoroutine(IEnumeratorLoadScene());
            }
        }
    }

    Coroutine coroutineLoadScene;
    IEnumerator IEnumeratorLoadScene()
    {
        gameObject.layer = 27;

        ColorScreenController.FadeIn();

        GameData.cg[0] = true;
        GameData.Save();

        BGMController.FadeOut();

        // The 3-second wait gives the screen fade and music fade time to run before the scene
        // switch.
        yield return new WaitForSeconds(3);
        SceneManager.LoadSceneAsync("Ending");
    }

    void Idle()
    {
        if (animatorState == "Boss 5_Idle")
        {
            if (animator.enabled)
            {
                // The name check keeps Play from restarting the clip on every frame.
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 5_Idle"))
                {
                    animator.Play("Boss 5_Idle");
                }
            }

            // The boss turns to face the player only while idle, or when an attack fires.
            if (direction != playerDirection)
            {
                // playerDirection 1 gives y 0 and -1 gives y 180, matching how direction is
                // decoded.
                transform.localRotation = Quaternion.Euler(0, 90 - playerDirection * 90, 0);
                // Moves x by twice the gap between the pivot and the collider centre read at this
                // point; for example, pivot 10 and centre 12 shift x by -4.
                transform.position += new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2, 0, 0);
                direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
            }
        }
    }

    IEnumerator IEnumeratorIdleCooldown(int cooldown)
    {
        idleCooldown = cooldown;
        // The loop count is fixed when the loop starts, and idleCooldown is decremented once per
        // second until it reaches 0.
        for (int i = idleCooldown; i > 0; i--)
        {
            yield return new WaitForSeconds(1);
            idleCooldown--;
        }

        coroutineIdleCooldown = null;
    }

    public void AnimationEventIdle()
    {
        // Clearing the state lets AI pick again on the next frame, when it stays idle if the
        // cooldown is still running.
        animatorState = null;
    }

    void Attack1()
    {
        if (animatorState == "Boss 5_Attack 1")
        {
            if (animator.enabled)
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 5_Attack 1"))
                {
                    animator.Play("Boss 5_Attack 1");
                }
            }
        }
    }

    public void AnimationEventAttack1a()
    {
        // Same turn as in Idle, so the projectile leaves toward the player's current side.
        if (direction != playerDirection)
        {
            transform.localRotation = Quaternion.Euler(0, 90 - playerDirection * 90, 0);
            transform.position += new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2, 0, 0);
            direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
        }

        // Z rotation 90 - 90 * direction is 0 when facing +1 and 180 when facing -1; the spawned
        // collider is set to ignore the boss's own collider.
        Physics2D.IgnoreCollision(Instantiate(gameObjects[1], gameObjects[0].transform.position, Quaternion.Euler(0, 0, 90 - 90 * direction)).GetComponent<Collider2D>(), GetComponent<Collider2D>());
    }

    public void AnimationEventAttack1b()
    {
        animatorState = null;

        // A running cooldown is stopped before the new one starts, so the two never count down the
        // shared field at once.
        if (coroutineIdleCooldown == null)
        {
            coroutineIdleCooldown = StartCoroutine(IEnumeratorIdleCooldown(3));
        }
        else
        {
            StopCoroutine(coroutineIdleCooldown);
            coroutineIdleCooldown = StartCoroutine(IEnumeratorIdleCooldown(3));
        }
    }

    void Attack2()
    {
        if (animatorState == "Boss 5_Attack 2")
        {
            if (animator.enabled)
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 5_Attack 2"))
                {
                    animator.Play("Boss 5_Attack 2");
                }
            }
        }
    }

    public void AnimationEventAttack2a()
    {
        if (direction != playerDirection)
        {
            transform.localRotation = Quaternion.Euler(0, 90 - playerDirection * 90, 0);
            transform.position += new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2, 0, 0);
            direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
        }

        Physics2D.IgnoreCollision(Instantiate(gameObjects[2], gameObjects[0].transform.position, Quaternion.Euler(0, 0, 90 - 90 * direction)).GetComponent<Collider2D>(), GetComponent<Collider2D>());
    }

    public void AnimationEventAttack2b()
    {
        animatorState = null;
        // Attack 2 restarts its own 10-second cooldown and then a 3-second idle cooldown.
        if (coroutineAttack2Cooldown == null)
        {
            coroutineAttack2Cooldown = StartCoroutine(IEnumeratorAttack2Cooldown());
        }
        else
        {
            StopCoroutine(coroutineAttack2Cooldown);
            coroutineAttack2Cooldown = StartCoroutine(IEnumeratorAttack2Cooldown());
        }
        if (coroutineIdleCooldown == null)
        {
            coroutineIdleCooldown = StartCoroutine(IEnumeratorIdleCooldown(3));
        }
        else
        {
            StopCoroutine(coroutineIdleCooldown);
            coroutineIdleCooldown = StartCoroutine(IEnumeratorIdleCooldown(3));
        }
    }

    IEnumerator IEnumeratorAttack2Cooldown()
    {
        attack2Cooldown = 10;
        // Counts attack2Cooldown from 10 to 0, one step per second.
        for (int i = attack2Cooldown; i > 0; i--)
        {
            yield return new WaitForSeconds(1);
            attack2Cooldown--;
        }

        coroutineAttack2Cooldown = null;
    }

    void Attack3()
    {
        if (animatorState == "Boss 5_Attack 3")
        {
            if (animator.enabled)
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Boss 5_Attack 3"))
                {
                    animator.Play("Boss 5_Attack 3");
                }
            }
        }
    }

    public void AnimationEventAttack3a()
    {
        // Seven copies are placed at fixed world points 5 units apart in x, from 535 to 565, with
        // y dipping from 219 to 210 at the middle and back, all rotated -90 around Z.
        GameObject attackObj1 = Instantiate(gameObjects[3], new Vector2(535, 219), Quaternion.Euler(0, 0, -90));
        GameObject attackObj2 = Instantiate(gameObjects[3], new Vector2(540, 216), Quaternion.Euler(0, 0, -90));
        GameObject attackObj3 = Instantiate(gameObjects[3], new Vector2(545, 213), Quaternion.Euler(0, 0, -90));
        GameObject attackObj4 = Instantiate(gameObjects[3], new Vector2(550, 210), Quaternion.Euler(0, 0, -90));
        GameObject attackObj5 = Instantiate(gameObjects[3], new Vector2(555, 213), Quaternion.Euler(0, 0, -90));
        GameObject attackObj6 = Instantiate(gameObjects[3], new Vector2(560, 216), Quaternion.Euler(0, 0, -90));
        GameObject attackObj7 = Instantiate(gameObjects[3], new Vector2(565, 219), Quaternion.Euler(0, 0, -90));

        // Each copy is set to ignore the boss's collider.
        Physics2D.IgnoreCollision(attackObj1.GetComponent<Collider2D>(), GetComponent<Collider2D>());
        Physics2D.IgnoreCollision(attackObj2.GetComponent<Collider2D>(), GetComponent<Collider2D>());
        Physics2D.IgnoreCollision(attackObj3.GetComponent<Collider2D>(), GetComponent<Collider2D>());
        Physics2D.IgnoreCollision(attackObj4.GetComponent<Collider2D>(), GetComponent<Collider2D>());
        Physics2D.IgnoreCollision(attackObj5.GetComponent<Collider2D>(), GetComponent<Collider2D>());
        Physics2D.IgnoreCollision(attackObj6.GetComponent<Collider2D>(), GetComponent<Collider2D>());
        Physics2D.IgnoreCollision(attackObj7.GetComponent<Collider2D>(), GetComponent<Collider2D>());
    }

    public void AnimationEventAttack3b()
    {
        animatorState = null;

        // Attack 3 also restarts the attack 2 cooldown, so attack 2 cannot follow it for 10
        // seconds, and it sets a longer 5-second idle cooldown.
        if (coroutineAttack2Cooldown == null)
        {
            coroutineAttack2Cooldown = StartCoroutine(IEnumeratorAttack2Cooldown());
        }
        else
        {
            StopCoroutine(coroutineAttack2Cooldown);
            coroutineAttack2Cooldown = StartCoroutine(IEnumeratorAttack2Cooldown());
        }
        if (coroutineAttack3Cooldown == null)
        {
            coroutineAttack3Cooldown = StartCoroutine(IEnumeratorAttack3Cooldown());
        }
        else
        {
            StopCoroutine(coroutineAttack3Cooldown);
            coroutineAttack3Cooldown = StartCoroutine(IEnumeratorAttack3Cooldown());
        }
        if (coroutineIdleCooldown == null)
        {
            coroutineIdleCooldown = StartCoroutine(IEnumeratorIdleCooldown(5));
        }
        else
        {
            StopCoroutine(coroutineIdleCooldown);
            coroutineIdleCooldown = StartCoroutine(IEnumeratorIdleCooldown(5));
        }
    }

    IEnumerator IEnumeratorAttack3Cooldown()
    {
        attack3Cooldown = 30;
        // Counts attack3Cooldown from 30 to 0, one step per second.
        for (int i = attack3Cooldown; i > 0; i--)
        {
            yield return new WaitForSeconds(1);
            attack3Cooldown--;
        }

        coroutineAttack3Cooldown = null;
    }
}
