/*
 * Each frame, casts a beam along the object's local x axis against layers 0, 29 and 30 and
 * stretches the sprite and box collider to the hit distance. Optional behaviours sit on top of
 * this. A starting sleep holds back blinking and movement. Blinking turns the beam off and on in a
 * coroutine. Movement runs between spawnPosition and targetPosition with pauses, either back and
 * forth or, for one-way, snapping back to spawn. A Player in the beam loses damage hp and gets cg
 * written, at most once a second per object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Laser : MonoBehaviour
{
	SpriteRenderer spriteRenderer;
	BoxCollider2D boxCollider2D;

	List<GameObject> gameObjectList;

	Coroutine coroutineBlink;
	Coroutine coroutineMove;

	Vector3 position;

	Vector2 direction;
	Vector2 size;

	public bool isSleep;

	public float sleepDuration;

	public bool isBlink;

	public float[] blinkDuration;

	public bool isMove;

	public bool isOneWay;

	public float[] moveDuration;

	public float moveSpeed;

	public Vector3 spawnPosition;
	public Vector3 targetPosition;

	public int damage;
	public int cg;

	void Start()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		boxCollider2D = GetComponent<BoxCollider2D>();
		// Only y is read later; it keeps the sprite's starting height as the beam's thickness.
		size = new Vector2(spriteRenderer.size.y, spriteRenderer.size.y);
		gameObjectList = new List<GameObject>();
		if (isMove == true) {
			// Moving lasers first head for targetPosition.
			position = targetPosition;
		}
		if (isSleep == true) {
			StartCoroutine(IEnumeratorSleep());
		}
	}

	void Update()
	{
		LayerMask linecast = (1 << 0) + (1 << 29) + (1 << 30);
		Vector2 origin = transform.position;
		direction = new Vector2(Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad));
		// With no hit, distance is 0 and the beam shrinks to nothing.
		RaycastHit2D raycastHit2D = Physics2D.Raycast(origin, direction, Mathf.Infinity, linecast);
		// The distance is in world units, so it is divided by the x scale to get the local width;
		// a hit 6 units away on an object scaled 2 gives width 3.
		spriteRenderer.size = new Vector2(raycastHit2D.distance / transform.localScale.x, size.y);
		boxCollider2D.size = spriteRenderer.size;
		// Half-width offset makes the collider run forward from the object's position instead of
		// being centred on it.
		boxCollider2D.offset = new Vector2(spriteRenderer.size.x / 2.0f, 0.0f);
		
		if (isBlink == true && isSleep == false && coroutineBlink == null) {
			coroutineBlink = StartCoroutine(IEnumeratorBlink());
		}
	}

	void FixedUpdate()
	{
		if(isMove == true && isSleep == false) {
			transform.position = Vector3.MoveTowards(transform.position, position, moveSpeed * Time.fixedDeltaTime);
			// MoveTowards returns the target itself once it is within one step, so the equality
			// check is reached.
			if (transform.position == position && coroutineMove == null) {
				coroutineMove = StartCoroutine(IEnumeratorMove());
			}
		}
	}

	IEnumerator IEnumeratorBlink()
	{
		yield return new WaitForSeconds(blinkDuration[0]);
		boxCollider2D.enabled = false;
		spriteRenderer.enabled = false;
		// A fresh list while the beam is off lets the player be hit again as soon as it returns.
		gameObjectList = new List<GameObject>();
		yield return new WaitForSeconds(blinkDuration[1]);
		boxCollider2D.enabled = true;
		spriteRenderer.enabled = true;
		coroutineBlink = null;
	}

	IEnumerator IEnumeratorMove()
	{
		yield return new WaitForSeconds(moveDuration[0]);
		if (isOneWay == true) {
			// One-way lasers jump back to spawn while position stays at targetPosition, so every
			// pass sweeps the same way.
			transform.position = spawnPosition;
		}
		else if (position == targetPosition) {
			position = spawnPosition;
		}
		else if (position == spawnPosition) {
			position = targetPosition;
		}
		yield return new WaitForSeconds(moveDuration[1]);
		coroutineMove = null;
	}

	IEnumerator IEnumeratorSleep()
	{
		yield return new WaitForSeconds(sleepDuration);
		isSleep = false;
	}

	void OnTriggerStay2D(Collider2D collision)
	{
		// The list acts as a per-object cooldown: an object already in it is skipped until
		// IEnumeratorLaser removes it one second later.
		if (collision.gameObject.tag == "Player" && gameObjectList.Contains(collision.gameObject) == false) {
			gameObjectList.Add(collision.gameObject);
			StartCoroutine(IEnumeratorLaser(collision.gameObject));
			collision.gameObject.GetComponent<HPController>().hp -= damage;
			collision.gameObject.GetComponent<CG>().cg = cg;
		}
	}

	IEnumerator IEnumeratorLaser(GameObject gameObjects)
	{
		yield return new WaitForSeconds(1.0f);
		// If blinking replaced the list meanwhile, this removes from the new list, where the
		// object is not present.
		gameObjectList.Remove(gameObjects);
	}
}
