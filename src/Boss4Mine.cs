/*
 * Waits frozen, with animator speed 0, until it first collides. Then two timers start: after 2
 * seconds it begins watching for the player within 5 units, and after 10 seconds it stops
 * watching. Either event unfreezes the animation, whose event then spawns the explosion effect,
 * shakes the camera and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss4Mine : MonoBehaviour
{
    Rigidbody2D rigidBody2D;

    public GameObject explosion; // 爆炸

    GameObject player; // 获取玩家位置

    Animator animator; // 获取动画

    // 地雷检测
    bool canDetect;

    void Start()
    {
        rigidBody2D = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        player = GameObject.Find("Player");
        animator.speed = 0;
    }

    void Update()
    {
        // 敌人地雷
        if (canDetect)
        {
            // 获取 玩家距离
            if (Vector2.Distance(player.GetComponent<BoxCollider2D>().bounds.center, GetComponent<BoxCollider2D>().bounds.center) < 5f)
            {
                animator.speed = 1;
            }
        }
    }

    public void AnimationEventExplosion()
    {
        GameObject prefab = Instantiate(explosion, transform.position, transform.rotation);

        CameraController.CameraShake(0.5f, 0.5f);

        Destroy(prefab, 0.5f);

        Destroy(gameObject);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Each new collision starts another pair of timers; the earlier ones keep running.
        StartCoroutine(IEnumeratorDetect());
        StartCoroutine(IEnumeratorExplosion());
    }

    IEnumerator IEnumeratorDetect()
    {
        yield return new WaitForSeconds(2f);

        canDetect = true;
    }

    // 地雷爆炸
    IEnumerator IEnumeratorExplosion()
    {
        yield return new WaitForSeconds(10f);

        canDetect = false;
        animator.speed = 1;
    }
}
