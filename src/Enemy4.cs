/*
 * Drives a 2D enemy's AI as a state machine over aiMode: Rest, Patrol, Chase, Attack and Dead.
 * Each Update runs the sensing checks for the current mode, which refresh shared fields such as
 * distances, facing flags and attackRange. The mode method then picks an animation clip, sets the
 * desired velocity field and may switch aiMode. FixedUpdate calls the matching Fixed method, which
 * writes that velocity plus the External component's velocity to the rigidbody. actionState marks
 * multi-frame actions that the branch guards wait on, and a patrol coroutine waits between patrol
 * legs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy4 : MonoBehaviour
{
[Header("AI Control")]
public bool isAlert;
public aiModeEnum aiMode;
public enum aiModeEnum{Rest,Patrol,Chase,Attack,Dead}
public partrolModeEnum patrolMode;
public enum partrolModeEnum{Idle,Flip,Move}
public int patrolDuration;
public Vector3 patrolDirection;
public chaseModeEnum chaseMode;
public enum chaseModeEnum{Idle,Move}

/// <summary>
/// Patrol end points at foot level: [0] is the start offset by patrolDirection, [1] is the start
/// itself; patrolNumber picks the current target.
/// </summary>
Vector3[] patrolPosition = new Vector3[2];
/// <summary>
/// Horizontal speeds: [0] goes with the standing move clip, [1] with the crouching one.
/// </summary>
float[] speed = new float[2];
/// <summary>
/// Clearance limits read by CheckHole and CheckFaceHole; a face hole is only possible while [0]
/// exceeds [1].
/// </summary>
float[] height = new float[2];
Animator animator;
GameObject player;
External external;
Rigidbody2D rigidBody2D;
BoxCollider2D boxCollider2D;
SpriteRenderer spriteRenderer;
/// <summary>
/// Null when no patrol wait is pending; Patrol checks it so only one wait runs at a time.
/// </summary>
Coroutine coroutinePatrol;

Vector3 playerPosition,playerDirection,patrolPositionDirection;
/// <summary>
/// velocity is the desired velocity worked out in Update and applied in FixedUpdate.
/// </summary>
Vector2 velocity,slopeDirection;
float playerHp,playerDistance,playerAngle,patrolPositionAngle,slopeAngle,jumpHeight,patrolPositionDistance;
/// <summary>
/// direction is +1 when facing right and -1 when facing left; attackRange is 0, 1 or 2 as set by
/// CheckRange.
/// </summary>
int direction,patrolNumber,attackRange,attackTimes;
/// <summary>
/// Null when no action is running; otherwise "Jump", "AnimationEventAttack1", "Dead" or "Fade Out".
/// </summary>
string actionState;
bool isGround,isBlock,isHighSlope,isHole,isFaceWall,isFaceBlock,isFaceHole,isFaceTrap,isSpot,isRange;
/// <summary>
/// Indices used here: [0] sight origin, [1] and [2] the two attack heights, [3] the projectile
/// spawn point, [4] the projectile to instantiate.
/// </summary>
public GameObject[] gameObjects;

void Start()
{
player = GameObject.Find("Player");
animator = GetComponent<Animator>();
rigidBody2D = GetComponent<Rigidbody2D>();
boxCollider2D = GetComponent<BoxCollider2D>();
spriteRenderer = GetComponent<SpriteRenderer>();
external = GetComponent<External>();
// A fresh material per enemy, so the friction edits made by Idle, Move and Jump touch only this
// body.
rigidBody2D.sharedMaterial = new PhysicsMaterial2D(){friction = 0,bounciness = 0};
// Maps the y rotation to a facing sign: 0° gives 0/-90+1 = 1, 180° gives 180/-90+1 = -1.
direction = (int)(transform.rotation.eulerAngles.y/-90f+1f);
// Points are taken at the bottom centre of the collider, the same point CheckData measures from,
// so patrolPositionDistance falls toward zero on arrival.
patrolPosition[0] = boxCollider2D.bounds.center+new Vector3(0,-boxCollider2D.bounds.extents.y)+patrolDirection;
patrolPosition[1] = boxCollider2D.bounds.center+new Vector3(0,-boxCollider2D.bounds.extents.y);
height[0] = 4.402894f;
height[1] = 3.128784f;
speed[0] = 5f;
speed[1] = 2f;
}

void Update()
{
// A zero time scale skips all AI, so a paused game freezes the enemy.
if(Time.timeScale!=0){
// CheckData must come before CheckAlert and the mode method, CheckSpot before CheckAlert, and
// CheckRange before Chase or Attack, since each reads fields the earlier call writes. Attack mode
// skips CheckSpot and CheckAlert, so isAlert keeps its value while attacking.
switch(aiMode){
case aiModeEnum.Rest:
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
case aiModeEnum.Attack:
CheckData();
CheckGround();
CheckBlock();
CheckSlope();
CheckHole();
CheckRange();
Attack();
break;
case aiModeEnum.Dead:
Dead();
break;
}
}
}

void FixedUpdate()
{
// Each Fixed method repeats the branch conditions of its Update counterpart using the flags from
// the last Update, so the two must be changed together. Dead applies no velocity; Dead() freezes
// the body.
if(Time.timeScale!=0){
switch(aiMode){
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
case aiModeEnum.Dead:
break;
}
}
}

void CheckData()
{
// Foot point: bottom centre of the collider.
Vector3 startPosition = boxCollider2D.bounds.center+new Vector3(0,-boxCollider2D.bounds.extents.y);
playerHp = player.GetComponent<HPController>().hp;
playerPosition = player.GetComponent<BoxCollider2D>().bounds.center+new Vector3(0,-player.GetComponent<BoxCollider2D>().bounds.extents.y);
playerDistance = Vector3.Distance(playerPosition,startPosition);
playerDirection = playerPosition-startPosition;
// Angle in degrees from the feet to the player's feet; ±90 means straight above or below, which
// Chase treats as arrived.
playerAngle = Mathf.Atan2(playerDirection.y,playerDirection.x)*Mathf.Rad2Deg;
patrolPositionDistance = Vector3.Distance(patrolPosition[patrolNumber],startPosition);
patrolPositionDirection = patrolPosition[patrolNumber]-startPosition;
patrolPositionAngle = Mathf.Atan2(patrolPositionDirection.y,patrolPositionDirection.x)*Mathf.Rad2Deg;
}

void CheckGround()
{
// Bit 0 plus bits 29 to 31; the side checks use 5<<29, which leaves out bit 30.
LayerMask groundLayer = (1<<0)|(7<<29);
// Sweeps the whole collider 0.1 down; any hit counts as grounded.
if(Physics2D.BoxCast(boxCollider2D.bounds.center,boxCollider2D.bounds.size,0f,Vector2.down,0.1f,groundLayer))
{isGround = true;}else{isGround = false;}
}

void CheckBlock()
{
LayerMask mask = (1<<0)|(5<<29);
Vector2 origin = boxCollider2D.bounds.center+new Vector3(0,-boxCollider2D.bounds.size.y/4f);
Vector2 size = new Vector2(boxCollider2D.bounds.size.x,boxCollider2D.bounds.size.y/2f);
// Normalised by BoxCast this is a 60° up-forward direction; travelling 0.1/cos60 = 0.2 along it
// moves 0.1 ahead, so ground rising more gently than 60° is not hit while steeper faces are.
Vector2 direction = new Vector2(this.direction,Mathf.Tan(Mathf.Deg2Rad*60));
float distance = 0.1f/Mathf.Cos(Mathf.Deg2Rad*60f);
RaycastHit2D slopeCast = Physics2D.BoxCast(origin,size,0f,direction,distance,mask);
// Upper half of the body swept straight ahead by 0.1.
origin = boxCollider2D.bounds.center+new Vector3(0,boxCollider2D.bounds.size.y/4f);
size = new Vector2(boxCollider2D.bounds.size.x,boxCollider2D.bounds.size.y/2f);
direction = Vector2.right*this.direction;
distance = 0.1f;
RaycastHit2D boxCast = Physics2D.BoxCast(origin,size,0f,direction,distance,mask);
if(slopeCast || boxCast)
{isBlock = true;}else{isBlock = false;}
}

void CheckSlope()
{
LayerMask groundLayer = (1<<0)|(7<<29);
Vector2 origin = boxCollider2D.bounds.center+new Vector3(-boxCollider2D.bounds.extents.x,-boxCollider2D.bounds.extents.y);
RaycastHit2D leftRay = Physics2D.Raycast(origin,Vector2.down,Mathf.Infinity,groundLayer);
origin = boxCollider2D.bounds.center+new Vector3(boxCollider2D.bounds.extents.x,-boxCollider2D.bounds.extents.y);
RaycastHit2D rightRay = Physics2D.Raycast(origin,Vector2.down,Mathf.Infinity,groundLayer);
if(leftRay.distance==rightRay.distance || leftRay.distance>0.1f && rightRay.distance>0.1f)
{
slopeAngle = 0f;
slopeDirection = new Vector2 (direction,0f);
}
else if(leftRay.distance<rightRay.distance)
{
// A second ray 0.001 inward from the corner nearer the ground measures how fast the ground falls
// away; for example a 0.0005 extra drop gives atan2(0.0005, 0.001) ≈ 26.6°.
RaycastHit2D ray = Physics2D.Raycast(boxCollider2D.bounds.center+new Vector3(-boxCollider2D.bounds.extents.x+0.001f,-boxCollider2D.bounds.extents.y),Vector2.down,Mathf.Infinity,groundLayer);
slopeAngle = Mathf.Atan2(ray.distance-leftRay.distance,0.001f)*Mathf.Rad2Deg;
// Ground is higher on the left, so facing right (+1) the motion runs downhill and y is negative;
// facing left it is positive.
slopeDirection = new Vector2(Mathf.Cos(slopeAngle*Mathf.Deg2Rad)*direction,Mathf.Sin(slopeAngle*Mathf.Deg2Rad)*-1*direction);
}
else if(leftRay.distance>rightRay.distance)
{
RaycastHit2D ray = Physics2D.Raycast(boxCollider2D.bounds.center+new Vector3(boxCollider2D.bounds.extents.x-0.001f,-boxCollider2D.bounds.extents.y),Vector2.down,Mathf.Infinity,groundLayer);
slopeAngle = Mathf.Atan2(ray.distance-rightRay.distance,0.001f)*Mathf.Rad2Deg;
// Ground is higher on the right, so the sign of y follows the facing directly.
slopeDirection = new Vector2(Mathf.Cos(slopeAngle*Mathf.Deg2Rad)*direction,Mathf.Sin(slopeAngle*Mathf.Deg2Rad)*1*direction);
}
if(slopeAngle>60f)
{isHighSlope = true;}else{isHighSlope = false;}
}

void CheckHole()
{
LayerMask mask = (1<<0)|(5<<29);
Vector2 origin = boxCollider2D.bounds.center;
Vector2 size = boxCollider2D.bounds.size;
Vector2 direction = Vector3.up;
// Sweeping the full box up by height[0] minus its own height brings its top to height[0] above the
// feet, so any ceiling lower than that sets isHole.
float distance = height[0]-boxCollider2D.bounds.size.y;
RaycastHit2D boxCast = Physics2D.BoxCast(origin,size,0f,direction,distance,mask);
if(boxCast)
{isHole = true;}else{isHole = false;}
}

void CheckFaceWall()
{
LayerMask ground = (1<<0)|(5<<29);
Vector2 origin = boxCollider2D.bounds.center+new Vector3(0,-boxCollider2D.bounds.size.y/4f);
Vector2 size = new Vector2(boxCollider2D.bounds.size.x,boxCollider2D.bounds.size.y/2f);
Vector2 direction = new Vector2(this.direction,Mathf.Tan(Mathf.Deg2Rad*60f));
float distance = 0.1f/Mathf.Cos(Mathf.Deg2Rad*60f);
RaycastHit2D slopeCast = Physics2D.BoxCast(origin,size,0f,direction,distance,ground);
origin = boxCollider2D.bounds.center+new Vector3(0,boxCollider2D.bounds.size.y/4f);
size = new Vector2(boxCollider2D.bounds.size.x,boxCollider2D.bounds.size.y/2f);
direction = Vector2.right*this.direction;
distance = 0.1f;
RaycastHit2D boxCast = Physics2D.BoxCast(origin,size,0f,direction,distance,ground);
// The remaining casts decide whether the block is a step a jump can clear: ray looks ahead from
// the top front corner, ray3 and ray2 drop from 0.05 and 0.1 ahead, ray22 looks up from the step
// top for a ceiling, and boxCast2 checks the body can rise by the step height.
Vector2 origin2 = boxCollider2D.bounds.center+new Vector3(boxCollider2D.bounds.extents.x*this.direction,boxCollider2D.bounds.extents.y);
Vector2 direction2 = Vector2.right*this.direction;
float distance2 = 0.1f;
RaycastHit2D ray = Physics2D.Raycast(origin2,direction2,distance2,ground);
Vector2 origin3 = boxCollider2D.bounds.center+new Vector3((boxCollider2D.bounds.extents.x+0.05f)*this.direction,boxCollider2D.bounds.extents.y);
Vector2 direction3 = Vector2.down;
float distance3 = boxCollider2D.bounds.size.y;
RaycastHit2D ray3 = Physics2D.Raycast(origin3,direction3,distance3,ground);
Vector2 origin2Ray = boxCollider2D.bounds.center+new Vector3((boxCollider2D.bounds.extents.x+0.1f)*this.direction,boxCollider2D.bounds.extents.y);
Vector2 direction2Ray = Vector2.down;
float distance2Ray = boxCollider2D.bounds.size.y;
RaycastHit2D ray2 = Physics2D.Raycast(origin2Ray,direction2Ray,distance2Ray,ground);
Vector2 origin2Ray2 = ray2.point;
Vector2 direction2Ray2 = Vector2.up;
float distance2Ray2 = boxCollider2D.bounds.size.y;
RaycastHit2D ray22 = Physics2D.Raycast(origin2Ray2,direction2Ray2,distance2Ray2,ground);
Vector2 origin4 = boxCollider2D.bounds.center;
Vector2 size4 = new Vector2(boxCollider2D.bounds.size.x,boxCollider2D.bounds.size.y);
Vector2 direction4 = Vector2.up;
// Step height above the feet is size.y minus ray2.distance, since ray2 starts at the top of the
// collider; a size of 2 and a hit at 1.5 give a 0.5 step.
float distance4 = boxCollider2D.bounds.size.y-ray2.distance;
RaycastHit2D boxCast2 = Physics2D.BoxCast(origin4,size4,0f,direction4,distance4,ground);
// Slope of the step top between the two drop rays, over their 0.05 spacing.
float angle = Mathf.Atan((ray3.distance-ray2.distance)/0.05f)*Mathf.Rad2Deg;
if(slopeCast || boxCast)
{
// A step is not a wall only when nothing is at head height ahead, no ceiling sits above it, there
// is room to rise, its top is under 60° and it is lower than 3 units; otherwise a blocked enemy
// faces a wall.
if(!ray && !ray22 && !boxCast2 && angle<60f && ray2)
{
if(boxCollider2D.bounds.size.y-ray2.distance<3f)
{
isFaceWall = false;
return;
}
}
isFaceWall = true;
}
else
{isFaceWall = false;}
}

void CheckFaceBlock()
{
LayerMask mask = (1<<0)|(5<<29);
Vector2 origin = boxCollider2D.bounds.center+new Vector3(0,-boxCollider2D.bounds.size.y/4f);
Vector2 size = new Vector2(boxCollider2D.bounds.size.x,boxCollider2D.bounds.size.y/2f);
Vector2 direction = new Vector2(this.direction,Mathf.Tan(Mathf.Deg2Rad*60));
float distance = 0.1f/Mathf.Cos(Mathf.Deg2Rad*60f);
RaycastHit2D slopeCast = Physics2D.BoxCast(origin,size,0f,direction,distance,mask);
origin = boxCollider2D.bounds.center+new Vector3(0,boxCollider2D.bounds.size.y/4f);
size = new Vector2(boxCollider2D.bounds.size.x,boxCollider2D.bounds.size.y/2f);
direction = Vector2.right*this.direction;
distance = 0.1f;
RaycastHit2D boxCast = Physics2D.BoxCast(origin,size,0f,direction,distance,mask);
if(slopeCast || boxCast)
{isFaceBlock = true;}else{isFaceBlock = false;}
}

void CheckFaceHole()
{
LayerMask groundLayer = (1<<0)|(5<<29);
// Probe point 0.1 ahead of the front edge and 0.1 above the feet.
Vector2 origin = boxCollider2D.bounds.center+new Vector3((boxCollider2D.bounds.extents.x+0.1f)*this.direction,-boxCollider2D.bounds.extents.y+0.1f);
Vector2 direction = Vector2.down;
float distance = height[0];
RaycastHit2D ray = Physics2D.Raycast(origin,direction,distance,groundLayer);
Vector2 origin2 = boxCollider2D.bounds.center+new Vector3((boxCollider2D.bounds.extents.x+0.1f)*this.direction,-boxCollider2D.bounds.extents.y+0.1f);
Vector2 direction2 = Vector2.up;
float distance2 = height[0];
RaycastHit2D ray2 = Physics2D.Raycast(origin2,direction2,distance2,groundLayer);
// Set when the vertical opening ahead, floor distance plus ceiling distance, lies strictly between
// height[1] and height[0]; a miss in either direction clears it.
if(ray && ray2 && ray.distance+ray2.distance<height[0] && ray.distance+ray2.distance>height[1])
{isFaceHole = true;}else{isFaceHole = false;}
}

void CheckFaceTrap()
{
LayerMask groundLayer = (1<<0)|(5<<29);
// Looks for a Trap-tagged collider one unit ahead, from head height down to twice the body height,
// and for one touching the front within 0.1.
Vector2 origin = boxCollider2D.bounds.center+new Vector3((boxCollider2D.bounds.extents.x+1f)*this.direction,boxCollider2D.bounds.extents.y);
Vector2 direction = Vector2.down;
float distance = boxCollider2D.bounds.size.y*2f;
RaycastHit2D ray = Physics2D.Raycast(origin,direction,distance,groundLayer);
RaycastHit2D boxCast = Physics2D.BoxCast(boxCollider2D.bounds.center,boxCollider2D.bounds.size,0f,Vector2.right*this.direction,0.1f,groundLayer);
if(ray && ray.collider.gameObject.tag == "Trap" || boxCast && boxCast.collider.gameObject.tag == "Trap")
{isFaceTrap = true;}else{isFaceTrap = false;}
}

void CheckSpot()
{
LayerMask playerLayer = 1<<8;
// The mask holds ground layers as well as the player layer 8, so a ray only sees the player when
// nothing solid is in between.
LayerMask mask = (1<<0)|(1<<8)|(7<<29);
Vector2 origin = gameObjects[0].transform.position;
Vector2 origin2 = gameObjects[0].transform.position;
// Angles run from 0 to 22.5 in 2.5° steps, ten passes, each casting one ray above and one below
// the horizontal, so the view cone spans about ±22.5° over 30 units.
float looks = 25f;
float cycle = looks / 10;
bool spotted = false;
for(float looked = 0f ; looked < looks ; looked += cycle)
{
float x = Mathf.Cos(looked*Mathf.Deg2Rad);
float y = Mathf.Sin(looked*Mathf.Deg2Rad);
RaycastHit2D hit = Physics2D.Raycast(origin,new Vector2(x*direction,y),30f,mask);
RaycastHit2D hit2 = Physics2D.Raycast(origin2,new Vector2(x*direction, -y),30f,mask);
if(hit && hit.collider.gameObject==player || hit2 && hit2.collider.gameObject==player)
{spotted = true;}
}
// The player overlapping the body also counts as spotted, regardless of sight lines.
Collider2D boxCast = Physics2D.OverlapBox(boxCollider2D.bounds.center,boxCollider2D.bounds.size,0f,playerLayer);
if(boxCast)
{spotted = true;}
if(spotted)
{isSpot = true;}else{isSpot = false;}
}

void CheckAlert()
{
// A latch: spotting sets the alert and only distance above 30 clears it; in between it keeps its
// last value.
if(isSpot)
{isAlert = true;}
else if(playerDistance>30f)
{isAlert = false;}
}

void CheckRange()
{
LayerMask playerLayer = 1<<8;
LayerMask mask = (1<<0)|(1<<8)|(7<<29);
// Lines start at the front edge at the heights of gameObjects[1] and gameObjects[2]; forward and
// horizontal stop at ground, while forward2 and horizontal2 see only the player.
Vector2 origin = new Vector3(boxCollider2D.bounds.center.x+boxCollider2D.bounds.extents.x*this.direction,gameObjects[1].transform.position.y);
Vector2 direction =  Vector2.right*this.direction;
float distance = 30f;
RaycastHit2D forward = Physics2D.Raycast(origin,direction,distance,mask);
Vector2 origin2 = new Vector3(boxCollider2D.bounds.center.x+boxCollider2D.bounds.extents.x*this.direction,gameObjects[2].transform.position.y);
Vector2 direction2 = Vector2.right*this.direction;
float distance2 = 30f;
RaycastHit2D horizontal = Physics2D.Raycast(origin2,direction2,distance2,mask);

Vector2 origin3 = new Vector3(boxCollider2D.bounds.center.x+boxCollider2D.bounds.extents.x*this.direction,gameObjects[1].transform.position.y);
Vector2 direction3 =  Vector2.right*this.direction;
float distance3 = 30f;
RaycastHit2D forward2 = Physics2D.Raycast(origin3,direction3,distance3,playerLayer);
Vector2 origin4 = new Vector3(boxCollider2D.bounds.center.x+boxCollider2D.bounds.extents.x*this.direction,gameObjects[2].transform.position.y);
Vector2 direction4 = Vector2.right*this.direction;
float distance4 = 30f;
RaycastHit2D horizontal2 = Physics2D.Raycast(origin4,direction4,distance4,playerLayer);

// Areas across the collider width at each height catch a player already within that width.
Vector2 origin5 = new Vector3(boxCollider2D.bounds.center.x+boxCollider2D.bounds.extents.x,gameObjects[1].transform.position.y);
Vector2 origin52 = new Vector3(boxCollider2D.bounds.center.x-boxCollider2D.bounds.extents.x,gameObjects[1].transform.position.y);
Collider2D down1 = Physics2D.OverlapArea(origin5,origin52,playerLayer);
Vector2 origin6 = new Vector3(boxCollider2D.bounds.center.x+boxCollider2D.bounds.extents.x,gameObjects[2].transform.position.y);
Vector2 origin62 = new Vector3(boxCollider2D.bounds.center.x-boxCollider2D.bounds.extents.x,gameObjects[2].transform.position.y);
Collider2D down2 = Physics2D.OverlapArea(origin6,origin62,playerLayer);

float forewardDistance;
// A missed ray reports distance 0, so misses become the full 30.
if(forward.distance == 0)
{forewardDistance = distance;}
else
{forewardDistance = forward.distance;}

float horizontalDistance = 0f;
if(horizontal.distance == 0)
{horizontalDistance = distance2;}
else
{horizontalDistance = horizontal.distance;}

float rayDistance = 0f;
// rayDistance is the farther of the two player-only hits, or 30 if neither reaches the player.
if(horizontal2.distance >= forward2.distance)
{rayDistance = horizontal2.distance;}
else
{rayDistance = forward2.distance;}
if(rayDistance == 0)
{rayDistance = distance4;}

// A clear view of the player at a height picks that height. Otherwise the height whose line runs
// farther than both the other line and rayDistance wins; forward blocked at 8, horizontal missing
// (30) and the player seen at 12 give 2. Ties give 0, meaning out of range.
if(forward && forward.collider.gameObject == player || down1)
{attackRange = 1;}
else if(horizontal && horizontal.collider.gameObject == player || down2)
{attackRange = 2;}
else if(forewardDistance>horizontalDistance && forewardDistance>rayDistance)
{attackRange = 1;}
else if(horizontalDistance>forewardDistance && horizontalDistance>rayDistance)
{attackRange = 2;}
else{attackRange = 0;}
if(attackRange != 0)
{isRange = true;}else{isRange = false;}
}

void Rest()
{
AnimatorPlayClip("Enemy 4_Stand_Idle");
Idle();
// HP is tested first, so a dead enemy never switches to Patrol; otherwise Rest waits for a living
// player within 50 units.
if(GetComponent<HPController>().hp<=0f)
{aiMode = aiModeEnum.Dead;}
else if(playerDistance<50f && playerHp>0f)
{aiMode = aiModeEnum.Patrol;}
}

void FixedRest()
{
FixedIdle();
}

void Patrol()
{
switch(patrolMode)
{
case partrolModeEnum.Idle:
AnimatorPlayClip("Enemy 4_Stand_Idle");
break;
case partrolModeEnum.Flip:
AnimatorPlayClip("Enemy 4_Stand_Idle");
if(coroutinePatrol == null)
{coroutinePatrol = StartCoroutine(IEnumeratorPatrol());}
break;
case partrolModeEnum.Move:
if(isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
{
// Treated as arrived when within 1 unit (0.8 floors to 0) or when the target is straight above or
// below, where walking cannot close the gap.
if(Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
{
AnimatorPlayClip("Enemy 4_Stand_Move");
Move(patrolPosition[patrolNumber],speed[0]);
Flip(patrolPosition[patrolNumber]);}
else
{
// On arrival the enemy faces the target and waits patrolDuration; the coroutine then swaps
// targets.
AnimatorPlayClip("Enemy 4_Stand_Idle");
Flip(patrolPosition[patrolNumber]);
Idle();
if(coroutinePatrol == null)
{coroutinePatrol = StartCoroutine(IEnumeratorPatrol());}
}
}
else if(isGround && isFaceHole && !isFaceTrap && actionState == null || isGround && isHole && !isFaceTrap && actionState == null)
{
if(Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
{
// Under a low ceiling or facing a gap that needs crouching, the enemy moves crouched at speed[1].
AnimatorPlayClip("Enemy 4_Crouch_Move");
Move(patrolPosition[patrolNumber],speed[1]);
Flip(patrolPosition[patrolNumber]);
}
else
{
AnimatorPlayClip("Enemy 4_Crouch_Idle");
Flip(patrolPosition[patrolNumber]);
Idle();
if(coroutinePatrol == null)
{coroutinePatrol = StartCoroutine(IEnumeratorPatrol());}
}
}
else if(isFaceBlock && isFaceWall && !isFaceHole && actionState == null || isFaceTrap && !isFaceHole && actionState == null)
{
// A wall that cannot be jumped, or a trap ahead, ends the leg early: the enemy waits and then
// turns to the other patrol point.
AnimatorPlayClip("Enemy 4_Stand_Idle");
Flip(patrolPosition[patrolNumber]);
Idle();
if(coroutinePatrol == null)
{coroutinePatrol = StartCoroutine(IEnumeratorPatrol());}
}
else if(isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null || actionState == "Jump")
{
if(actionState == null)
{
// Setting actionState keeps later frames on this branch until landing, even after isFaceBlock
// clears mid-air.
actionState = "Jump";
AnimatorPlayClip("Enemy 4_Jump");
jumpHeight = transform.position.y;
Jump();
}
else if(actionState == "Jump")
{
// jumpHeight keeps the peak of the jump, so the state clears once the enemy is below it and
// grounded again.
jumpHeight = Mathf.Max(jumpHeight, transform.position.y);
if(transform.position.y < jumpHeight && isGround)
{actionState = null;}
}
}
else if(!isGround && actionState == null)
{
// Airborne with no jump running, Idle keeps the falling velocity.
AnimatorPlayClip("Enemy 4_Jump");
Idle();
}
break;
}
// Leaving Patrol stops any pending wait; otherwise it would still flip or swap patrol points after
// patrolDuration while resting or chasing.
if(GetComponent<HPController>().hp<=0f)
{
if(coroutinePatrol != null)
{
StopCoroutine(coroutinePatrol);
coroutinePatrol = null;
}
aiMode = aiModeEnum.Dead;
}
else if(playerDistance>50f || playerHp<=0f)
{
if(coroutinePatrol != null)
{
StopCoroutine(coroutinePatrol);
coroutinePatrol = null;
}
coroutinePatrol = null;
aiMode = aiModeEnum.Rest;
}
else if(isAlert)
{
if(coroutinePatrol != null)
{
StopCoroutine(coroutinePatrol);
coroutinePatrol = null;
}
coroutinePatrol = null;
aiMode = aiModeEnum.Chase;
}
}

void FixedPatrol()
{
switch(patrolMode)
{
case partrolModeEnum.Idle:
break;
case partrolModeEnum.Flip:
break;
case partrolModeEnum.Move:
if(isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
{
if(Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
{FixedMove();}
else
{FixedIdle();}
}
else if(isGround && isFaceHole && !isFaceTrap && actionState == null || isGround && isHole && !isFaceTrap && actionState == null)
{
if(Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
{FixedMove();}
else
{FixedIdle();}
}
else if(isFaceBlock && isFaceWall && !isFaceHole && actionState == null || isFaceTrap && !isFaceHole && actionState == null)
{FixedIdle();}
else if(isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null || actionState == "Jump")
{
// Drifting only happens while a jump is running; Update has already set actionState by the time
// this runs.
if(actionState != null && actionState == "Jump")
{FixedFloat(patrolPosition[patrolNumber]);}
}
else if(!isGround && actionState == null)
{FixedIdle();}
break;
}
}

IEnumerator IEnumeratorPatrol()
{
// Waits patrolDuration seconds, then acts on the mode at that moment; Idle mode does nothing.
yield return new WaitForSeconds(patrolDuration);
switch(patrolMode)
{
case partrolModeEnum.Idle:
break;
case partrolModeEnum.Flip:
// A point one unit behind the collider centre, so Flip turns the enemy around.
Flip(boxCollider2D.bounds.center+new Vector3(-direction,0,0));
break;
case partrolModeEnum.Move:
switch(patrolNumber)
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
}
// Cleared last so Patrol can start the next wait.
coroutinePatrol = null;
}

void Chase()
{
switch(chaseMode)
{
case chaseModeEnum.Idle:
AnimatorPlayClip("Enemy 4_Stand_Idle");
Flip(playerPosition);
Idle();
break;
case chaseModeEnum.Move:
if(isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
{
// Same arrival test as patrol, against the player; Chase keeps facing the player but never waits.
if(Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
{
AnimatorPlayClip("Enemy 4_Stand_Move");
Move(playerPosition,speed[0]);
Flip(playerPosition);}
else
{
AnimatorPlayClip("Enemy 4_Stand_Idle");
Flip(playerPosition);
Idle();
}
}
else if(isGround && isFaceHole && !isFaceTrap && actionState == null || isGround && isHole && !isFaceTrap && actionState == null)
{
if(Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
{
AnimatorPlayClip("Enemy 4_Crouch_Move");
Move(playerPosition,speed[1]);
Flip(playerPosition);
}
else
{
AnimatorPlayClip("Enemy 4_Crouch_Idle");
Flip(playerPosition);
Idle();
}
}
else if(isFaceBlock && isFaceWall && !isFaceHole && actionState == null || isFaceTrap && !isFaceHole && actionState == null)
{
AnimatorPlayClip("Enemy 4_Stand_Idle");
Flip(playerPosition);
Idle();
}
else if(isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null || actionState == "Jump")
{
if(actionState == null)
{
actionState = "Jump";
AnimatorPlayClip("Enemy 4_Jump");
jumpHeight = transform.position.y;
Jump();
}
else if(actionState == "Jump")
{
jumpHeight = Mathf.Max(jumpHeight, transform.position.y);
if(transform.position.y < jumpHeight && isGround)
{actionState = null;}
}
}
else if(!isGround && actionState == null)
{
AnimatorPlayClip("Enemy 4_Jump");
Idle();
}
break;
}
// Attack needs both the player in range and the enemy on the ground; losing the alert drops back
// to Patrol.
if(GetComponent<HPController>().hp<=0f)
{aiMode = aiModeEnum.Dead;}
else if(playerDistance>50f || playerHp<=0f)
{aiMode = aiModeEnum.Rest;}
else if(!isAlert)
{aiMode = aiModeEnum.Patrol;}
else if(isRange && isGround)
{aiMode = aiModeEnum.Attack;}
}

void FixedChase()
{
switch(chaseMode)
{
case chaseModeEnum.Idle:
FixedIdle();
break;
case chaseModeEnum.Move:
if(isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
{
if(Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
{FixedMove();}
else
{FixedIdle();}
}
else if(isGround && isFaceHole && !isFaceTrap && actionState == null || isGround && isHole && !isFaceTrap && actionState == null)
{
if(Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
{FixedMove();}
else
{FixedIdle();}
}
else if(isFaceBlock && isFaceWall && !isFaceHole && actionState == null || isFaceTrap && !isFaceHole && actionState == null)
{FixedIdle();}
else if(isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null || actionState == "Jump")
{
if(actionState != null && actionState == "Jump")
{FixedFloat(playerPosition);}
}
else if(!isGround && actionState == null)
{FixedIdle();}
break;
}
}

void Attack()
{
// The clip is chosen only while no attack is running: crouched for the lower height or under a low
// ceiling, standing otherwise, including attackRange 0.
if(attackRange == 2 && actionState == null || isHole && actionState == null)
{AnimatorPlayClip("Enemy 4_Crouch_Attack");}
else if(attackRange == 1 && !isHole && actionState == null || attackRange == 0 && !isHole && actionState == null)
{AnimatorPlayClip("Enemy 4_Stand_Attack");}
// Idle brakes the enemy to a stop while FixedAttack applies the decaying velocity.
Idle();
if(GetComponent<HPController>().hp<=0f)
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
// A non-null actionState stops Attack from choosing a clip and blocks the other branch guards
// until AnimationEventAttack4 clears it; the enemy turns to the player once per attack.
actionState = "AnimationEventAttack1";
Flip(playerPosition);
}

public void AnimationEventAttack2()
{
// Random.Range with ints excludes the upper bound, so attackTimes is 1 to 22.
attackTimes = Random.Range(1,23);
Debug.Log(attackTimes);
float normalizedTime = 0f;
// Converts a frame number to normalised time; for a 2 s clip at 30 fps (60 frames) and attackTimes
// 5, frame 14 gives 14/60 ≈ 0.23, where the clip jumps to.
normalizedTime = (9+attackTimes)/(animator.GetCurrentAnimatorClipInfo(0)[0].clip.length*animator.GetCurrentAnimatorClipInfo(0)[0].clip.frameRate);
animator.Play(animator.GetCurrentAnimatorClipInfo(0)[0].clip.name,0,normalizedTime);
}

public void AnimationEventAttack3()
{
// Spawns gameObjects[4] at the spawn point with the enemy's rotation and keeps it from hitting its
// owner.
GameObject dart = Instantiate(gameObjects[4],gameObjects[3].transform.position,transform.rotation);
Physics2D.IgnoreCollision(dart.GetComponent<Collider2D>(),GetComponent<Collider2D>());
// 30 units per second in the facing direction, plus the velocity from External.
Vector2 velocity = new Vector2(direction*30f,0f)+external.velocity;
dart.GetComponent<Rigidbody2D>().velocity = velocity;
}

public void AnimationEventAttack4()
{
// Ends an attack cycle: the enemy stays in Attack while isRange holds, and clearing actionState
// lets Attack pick the clip again.
if(playerDistance>50f || playerHp<=0f)
{aiMode = aiModeEnum.Rest;}
else if(!isRange)
{aiMode = aiModeEnum.Chase;}
actionState = null;
}
void Dead()
{
// The setup runs once: actionState passes straight through "Dead" to "Fade Out" in the same call,
// so later frames only fade.
if(actionState != "Dead" && actionState != "Fade Out")
{
actionState = "Dead";
animator.enabled = false;
rigidBody2D.constraints = RigidbodyConstraints2D.FreezeAll;
boxCollider2D.enabled = false;
gameObjects[3].SetActive(false);
actionState = "Fade Out";
}
if(actionState == "Fade Out")
{
if(spriteRenderer.color.a!=0)
{
// Only alpha differs from the target, so MoveTowards lowers it by Time.deltaTime per frame; from
// full opacity the fade takes one second before the object is deactivated.
spriteRenderer.color = Vector4.MoveTowards(spriteRenderer.color,new Color(spriteRenderer.color.r,spriteRenderer.color.g,spriteRenderer.color.b,0),Time.deltaTime);
}
else
{
gameObject.SetActive(false);
}
}
}

void Flip(Vector3 pos)
{
// Sign of the target's offset from the collider centre; a target level in x gives +1, since
// Mathf.Sign(0) is 1.
int direction = (int)Mathf.Sign(pos.x-boxCollider2D.bounds.center.x);
if(this.direction!=direction)
{
// +1 gives 0° and -1 gives 180°, the inverse of the mapping in Start.
transform.localRotation = Quaternion.Euler(0f,90f-direction*90f,0f);
// Shifts the pivot by twice its gap from the collider centre, so an off-centre collider is moved
// back across the pivot after mirroring.
transform.position += new Vector3((transform.position.x-boxCollider2D.bounds.center.x)*2f,0f,0f);
this.direction = (int)(transform.rotation.eulerAngles.y/-90f+1f);
}
}

void Idle()
{
// Airborne or on a slope over 60°, the current body velocity is kept and friction removed, so
// gravity and the slope act freely.
if(!isGround || isHighSlope)
{
velocity = rigidBody2D.velocity;
rigidBody2D.sharedMaterial.friction = 0f;
rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
}
else
{
// On ground the horizontal velocity eases toward zero at rate 10 per second while physics keeps
// the vertical part.
velocity = Vector2.Lerp(velocity,Vector2.zero,10f*Time.deltaTime);
velocity = new Vector2(velocity.x,rigidBody2D.velocity.y);
// Friction climbs toward 10 in proportion to slope steepness, so the enemy holds still on slopes;
// on flat ground slopeDirection.y is 0 and friction stays where it was.
rigidBody2D.sharedMaterial.friction = Mathf.Lerp(rigidBody2D.sharedMaterial.friction,10f,Mathf.Abs(slopeDirection.y)*Time.deltaTime);
// Reassigning the shared material makes the body pick up the changed friction.
rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
}
}

void FixedIdle()
{
// External.velocity is added on every physics step, so whatever sets it carries the enemy along.
rigidBody2D.velocity = velocity+external.velocity;
}
void Move(Vector3 pos,float sp)
{
int direction = (int)Mathf.Sign(pos.x-boxCollider2D.bounds.center.x);
// Against a block the build-up restarts from rest.
if(isBlock)
{velocity = Vector2.zero;}
velocity = Vector2.Lerp(velocity,new Vector2(direction*Mathf.Abs(slopeDirection.x)*sp,slopeDirection.y*sp),5f*Time.deltaTime);
rigidBody2D.sharedMaterial.friction = 0f;
rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
}

void FixedMove()
{
rigidBody2D.velocity = velocity+external.velocity;
}

void Jump()
{
if(isBlock)
{velocity = Vector2.zero;}
// Only the vertical velocity is set, 12 plus External's y; horizontal motion carries over.
rigidBody2D.velocity = new Vector2(rigidBody2D.velocity.x,12f+external.velocity.y);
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
int direction = (int)Mathf.Sign(pos.x-boxCollider2D.bounds.center.x);
// Adds direction × fixedDeltaTime each step, a horizontal acceleration of 1 unit/s² toward the
// target while in the air.
rigidBody2D.velocity += new Vector2(direction*Time.fixedDeltaTime,0);
}

void AnimatorPlayClip(string animatorClip)
{
// Skips Play when that state already runs, so calling this every frame does not restart the clip.
if(!animator.GetCurrentAnimatorStateInfo(0).IsName(animatorClip))
{
animator.Play(animatorClip);
}
}
}
