/*
 * Makes the camera follow the player's collider center. To that point it adds a look offset driven
 * by arrow keys and mouse, a fixed z of -1, and an optional random shake. Update builds the target
 * only while the player's hp is above zero, and FixedUpdate eases the camera toward it.
 * CameraShake stores amplitude and duration in static fields that Shake reads, and a coroutine
 * clears them when the duration ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    GameObject player;

    Vector3 cameraPosition;
    Vector3 playerPosition;
    Vector3 mouse;
    Vector3 offset;
    Vector3 shake;

    /// <summary>
    /// Static so CameraShake works without an instance; every CameraController reads the same
    /// values.
    /// </summary>
    static float shakeAmplitude;
    static float shakeDuration;

    Coroutine coroutineShake = null;

    void Start()
    {
        player = GameObject.Find("Player");
        mouse = new Vector3(0.0f, 8.0f, 0.0f);
    }

    void Update()
    {
        if (player.GetComponent<HPController>().hp > 0.0f)
        {
            PlayerPosition();
            MouseMovement();
            Offset();
            Shake();

            cameraPosition = playerPosition + mouse + offset + shake;
        }
    }

    void FixedUpdate()
    {
        // With a 0.02 s fixed step, the camera closes 20% of the remaining gap each step.
        transform.position = Vector3.Lerp(transform.position, cameraPosition, 10.0f * Time.fixedDeltaTime);
    }

    void PlayerPosition()
    {
        playerPosition = new Vector3(this.player.GetComponent<BoxCollider2D>().bounds.center.x, this.player.GetComponent<BoxCollider2D>().bounds.center.y);
    }

    void Offset()
    {
        offset = new Vector3(0.0f, 0.0f, -1.0f);
    }

    void MouseMovement()
    {
        if (Input.GetKey("left")) mouse -= new Vector3(SettingData.cameraSpeed * Time.deltaTime, 0f, 0f);
        if (Input.GetKey("right")) mouse += new Vector3(SettingData.cameraSpeed * Time.deltaTime, 0f, 0f);
        if (Input.GetKey("up")) mouse += new Vector3(0f, SettingData.cameraSpeed * Time.deltaTime, 0f);
        if (Input.GetKey("down")) mouse -= new Vector3(0f, SettingData.cameraSpeed * Time.deltaTime, 0f);

        // Mouse look applies only at normal time scale. The arrow keys use Time.deltaTime, which
        // is zero when the time scale is zero.
        if (Time.timeScale == 1.0f)
        {
            mouse += new Vector3(
                Input.GetAxis("Mouse X") * SettingData.cameraSpeed * Time.deltaTime,
                Input.GetAxis("Mouse Y") * SettingData.cameraSpeed * Time.deltaTime,
                0f);
        }

        // The look offset is clamped to ±12 horizontally and ±4 vertically.
        if (mouse.x < -12.0f) mouse = new Vector3(-12.0f, mouse.y, mouse.z);
        else if (mouse.x > 12.0f) mouse = new Vector3(12.0f, mouse.y, mouse.z);

        if (mouse.y < -4.0f) mouse = new Vector3(mouse.x, -4.0f, mouse.z);
        else if (mouse.y > 4.0f) mouse = new Vector3(mouse.x, 4.0f, mouse.z);
    }

    public static void CameraShake(float a, float t)
    {
        shakeAmplitude = a;
        shakeDuration = t;
    }

    void Shake()
    {
        if (shakeAmplitude != 0.0f || shakeDuration != 0.0f)
        {
            if (coroutineShake == null)
            {
                coroutineShake = StartCoroutine(IEnumeratorShake());
            }

            shake = new Vector3(Random.Range(-shakeAmplitude, shakeAmplitude), Random.Range(-shakeAmplitude, shakeAmplitude), 0.0f);
        }
        else
        {
            shake = Vector3.zero;
        }
    }

    IEnumerator IEnumeratorShake()
    {
        // The wait length is read once here. A CameraShake call during a running shake changes the
        // amplitude at once but not when the shake ends.
        yield return new WaitForSeconds(shakeDuration);

        shakeAmplitude = 0.0f;
        shakeDuration = 0.0f;

        coroutineShake = null;
    }
}
