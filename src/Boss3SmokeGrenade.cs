/*
 * Runs a timed smoke effect: after one second it starts both particle systems, stops their
 * emission ten seconds later, waits three more seconds, and then fades its sprite and destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss3SmokeGrenade : MonoBehaviour
{
    public GameObject smoke;
    public GameObject smokeCollision;
    private bool canDestroy;

    void Start()
    {
        StartCoroutine(IEnumeratorTimer());
    }

    void Update()
    {
        if(canDestroy)
        {
            if(gameObject.GetComponent<SpriteRenderer>().color.a != 0f) 
            {
                // Alpha falls by 2 per second, so a fully opaque sprite vanishes in about half a
                // second before Destroy.
                gameObject.GetComponent<SpriteRenderer>().color = Vector4.MoveTowards(gameObject.GetComponent<SpriteRenderer>().color, new Color(gameObject.GetComponent<SpriteRenderer>().color.r, gameObject.GetComponent<SpriteRenderer>().color.g, gameObject.GetComponent<SpriteRenderer>().color.b, 0f), 2f * Time.deltaTime);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    IEnumerator IEnumeratorTimer()
    {
        yield return new WaitForSeconds(1);
        smoke.GetComponent<ParticleSystem>().Play();
        smokeCollision.GetComponent<ParticleSystem>().Play();

        yield return new WaitForSeconds(10);
        smoke.GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
        smokeCollision.GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);

        // Emission has stopped, but existing particles remain during this wait; Update begins
        // fading only once canDestroy is set.
        yield return new WaitForSeconds(3);
        canDestroy = true;
    }
}
