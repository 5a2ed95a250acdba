/*
 * Moves a lift between targetPosition[0] and targetPosition[1]. While isOn, Update eases velocity
 * toward the target, and FixedUpdate hands that velocity to the Rigidbody2D. Within 0.01 units the
 * lift snaps to the target, stops and clears isOn. Another script sets target and isOn.
 */
using UnityEngine;

public class Level4Lift : MonoBehaviour
{
    AudioSource audioSource;
    Rigidbody2D rigidBody2D;

    Vector3 direction;
    Vector3 velocity;

    float distance;
    
    public Vector3 target;

    public Vector3[] targetPosition;

    public bool isOn;

    public int startPosition;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        rigidBody2D = GetComponent<Rigidbody2D>();
        // A startPosition other than 0 or 1 leaves the lift where it was placed.
        if (startPosition == 0) {
            transform.position = targetPosition[0];
        }
        else if (startPosition == 1) {
            transform.position = targetPosition[1];
        }
    }

    void Update()
    {
        distance = Vector3.Distance(transform.position, target);
        direction = (target - transform.position).normalized;
        if (isOn == true) {
            // Within 10 units the aimed speed equals the remaining distance, so at 4 units away it
            // aims for 4 per second; farther out it is capped at 10. Velocity changes by at most
            // 10 per second, each second.
            if (distance < 10.0f) {
                velocity = Vector3.MoveTowards(velocity, direction * distance, 10.0f * Time.deltaTime);
            }
            else {
                velocity = Vector3.MoveTowards(velocity, direction * 10.0f, 10.0f * Time.deltaTime);
            }
            // Floor(distance * 100) is 0 only for distances under 0.01.
            if (Mathf.Floor(distance * 100.0f) == 0) {
                rigidBody2D.MovePosition(target);
                velocity = Vector3.zero;
                isOn = false;
            }
            if (audioSource.isPlaying == false) {
                audioSource.Play();
            }
        }    
    }

    void FixedUpdate()
    {
        rigidBody2D.velocity = velocity;
    }
}
