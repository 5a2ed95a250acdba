/*
 * Drives a 2D enemy through five modes held in aiMode: Rest, Patrol, Chase, Attack and Dead. Each
 * Update first refreshes the sensor fields through the Check methods: player feet, distance and
 * angle, ground, slope, overhead cover, obstacles ahead, traps, line of sight and firing lines.
 * The mode's behaviour method then picks an animation, writes the shared velocity field and may
 * switch aiMode. FixedUpdate applies that velocity to the Rigidbody2D through the matching Fixed
 * method, so each Update branch and its FixedUpdate twin must test the same conditions. Attacks
 * are paced by public animation-event methods that mark actionState, rewind the clip, spawn a
 * projectile and leave the attack mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy2 : MonoBehaviour
{
    Animator animator;               // 動畫組件
    GameObject player;               // 玩家對象
    /// <summary>
    /// Supplies an extra velocity that FixedIdle, FixedMove, Jump and each spawned projectile add
    /// on top of their own.
    /// </summary>
    External external;               // 外部影響
    Rigidbody2D rigidBody2D;         // 物理組件
    BoxCollider2D boxCollider2D;     // 碰撞組件
    SpriteRenderer spriteRenderer;   // 渲染組件
    /// <summary>
    /// Handle of the running IEnumeratorPatrol, or null when none runs; every start is guarded by a
    /// null check, so only one wait-and-turn cycle runs at a time.
    /// </summary>
    Coroutine coroutinePatrol;       // 巡邏的IEnumerator啟動器

    Vector3 playerPosition;          // 玩家的位置
    Vector3 playerDirection;         // 玩家的位置與自身位置的向量
    Vector3 patrolPositionDirection; // 巡邏點座標與自身位置的向量
    /// <summary>
    /// Velocity worked out in Update by Idle or Move and written to the body in FixedIdle or
    /// FixedMove, so input and physics stay in step.
    /// </summary>
    Vector2 velocity;                // 速度
    /// <summary>
    /// Ground tangent under the feet scaled by facing; (direction, 0) on flat ground, and its y
    /// part sets both the climb in Move and the braking rate in Idle.
    /// </summary>
    Vector2 slopeDirection;          // 斜坡方向

    float playerHp;                  // 玩家的生命值
    float playerDistance;            // 玩家與自身的距離
    float playerAngle;               // 玩家與自身的角度
    float patrolPositionAngle;       // 巡邏點座標與自身的角度
    float slopeAngle;                // 斜坡的角度
    /// <summary>
    /// Highest y reached in the current jump; the jump ends once y falls below it while grounded.
    /// </summary>
    float jumpHeight;                // 跳躍高度
    float patrolPositionDistance;    // 巡邏點座標與自身的距離

    /// <summary>
    /// Facing, either 1 (y rotation 0) or -1 (y rotation 180); it multiplies every forward probe
    /// and the projectile speed.
    /// </summary>
    int direction;                   // 旋轉方向

    /// <summary>
    /// Index of the current patrol target in patrolPosition, flipped between 0 and 1 by
    /// IEnumeratorPatrol.
    /// </summary>
    int patrolNumber;                // 巡邏號碼
    /// <summary>
    /// Set by CheckRange: 0 no firing line, 1 a line at gameObjects[1]'s height, 2 a line at
    /// gameObjects[2]'s height.
    /// </summary>
    int attackRange;                 // 攻擊方式
    int attackTimes;                 // 攻擊次數

    /// <summary>
    /// null when free; "Jump" during a jump, "AnimationEventAttack1" during an attack, "Dead" or
    /// "Fade Out" while dying. Most movement branches run only when it is null.
    /// </summary>
    string actionState;              // 動作狀態

    bool isGround;                   // 在地板
    bool isBlock;                    // 在方塊
    bool isHighSlope;                // 在高斜坡
    bool isHole;                     // 上方有地板
    bool isFaceWall;                 // 正面有高牆
    bool isFaceBlock;                // 正面有方塊
    bool isFaceHole;                 // 正面有坑洞
    bool isFaceTrap;                 // 正面有陷阱
    bool isSpot;                     // 眼前是否有玩家
    bool isRange;                    // 攻擊範圍
    /// <summary>
    /// Latched by CheckAlert: it is set on sight and cleared only once the player is more than 30
    /// units away.
    /// </summary>
    public bool isAlert;             // 警戒狀態

    public enum aiModeEnum { Rest, Patrol, Chase, Attack, Dead };                // AI 動作模式的列舉(休息、巡邏、追逐、攻擊、死亡)
    public aiModeEnum aiMode = aiModeEnum.Rest;                                  // AI 動作模式的實例

    public enum partrolModeEnum { Idle, Flip, Move };                            // AI 巡邏模式的列舉(閒置、翻轉、左右移動)
    public partrolModeEnum patrolMode;                                           // AI 巡邏模式的實例
    /// <summary>
    /// Seconds IEnumeratorPatrol waits before each turn.
    /// </summary>
    public int patrolDuration;                                                   // 巡邏持續時間
    /// <summary>
    /// Offset from the spawn feet point to the first patrol point.
    /// </summary>
    public Vector3 patrolDirection;                                              // 巡邏方向

    public enum chaseModeEnum { Idle, Move };                                    // AI 追逐模式的列舉(閒置、左右移動)
    public chaseModeEnum chaseMode = chaseModeEnum.Idle;                         // AI 追逐模式的實例


    /// <summary>
    /// Read by index: [0] eye point for CheckSpot, [1] and [2] ray heights for CheckRange, [3]
    /// projectile spawn point (deactivated on death), [4] projectile prefab.
    /// </summary>
    public GameObject[] gameObjects;                                             // 遊戲對象列表
    /// <summary>
    /// [0] is the spawn feet point plus patrolDirection and [1] is the spawn feet point, so the
    /// enemy walks out to the offset and back.
    /// </summary>
    private Vector3[] patrolPosition = new Vector3[2];                           // 巡邏座標 
    /// <summary>
    /// [0] is the standing walk speed and [1] the crouching walk speed.
    /// </summary>
    private float[] speed = new float[2];                                        // 移動速度
    /// <summary>
    /// [0] is the upper and [1] the lower bound of the floor-to-ceiling gap CheckFaceHole accepts;
    /// [0] also sets the reach of CheckHole and of the hole probes.
    /// </summary>
    private float[] height = new float[2];                                       // 跳躍高度


    void Start()
    {
        // The player must exist under this exact name when Start runs; CheckData, CheckSpot and
        // CheckRange all compare against this reference.
        player = GameObject.Find("Player");
        animator = GetComponent<Animator>();
        rigidBody2D = GetComponent<Rigidbody2D>();
        boxCollider2D = GetComponent<BoxCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        external = GetComponent<External>();

        // A new material per enemy, so the friction edits in Idle, Move and Jump only affect this
        // body.
        rigidBody2D.sharedMaterial = new PhysicsMaterial2D() { friction = 0, bounciness = 0 };
        // Maps y rotation to facing: 0° gives 0/-90+1 = 1, and 180° gives 180/-90+1 = -1.
        direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);

        // Both patrol points are measured at the collider's bottom centre, the same feet point
        // CheckData uses, so the distance to the current point can reach zero.
        patrolPosition[0] = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y) + patrolDirection;
        patrolPosition[1] = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y);
        height[0] = 4.402894f;
        height[1] = 3.128784f;
        speed[0] = 5.0f;
        speed[1] = 2.0f;
    }

    void Update()
    {
        // A time scale of 0 freezes the whole AI, including the fade-out in Dead.
        if (Time.timeScale != 0)
        {
            // Checks run before the behaviour so its decisions use this frame's sensors. A mode
            // skips the checks it never reads, so a flag such as isFaceWall keeps its last value
            // while resting or attacking.
            switch (aiMode)
            {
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

    private void FixedUpdate()
    {
        if (Time.timeScale != 0)
        {
            // Dead gets no physics step, so nothing writes a velocity to the frozen body.
            switch (aiMode)
            {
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



    // 將參數設定成可以判定的數值(包含物件的位置、方向、距離、角度等)
    void CheckData()
    {
        // Distances and angles are measured between feet points (bottom centre of each collider),
        // not between pivots.
        Vector3 positionCenter = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.extents.y);
        playerHp = player.GetComponent<HPController>().hp;
        playerPosition = player.GetComponent<BoxCollider2D>().bounds.center + new Vector3(0, -player.GetComponent<BoxCollider2D>().bounds.extents.y);
        playerDistance = Vector3.Distance(playerPosition, positionCenter);
        playerDirection = playerPosition - positionCenter;
        // Atan2 in degrees gives -180..180; ±90 means the player is straight above or below, which
        // the movement gates treat as nothing to walk toward.
        playerAngle = Mathf.Atan2(playerDirection.y, playerDirection.x) * Mathf.Rad2Deg;
        // Uses the current patrolNumber, so the values change as soon as IEnumeratorPatrol
        // switches targets.
        patrolPositionDistance = Vector3.Distance(patrolPosition[patrolNumber], positionCenter);
        patrolPositionDirection = patrolPosition[patrolNumber] - positionCenter;
        patrolPositionAngle = Mathf.Atan2(patrolPositionDirection.y, patrolPositionDirection.x) * Mathf.Rad2Deg;
    }

    // 檢查是否在地板上
    void CheckGround()
    {
        // The same mask is used by CheckSlope; the forward and overhead probes use a different
        // one.
        LayerMask layerMask = -536870911;

        // Sweeps the whole collider 0.1 downward; any hit in the mask counts as grounded, slopes
        // included.
        if (Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.down, 0.1f, layerMask))
            isGround = true;
        else
            isGround = false;
    }

    // 檢查前面是否有方塊
    void CheckBlock()
    {
        // Same two forward casts as the first pair in CheckFaceWall and as CheckFaceBlock; here
        // the result only makes Move and Jump drop the built-up velocity.
        LayerMask layerMask = -1610612735;                // 碰撞圖層

        Vector2 originUp = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4); // 偵測點位置
        Vector2 sizeUp = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);        // 偵測方盒大小
        // Steep up-forward direction (1, 1.732) for facing 1; a 0.2 sweep along it moves about 0.1
        // sideways, the same horizontal reach as the flat cast below.
        Vector2 rotateUp = new Vector2(direction, Mathf.Tan(Mathf.Deg2Rad * 60));                          // 偵測方向
        float distanceUp = 0.1f / Mathf.Cos(Mathf.Deg2Rad * 60);                                           // 偵測距離
        RaycastHit2D raycastHitUp = Physics2D.BoxCast(originUp, sizeUp, 0, rotateUp, distanceUp, layerMask);

        Vector2 origin = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4);   // 偵測點位置 
        Vector2 size = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);         // 偵測方盒大小
        Vector2 rotate = Vector2.right * direction;                                                        // 偵測方向
        float distance = 0.1f;                                                                             // 偵測距離
        RaycastHit2D raycastHit = Physics2D.BoxCast(origin, size, 0, rotate, distance, layerMask);

        // Either the lower half sweeping forward and up or the upper half sweeping straight
        // forward is enough.
        if (raycastHit || raycastHitUp)
            isBlock = true;
        else
            isBlock = false;
    }

    // 檢查是否在斜坡上
    void CheckSlope()
    {
        // Ground mask shared with CheckGround.
        LayerMask layerMask = -536870911;                                                                                                   // 碰撞圖層

        Vector2 originLeft = boxCollider2D.bounds.center + new Vector3(-boxCollider2D.bounds.extents.x, -boxCollider2D.bounds.extents.y);   // 偵測點位置
        Vector2 originRight = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x, -boxCollider2D.bounds.extents.y);    // 偵測點位置
        // Infinite rays from both bottom corners; a ray that finds nothing reports distance 0.
        RaycastHit2D raycastHitLeft = Physics2D.Raycast(originLeft, Vector2.down, Mathf.Infinity, layerMask);                               // 偵測點往腳下發出射線
        RaycastHit2D raycastHitRight = Physics2D.Raycast(originRight, Vector2.down, Mathf.Infinity, layerMask);                              // 偵測點往腳下發出射線

        // Equal distances (including both rays missing) or both corners more than 0.1 above ground
        // count as flat, so jumps and ledges reset the slope.
        if (raycastHitLeft.distance == raycastHitRight.distance || raycastHitLeft.distance > 0.1f && raycastHitRight.distance > 0.1f)
        {
            slopeAngle = 0;
            slopeDirection = new Vector2(direction, 0);
        }
        else if (raycastHitLeft.distance < raycastHitRight.distance)
        {
            // The left corner is closer to the ground, so the ground rises to the left; a second
            // ray 0.001 to the right of it measures how fast it falls away.
            RaycastHit2D raycastHitLeftCheck = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3(-boxCollider2D.bounds.extents.x + 0.001f, -boxCollider2D.bounds.extents.y), Vector2.down, Mathf.Infinity, layerMask);
            // The rise over a 0.001 run gives the angle: if the inner ray is 0.001 longer,
            // atan2(0.001, 0.001) = 45°.
            slopeAngle = Mathf.Atan2(raycastHitLeftCheck.distance - raycastHitLeft.distance, 0.001f) * Mathf.Rad2Deg;
            // Ground falling to the right means moving right goes down; at 45° with direction 1
            // this gives (0.707, -0.707), and with direction -1 it gives (-0.707, 0.707).
            slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * -1 * direction);
        }
        else if (raycastHitLeft.distance > raycastHitRight.distance)
        {
            // Mirror case: the ground rises to the right, sampled 0.001 inward from the right
            // corner.
            RaycastHit2D raycastHitRightCheck = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x - 0.001f, -boxCollider2D.bounds.extents.y), Vector2.down, Mathf.Infinity, layerMask);
            slopeAngle = Mathf.Atan2(raycastHitRightCheck.distance - raycastHitRight.distance, 0.001f) * Mathf.Rad2Deg;
            slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * 1 * direction);
        }

        // Above 60° Idle stops braking and lets the body slide with its physics velocity.
        if (slopeAngle > 60)
            isHighSlope = true;
        else
            isHighSlope = false;
    }

    // 檢查上方是否有地板
    void CheckHole()
    {
        LayerMask layerMask = -1610612735;                   // 碰撞圖層

        // The box starts at the collider centre and sweeps height[0] minus its height upward, so
        // its top reaches exactly height[0] above the feet: any ceiling lower than that sets
        // isHole and makes Patrol and Chase crouch-walk.
        if (Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.up, height[0] - boxCollider2D.bounds.size.y, layerMask))
            isHole = true;
        else
            isHole = false;
    }

    // 檢查前面是否有高牆
    void CheckFaceWall()
    {
        LayerMask layerMask = -1610612735;                // 碰撞圖層

        // Lower-half box swept steeply up and forward, as in CheckBlock.
        Vector2 originUp = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4); // 偵測點位置
        Vector2 sizeUp = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);        // 偵測方盒大小
        Vector2 rotateUp = new Vector2(direction, Mathf.Tan(Mathf.Deg2Rad * 60));                          // 偵測方向
        float distanceUp = 0.1f / Mathf.Cos(Mathf.Deg2Rad * 60);                                           // 偵測距離
        RaycastHit2D raycastHitUp = Physics2D.BoxCast(originUp, sizeUp, 0, rotateUp, distanceUp, layerMask);

        // Upper-half box swept 0.1 straight forward.
        Vector2 origin = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4);   // 偵測點位置 
        Vector2 size = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);         // 偵測方盒大小
        Vector2 rotate = Vector2.right * direction;                                                        // 偵測方向
        float distance = 0.1f;                                                                             // 偵測距離
        RaycastHit2D raycastHit = Physics2D.BoxCast(origin, size, 0, rotate, distance, layerMask);

        // raycastHitWall是在前面畫一條水平線
        Vector2 originPointUp = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x * direction, boxCollider2D.bounds.extents.y);
        Vector2 directionPointUp = Vector2.right * direction;
        float distancePointUp = 0.1f;
        RaycastHit2D raycastHitWall = Physics2D.Raycast(originPointUp, directionPointUp, distancePointUp, layerMask);

        // raycastHitDown是在前面畫一條垂直線
        Vector2 originPoint = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.05f) * direction, boxCollider2D.bounds.extents.y);
        Vector2 directionPoint = Vector2.down;
        float distancePoint = boxCollider2D.bounds.size.y;
        RaycastHit2D raycastHitDown = Physics2D.Raycast(originPoint, directionPoint, distancePoint, layerMask);

        // raycastHitDown2是在前面畫一條垂直線
        Vector2 originPoint2 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, boxCollider2D.bounds.extents.y);
        Vector2 directionPoint2 = Vector2.down;
        float distancePoint2 = boxCollider2D.bounds.size.y;
        RaycastHit2D raycastHitDown2 = Physics2D.Raycast(originPoint2, directionPoint2, distancePoint2, layerMask);

        // raycastHitPointUp是從raycastHitDown2的碰撞點往上畫一條垂直線
        Vector2 originPoint3 = raycastHitDown2.point;
        Vector2 directionPoint3 = Vector2.up;
        float distancePoint3 = boxCollider2D.bounds.size.y;
        RaycastHit2D raycastHitPointUp = Physics2D.Raycast(originPoint3, directionPoint3, distancePoint3, layerMask);

        // 偵測方盒大小 
        Vector2 position = boxCollider2D.bounds.center;                                                    // 偵測方盒位置
        Vector2 scale = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y);             // 偵測方盒大小
        Vector2 directionBox = Vector2.up;                                                                  // 偵測方向
        float distanceBox = boxCollider2D.bounds.size.y - raycastHitDown2.distance;                         // 偵測距離
        RaycastHit2D raycastHitSurfWall = Physics2D.BoxCast(position, scale, 0, directionBox, distanceBox, layerMask);

        // 實際偵測到的攀爬角度
        float surfAngle = Mathf.Atan((raycastHitDown.distance - raycastHitDown2.distance) / 0.05f) * Mathf.Rad2Deg;

        // Only something right in front matters; with nothing ahead the result is always false.
        if (raycastHit || raycastHitUp) // 如果偵測線有碰到地板
        {
            // The obstacle counts as a climbable step only when the head ray is clear, the step
            // top has headroom, the body can rise, the step is shallower than 60° and the step top
            // was found.
            if (!raycastHitWall && !raycastHitPointUp &&   // 如果沒有偵測到前面的高牆
                 !raycastHitSurfWall && surfAngle < 60 &&   // 避免誤判攀爬角度太過垂直的情況
                raycastHitDown2)                            // raycastHitSurfWall是用來偵測地板之上的空間有足夠角色通過
            {
                // Step height is the collider height minus the drop to the step top: with a height
                // of 2 and a drop of 1.2 the step is 0.8 high, under 3, so the movement branches
                // jump instead of stopping.
                if (boxCollider2D.bounds.size.y - raycastHitDown2.distance < 3) // 如果還可以往上延伸大於兩個單位的空間
                {
                    isFaceWall = false; // 不是高牆(AI會向上跳)
                    return;
                }
            }
            isFaceWall = true;
        }
        else
            isFaceWall = false;
    }

    // 檢查前面是否有方塊
    void CheckFaceBlock()
    {
        // Same casts as CheckBlock; this flag feeds the movement branch conditions.
        LayerMask layerMask = -1610612735;                // 碰撞圖層

        Vector2 originUp = boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4); // 偵測點位置
        Vector2 sizeUp = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);        // 偵測方盒大小
        Vector2 rotateUp = new Vector2(direction, Mathf.Tan(Mathf.Deg2Rad * 60));                          // 偵測方向
        float distanceUp = 0.1f / Mathf.Cos(Mathf.Deg2Rad * 60);                                           // 偵測距離
        RaycastHit2D raycastHitUp = Physics2D.BoxCast(originUp, sizeUp, 0, rotateUp, distanceUp, layerMask);

        Vector2 origin = boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4);   // 偵測點位置 
        Vector2 size = new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2);         // 偵測方盒大小
        Vector2 rotate = Vector2.right * direction;                                                        // 偵測方向
        float distance = 0.1f;                                                                             // 偵測距離
        RaycastHit2D raycastHit = Physics2D.BoxCast(origin, size, 0, rotate, distance, layerMask);

        if (raycastHit || raycastHitUp)
            isFaceBlock = true;
        else
            isFaceBlock = false;
    }

    // 檢查前面是否有坑洞
    void CheckFaceHole()
    {
        LayerMask layerMask = -1610612735;               // 碰撞圖層

        // Starts 0.1 beyond the front edge and 0.1 above the feet, so the down ray measures the
        // floor just ahead.
        Vector2 origin = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, -boxCollider2D.bounds.extents.y + 0.1f);
        Vector2 directionDown = Vector2.down;
        // The same point also casts upward; each ray reaches height[0].
        float distance = height[0];
        RaycastHit2D raycastHit = Physics2D.Raycast(origin, directionDown, distance, layerMask);

        Vector2 origin2 = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, -boxCollider2D.bounds.extents.y + 0.1f);
        Vector2 direction2 = Vector2.up;
        float distance2 = height[0];
        RaycastHit2D raycastHitUp = Physics2D.Raycast(origin2, direction2, distance2, layerMask);

        // The sum of both distances is the floor-to-ceiling gap ahead; for example 0.1 down plus
        // 3.5 up gives 3.6, which lies between 3.128784 and 4.402894, so the enemy crouches to
        // pass. Open space or a gap of 4.402894 or more gives false.
        if (raycastHit && raycastHitUp &&
            raycastHit.distance + raycastHitUp.distance < height[0] && raycastHit.distance + raycastHitUp.distance > height[1])
            isFaceHole = true;
        else
            isFaceHole = false;
    }

    // 檢查前方是否有陷阱
    void CheckFaceTrap()
    {
        LayerMask layerMask = -1610612735;                          // 碰撞圖層

        // Looks 1 unit past the front edge from head height straight down for twice the collider
        // height, catching a trap on the ground ahead.
        Vector2 origin = boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 1f) * direction, boxCollider2D.bounds.extents.y);
        Vector2 directionDown = Vector2.down;
        float distance = boxCollider2D.bounds.size.y * 2;
        RaycastHit2D raycastHit = Physics2D.Raycast(origin, directionDown, distance, layerMask);

        // Also catches a trap directly touching the front, within a 0.1 sweep of the whole
        // collider.
        RaycastHit2D _raycastHit = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.right * direction, 0.1f, layerMask);

        // Only the first collider each cast meets is tagged-checked, so anything in front of a
        // trap hides it.
        if (raycastHit && raycastHit.collider.gameObject.tag == "Trap" ||
            _raycastHit && _raycastHit.collider.gameObject.tag == "Trap")
            isFaceTrap = true;
        else
            isFaceTrap = false;
    }

    // 檢查是否有偵測到玩家
    void CheckSpot()
    {
        LayerMask layerMask1 = 256;                                   // 碰撞圖層(玩家)
        LayerMask layerMask2 = -536870655;                            // 碰撞圖層(交界異常)
        // Both fans start from the eye object's position, not from the collider.
        Vector2 raycastHitPointUp = gameObjects[0].transform.position;
        Vector2 raycastHitPointDown = gameObjects[0].transform.position;
        bool isDetected = false;

        float frontangle = 25;
        // Ten steps of 2.5°: angles 0, 2.5, …, 22.5, each cast once upward and once downward,
        // which gives 20 rays of length 30 (the 0° pair is the same ray twice).
        for (float angle = 0; angle < frontangle; angle += (frontangle / 10))
        {
            float cos = Mathf.Cos(angle * Mathf.Deg2Rad);
            float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
            // Raycast returns the first collider in the mask, so the player is seen only when
            // nothing else in the mask is hit first.
            RaycastHit2D raycastHitUp = Physics2D.Raycast(raycastHitPointUp, new Vector2(cos * direction, sin), 30, layerMask2);
            RaycastHit2D raycastHitDown = Physics2D.Raycast(raycastHitPointDown, new Vector2(cos * direction, -sin), 30, layerMask2);

            if (raycastHitUp && raycastHitUp.collider.gameObject == player || raycastHitDown && raycastHitDown.collider.gameObject == player)
                isDetected = true;
        }

        // Touching the player's layer at the collider counts as seen even outside the fan.
        if (Physics2D.OverlapBox(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, layerMask1))
            isDetected = true;

        if (isDetected)
            isSpot = true;
        else
            isSpot = false;
    }

    // 檢查警戒狀態
    void CheckAlert()
    {

        // Gives hysteresis: between being seen and being 30 units away the previous alert state
        // stays.
        if (isSpot == true)
            isAlert = true;
        else if (playerDistance > 30)
            isAlert = false;
    }

    // 檢查距離
    void CheckRange()
    {
        LayerMask layerMask1 = -536870655;                          // 碰撞圖層
        LayerMask layerMask2 = 256;                                 // 碰撞圖層

        // Each ray starts at the front edge at one of two fixed heights taken from gameObjects[1]
        // and gameObjects[2], and runs 30 units ahead.
        Vector2 originFront = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[1].transform.position.y);
        Vector2 directionFront = Vector2.right * direction;
        float distanceFront = 30;
        RaycastHit2D raycastHitFrontPoint = Physics2D.Raycast(originFront, directionFront, distanceFront, layerMask1);

        Vector2 originUp = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[2].transform.position.y);
        Vector2 directionUp = Vector2.right * direction;
        float distanceUp = 30;
        RaycastHit2D raycastHitUpPoint = Physics2D.Raycast(originUp, directionUp, distanceUp, layerMask1);

        // These two repeat the rays with the other mask, used for the fallback distance and not
        // for a player comparison.
        Vector2 originFront1 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[1].transform.position.y);
        Vector2 directionFront1 = Vector2.right * direction;
        float distanceFront1 = 30;
        RaycastHit2D raycastHitFront1Point = Physics2D.Raycast(originFront1, directionFront1, distanceFront1, layerMask2);

        Vector2 originUp1 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[2].transform.position.y);
        Vector2 directionUp1 = Vector2.right * direction;
        float distanceUp1 = 30;
        RaycastHit2D raycastHitUp1Point = Physics2D.Raycast(originUp1, directionUp1, distanceUp1, layerMask2);

        // Thin areas across the collider's width at each ray height; anything of the second mask
        // inside them counts as a line at that height.
        Vector2 origin11 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x, gameObjects[1].transform.position.y);
        Vector2 origin12 = new Vector3(boxCollider2D.bounds.center.x - boxCollider2D.bounds.extents.x, gameObjects[1].transform.position.y);
        Collider2D raycastHitCollider2D1 = Physics2D.OverlapArea(origin11, origin12, layerMask2);

        Vector2 origin21 = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x, gameObjects[2].transform.position.y);
        Vector2 origin22 = new Vector3(boxCollider2D.bounds.center.x - boxCollider2D.bounds.extents.x, gameObjects[2].transform.position.y);
        Collider2D raycastHitCollider2D2 = Physics2D.OverlapArea(origin21, origin22, layerMask2);

        // A miss reports distance 0, so it is replaced by the full 30 units to mean an open line.
        float frontPointHit = 0;
        if (raycastHitFrontPoint.distance == 0)
            frontPointHit = distanceFront;
        else
            frontPointHit = raycastHitFrontPoint.distance;

        float upPointHit = 0;
        if (raycastHitUpPoint.distance == 0)
            upPointHit = distanceUp;
        else
            upPointHit = raycastHitUpPoint.distance;

        float collider2DPointHit = 0;
        // Keeps the farther of the two second-mask hits, or 30 when both miss.
        if (raycastHitFront1Point.distance >= raycastHitUp1Point.distance)
            collider2DPointHit = raycastHitFront1Point.distance;
        else
            collider2DPointHit = raycastHitUp1Point.distance;
        if (collider2DPointHit == 0)
            collider2DPointHit = distanceUp1;

        // A direct player hit or an overlap picks the height, with height 1 checked first.
        // Otherwise the line reaching strictly farthest wins: front 30, upper 5 and other 12 gives
        // 1. With every ray missing all three are 30, no value is strictly greater, so the result
        // is 0.
        if (raycastHitFrontPoint && raycastHitFrontPoint.collider.gameObject == player || raycastHitCollider2D1)
            attackRange = 1;
        else if (raycastHitUpPoint && raycastHitUpPoint.collider.gameObject == player || raycastHitCollider2D2)
            attackRange = 2;
        else if (frontPointHit > upPointHit && frontPointHit > collider2DPointHit)
            attackRange = 1;
        else if (upPointHit > frontPointHit && upPointHit > collider2DPointHit)
            attackRange = 2;
        else
            attackRange = 0;

        // Chase moves to Attack only while this is true and the enemy is grounded.
        if (attackRange != 0)
            isRange = true;
        else
            isRange = false;
    }

    // 原地休息
    void Rest()
    {
        // Resting still brakes through Idle, so a body that was moving settles.
        AnimatorPlayClip("Enemy 2_Stand_Idle");
        Idle();

        // Death takes priority; otherwise the enemy starts patrolling once the player is alive and
        // under 50 units away.
        if (GetComponent<HPController>().hp <= 0)
            aiMode = aiModeEnum.Dead;

        else if (playerDistance < 50 && playerHp > 0)
            aiMode = aiModeEnum.Patrol;
    }

    void FixedRest()
    {
        FixedIdle();
    }



    // 巡邏
    void Patrol()
    {
        // Only the Move mode reads the obstacle flags; Idle just stands, and Flip turns around
        // every patrolDuration seconds.
        switch (patrolMode)
        {
            // 閒置模式
            case partrolModeEnum.Idle:

                AnimatorPlayClip("Enemy 2_Stand_Idle");
                break;


            // 翻轉模式
            case partrolModeEnum.Flip:

                AnimatorPlayClip("Enemy 2_Stand_Idle");
                // The null check keeps one wait-and-turn cycle running; the coroutine clears the
                // handle when it finishes.
                if (coroutinePatrol == null)
                    coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                break;


            // 左右移動模式
            case partrolModeEnum.Move:

                // 在地板上 不是坑洞 前方不是方塊 前方不是高牆 前方不是坑洞 前方不是陷阱 動作狀態是空值
                if (isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
                {
                    // Walks only while at least 1 unit from the target (a distance of 0.8 floors
                    // to 0) and while the target is not straight above or below (89.6° rounds to
                    // 90). Otherwise it waits and schedules the switch to the other patrol point.
                    if (Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 2_Stand_Move");
                        // Move builds velocity, and Flip after it turns toward the point for next
                        // frame's forward probes.
                        Move(patrolPosition[patrolNumber], speed[0]);
                        Flip(patrolPosition[patrolNumber]);
                    }
                        
                    else
                    {
                        AnimatorPlayClip("Enemy 2_Stand_Idle");
                        Flip(patrolPosition[patrolNumber]);
                        Idle();
                        if (coroutinePatrol == null)
                            coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                    }
                    
                }

                // 在地板上 前方是坑洞 前方不是陷阱 動作狀態是空值 || 在地板上 上方有地板 前方不是陷阱 動作狀態是空值
                else if (isGround && isFaceHole && !isFaceTrap && actionState == null || isGround && isHole && !isFaceTrap && actionState == null)
                {
                    
                    // Low ceiling ahead or overhead: the same gate as standing walk, but with the
                    // crouch clip and the slower speed[1].
                    if (Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 2_Crouch_Move");
                        Move(patrolPosition[patrolNumber], speed[1]);
                        Flip(patrolPosition[patrolNumber]);
                    }
                        
                    else
                    {
                        AnimatorPlayClip("Enemy 2_Crouch_Idle");
                        Flip(patrolPosition[patrolNumber]);
                        Idle();
                        if (coroutinePatrol == null)
                            coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                    }
                    
                }

                // 前方是方塊 前方是高牆 前方不是坑洞 動作狀態是空值 || 前方是陷阱 前方不是坑洞 動作狀態是空值
                else if (isFaceBlock && isFaceWall && !isFaceHole && actionState == null || isFaceTrap && !isFaceHole && actionState == null)
                {
                    // A wall or trap ahead blocks the path: the enemy stands, faces its target and
                    // waits for IEnumeratorPatrol to switch to the other point.
                    AnimatorPlayClip("Enemy 2_Stand_Idle");
                    Flip(patrolPosition[patrolNumber]);
                    Idle();
                    if (coroutinePatrol == null)
                        coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                }

                // 前方是方塊 前方不是高牆 前方不是坑洞 前方不是陷阱 動作狀態是空值 || 動作狀態是跳躍值
                else if (isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null || actionState == "Jump")
                {
                    // The first frame of a climbable step starts the jump and records the start
                    // height; later frames only track the peak.
                    if (actionState == null)
                    {
                        actionState = "Jump";
                        AnimatorPlayClip("Enemy 2_Jump");
                        jumpHeight = transform.position.y;
                        Jump();
                    }

                    else if (actionState == "Jump")
                    {
                        // Keeps the peak so landing is only accepted after the body has begun to
                        // fall.
                        jumpHeight = Mathf.Max(jumpHeight, transform.position.y);

                        // Landing clears actionState, which lets the other branches run again next
                        // frame.
                        if (transform.position.y < jumpHeight && isGround == true)
                            actionState = null;
                    }
                }

                // 角色沒有在地板上 && 動作狀態是空值
                else if (isGround == false && actionState == null)
                {
                    // Falling with no jump in progress, for example off a ledge: the jump clip
                    // plays while Idle keeps the physics velocity.
                    AnimatorPlayClip("Enemy 2_Jump");
                    Idle();
                }

                break;
        }

        // Every mode change stops a pending patrol coroutine so it can't toggle patrolNumber or
        // flip the enemy after leaving Patrol.
        if (GetComponent<HPController>().hp <= 0)
        {
            if (coroutinePatrol != null)
            {
                StopCoroutine(coroutinePatrol);
                coroutinePatrol = null;
            }
            aiMode = aiModeEnum.Dead;
        }


        else if (playerDistance > 50 || playerHp <= 0)
        {
            // Beyond 50 units or with the player dead, the enemy goes back to Rest.
            if (coroutinePatrol != null)
            {
                StopCoroutine(coroutinePatrol);
                coroutinePatrol = null;
            }
            coroutinePatrol = null;
            aiMode = aiModeEnum.Rest;
        }

        else if (isAlert)
        {
            // An alert set by CheckAlert this frame hands control to Chase.
            if (coroutinePatrol != null)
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
        // Must take the same branch as Patrol did this frame, since Patrol computed the velocity
        // that is applied here.
        switch (patrolMode)
        {
            // 閒置模式
            case partrolModeEnum.Idle:

                FixedIdle();
                break;


            // 翻轉模式
            case partrolModeEnum.Flip:

                FixedIdle();
                break;


            // 左右移動模式
            case partrolModeEnum.Move:
                // 在地板上 不是坑洞 前方不是方塊 前方不是高牆 前方不是坑洞 前方不是陷阱 動作狀態是空值
                if (isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
                {
                    // Same gate as in Patrol, so a walk frame is applied with FixedMove and a wait
                    // frame with FixedIdle.
                    if (Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
                        FixedMove();
                    else
                        FixedIdle();
                }

                // 在地板上 前方是坑洞 前方不是陷阱 動作狀態是空值 || 在地板上 上方有地板 前方不是陷阱 動作狀態是空值
                else if (isGround && isFaceHole && !isFaceTrap && actionState == null || isGround && isHole && !isFaceTrap && actionState == null)
                {
                    if (Mathf.Floor(patrolPositionDistance) != 0 && Mathf.Round(Mathf.Abs(patrolPositionAngle)) != 90)
                        FixedMove();
                    else
                        FixedIdle();
                }

                // 前方是方塊 前方是高牆 前方不是坑洞 動作狀態是空值 || 前方是陷阱 前方不是坑洞 動作狀態是空值
                else if (isFaceBlock && isFaceWall && !isFaceHole && actionState == null || isFaceTrap && !isFaceHole && actionState == null)
                {
                    FixedIdle();
                }

                // 前方是方塊 前方不是高牆 前方不是坑洞 前方不是陷阱 動作狀態是空值 || 動作狀態是跳躍值
                else if (isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null || actionState == "Jump")
                {
                    // During a jump the airborne body is nudged toward the patrol point instead of
                    // having its velocity overwritten.
                    if (actionState != null && actionState == "Jump")
                        FixedFloat(patrolPosition[patrolNumber]);
                }

                // 角色沒有在地板上 && 動作狀態是空值
                else if (!isGround && actionState == null)
                    FixedIdle();
                break;


        }
    }

    /// <summary>
    /// Waits patrolDuration seconds, then either turns around in place (Flip mode) or swaps the
    /// patrol target and faces it (Move mode). It clears its own handle at the end so the next
    /// cycle can start.
    /// </summary>
    IEnumerator IEnumeratorPatrol()
    {
        yield return new WaitForSeconds(patrolDuration);

        switch (patrolMode)
        {
            // 翻轉模式
            case partrolModeEnum.Flip:
                // A point one unit behind the collider centre, so Flip always reverses the facing.
                Flip(boxCollider2D.bounds.center + new Vector3(-direction, 0, 0));
                break;

            // 左右移動模式
            case partrolModeEnum.Move:

                // Alternates 0 → 1 → 0, so with a non-zero patrolDirection the enemy walks between
                // the offset point and its spawn point.
                switch (patrolNumber)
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
        // Clearing the handle lets Patrol start the next cycle; a stopped coroutine never gets
        // here, so the callers in Patrol clear it themselves.
        coroutinePatrol = null;
    }

    // 追逐玩家
    void Chase()
    {
        switch (chaseMode)
        {
            // Idle chase only turns to face the player while braking.
            case chaseModeEnum.Idle:
                AnimatorPlayClip("Enemy 2_Stand_Idle");
                Flip(playerPosition);
                Idle();
                break;

            case chaseModeEnum.Move:
                // 在地板上 不是坑洞 前方不是方塊 前方不是高牆 前方不是坑洞 前方不是陷阱 動作狀態是空值
                if (isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
                {
                    // Same gates as patrol walking but aimed at the player's feet; standing within
                    // 1 unit, or with the player straight above or below, stops the enemy.
                    if (Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 2_Stand_Move");
                        Move(playerPosition, speed[0]);
                        Flip(playerPosition);
                    }
                        
                    else
                    {
                        AnimatorPlayClip("Enemy 2_Stand_Idle");
                        Flip(playerPosition);
                        Idle();
                    }
                    
                }

                // 在地板上 前方是坑洞 前方不是陷阱 動作狀態是空值 || 在地板上 上方有地板 前方不是陷阱 動作狀態是空值
                else if (isGround && isFaceHole && !isFaceTrap && actionState == null || isGround && isHole && !isFaceTrap && actionState == null)
                {
                    if (Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
                    {
                        AnimatorPlayClip("Enemy 2_Crouch_Move");
                        Move(playerPosition, speed[1]);
                        Flip(playerPosition);
                    }
                        
                    else
                    {
                        AnimatorPlayClip("Enemy 2_Crouch_Idle");
                        Flip(playerPosition);
                        Idle();
                    }
                    
                }

                // 前方是方塊 前方是高牆 前方不是坑洞 動作狀態是空值 || 前方是陷阱 前方不是坑洞 動作狀態是空值
                else if (isFaceBlock && isFaceWall && !isFaceHole && actionState == null || isFaceTrap && !isFaceHole && actionState == null)
                {
                    AnimatorPlayClip("Enemy 2_Stand_Idle");
                    Flip(playerPosition);
                    Idle();
                }

                // 前方是方塊 前方不是高牆 前方不是坑洞 前方不是陷阱 動作狀態是空值 || 動作狀態是跳躍值
                else if (isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null || actionState == "Jump")
                {
                    if (actionState == null)
                    {
                        actionState = "Jump";
                        AnimatorPlayClip("Enemy 2_Jump");
                        jumpHeight = transform.position.y;
                        Jump();
                    }

                    else if (actionState == "Jump")
                    {
                        jumpHeight = Mathf.Max(jumpHeight, transform.position.y);

                        if (transform.position.y < jumpHeight && isGround == true)
                            actionState = null;
                    }
                }

                // 角色沒有在地板上 && 動作狀態是空值
                else if (isGround == false && actionState == null)
                {
                    AnimatorPlayClip("Enemy 2_Jump");
                    Idle();
                }

                break;
        }

        // Checked in order: death, player lost or dead, alert dropped, then a firing line while
        // grounded starts Attack.
        if (GetComponent<HPController>().hp <= 0)
            aiMode = aiModeEnum.Dead;

        else if (playerDistance > 50 || playerHp <= 0)
            aiMode = aiModeEnum.Rest;

        else if (!isAlert)
            aiMode = aiModeEnum.Patrol;

        else if (isRange && isGround == true)
            aiMode = aiModeEnum.Attack;
    }

    /// <summary>
    /// Must mirror Chase's branches so the velocity computed there is applied here.
    /// </summary>
    void FixedChase()
    {

        switch (chaseMode)
        {
            case chaseModeEnum.Idle:
                FixedIdle();
                break;

            case chaseModeEnum.Move:
                // 在地板上 不是坑洞 前方不是方塊 前方不是高牆 前方不是坑洞 前方不是陷阱 動作狀態是空值
                if (isGround && !isHole && !isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null)
                {
                    if (Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
                        FixedMove();
                    else
                        FixedIdle();
                }

                // 在地板上 前方是坑洞 前方不是陷阱 動作狀態是空值 || 在地板上 上方有地板 前方不是陷阱 動作狀態是空值
                else if (isGround && isFaceHole && !isFaceTrap && actionState == null || isGround && isHole && !isFaceTrap && actionState == null)
                {
                    if (Mathf.Floor(playerDistance) != 0 && Mathf.Round(Mathf.Abs(playerAngle)) != 90)
                        FixedMove();
                    else
                        FixedIdle();
                }

                // 前方是方塊 前方是高牆 前方不是坑洞 動作狀態是空值 || 前方是陷阱 前方不是坑洞 動作狀態是空值
                else if (isFaceBlock && isFaceWall && !isFaceHole && actionState == null || isFaceTrap && !isFaceHole && actionState == null)
                {
                    FixedIdle();
                }

                // 前方是方塊 前方不是高牆 前方不是坑洞 前方不是陷阱 動作狀態是空值 || 動作狀態是跳躍值
                else if (isFaceBlock && !isFaceWall && !isFaceHole && !isFaceTrap && actionState == null || actionState == "Jump")
                {
                    // Mid-jump the body drifts toward the player at the FixedFloat rate.
                    if (actionState != null && actionState == "Jump")
                        FixedFloat(playerPosition);
                }

                // 角色沒有在地板上 && 動作狀態是空值
                else if (!isGround && actionState == null)
                    FixedIdle();
                break;
        }
    }

    // 攻擊
    void Attack()
    {
        // 攻擊方式為上方 || 上方有地板
        if (attackRange == 2 && actionState == null || isHole && actionState == null)
            AnimatorPlayClip("Enemy 2_Crouch_Attack");

        // 攻擊方式為前方或無 且 上方沒有地板
        else if (attackRange == 0 && !isHole && actionState == null || attackRange == 1 && !isHole && actionState == null)
            AnimatorPlayClip("Enemy 2_Stand_Attack");

        // Both clip choices need actionState to be null, so once AnimationEventAttack1 has marked
        // the attack the running clip is left alone; the crouch attack is used for the upper line
        // or a low ceiling. Idle keeps braking the body throughout.
        Idle();

        // 死亡
        if (GetComponent<HPController>().hp <= 0)
        {
            // Clears the attack mark so Dead's one-time setup runs; apart from death, only
            // AnimationEventAttack4 leaves Attack.
            actionState = null;
            aiMode = aiModeEnum.Dead;
        }
    }

    void FixedAttack()
    {
        // The attack applies only braking plus external velocity.
        FixedIdle();
    }

    // 攻擊實時事件(攻擊動畫一播放時)
    public void AnimationEventAttack1()
    {
        // Marks the attack so Attack stops choosing clips, and faces the player's last known feet
        // point.
        actionState = "AnimationEventAttack1";
        Flip(playerPosition);
    }

    // 攻擊實時事件(攻擊動畫五播放時)
    public void AnimationEventAttack2()
    {
        // Random.Range with integers excludes the upper bound, so attackTimes is 1, 2 or 3.
        attackTimes = Random.Range(1, 4);

        float normalizedTime = 0;

        switch (attackTimes)
        {
            case 3:
                // Frame number over the clip's total frames gives a normalized time: a 1-second
                // clip at 30 fps has 30 frames, so frame 13 is 13/30 ≈ 0.433.
                normalizedTime = 6 / (animator.GetCurrentAnimatorClipInfo(0)[0].clip.length * animator.GetCurrentAnimatorClipInfo(0)[0].clip.frameRate);
                break;
            case 2:
                normalizedTime = 13 / (animator.GetCurrentAnimatorClipInfo(0)[0].clip.length * animator.GetCurrentAnimatorClipInfo(0)[0].clip.frameRate);
                break;
            case 1:
                normalizedTime = 20 / (animator.GetCurrentAnimatorClipInfo(0)[0].clip.length * animator.GetCurrentAnimatorClipInfo(0)[0].clip.frameRate);
                break;

        }

        // Restarts the current clip on layer 0 at that point; attackTimes 3 jumps to frame 6, 2 to
        // frame 13 and 1 to frame 20.
        animator.Play(animator.GetCurrentAnimatorClipInfo(0)[0].clip.name, 0, normalizedTime);
    }

    // 攻擊實時事件(攻擊動畫十四播放時)
    public void AnimationEventAttack3()
    {
        // Spawns the prefab at the spawn point with the enemy's rotation, so it shares the enemy's
        // facing.
        GameObject attack = Instantiate(gameObjects[4], gameObjects[3].transform.position, transform.rotation);
        // Keeps the projectile from colliding with the enemy that fired it.
        Physics2D.IgnoreCollision(attack.GetComponent<Collider2D>(), GetComponent<Collider2D>());
        // Fires at 30 units per second in the facing direction, plus the enemy's external
        // velocity.
        attack.GetComponent<Rigidbody2D>().velocity = new Vector2(direction * 30, 0) + external.velocity;
    }

    // 攻擊後
    public void AnimationEventAttack4()
    {
        // With no firing line left the enemy goes back to chasing; with one, it stays in Attack
        // and can choose a clip again once actionState is cleared.
        if (playerDistance > 50 || playerHp <= 0)
            aiMode = aiModeEnum.Rest;
        else if (!isRange)
            aiMode = aiModeEnum.Chase;
        actionState = null;
    }

    // 死亡
    void Dead()
    {
        // One-time setup guarded by actionState, because Dead runs every frame.
        if (actionState != "Dead" && actionState != "Fade Out")
        {
            actionState = "Dead";
            // Stops animation and physics, removes the collider from the scene and hides the
            // projectile spawn point before the fade.
            animator.enabled = false;
            rigidBody2D.constraints = RigidbodyConstraints2D.FreezeAll;
            boxCollider2D.enabled = false;
            gameObjects[3].SetActive(false);
            actionState = "Fade Out";
        }

        if (actionState == "Fade Out")
        {
            // Alpha falls by Time.deltaTime per second, so a fully opaque sprite fades in about
            // one second; at 0 the whole GameObject is deactivated.
            if (spriteRenderer.color.a != 0)
                spriteRenderer.color = Vector4.MoveTowards(spriteRenderer.color, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0), Time.deltaTime);
            else
                gameObject.SetActive(false);
        }
    }

    // 翻轉方向
    void Flip(Vector3 pos)
    {
        // Mathf.Sign returns 1 for 0, so a target exactly at the centre counts as to the right.
        int direct = (int)Mathf.Sign(pos.x - boxCollider2D.bounds.center.x);
        if (direction != direct)
        {
            // Facing 1 maps to y rotation 0 and facing -1 to y rotation 180.
            transform.localRotation = Quaternion.Euler(0, 90 - direct * 90, 0);
            // Shifts the transform by twice the pivot-to-collider-centre x gap read after the
            // rotation; a gap of 0.5 moves the transform 1 unit.
            transform.position += new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2, 0, 0);
            // Recomputes facing from the new rotation with the same formula as Start, giving 1 or
            // -1.
            direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
        }
    }

    // 角色閒著
    void Idle()
    {
        // In the air or on a slope above 60° the enemy takes its physics velocity as is and has no
        // friction, so it falls or slides.
        if (isGround == false || isHighSlope)
        {
            velocity = rigidBody2D.velocity;
            rigidBody2D.sharedMaterial.friction = 0;
        }

        else
        {
            // Eases x toward zero at rate 10 per second: at a 0.016-second frame, 5 becomes 5 × (1
            // − 0.16) = 4.2. Then y is taken from the body so gravity stays in charge.
            velocity = Vector2.Lerp(velocity, Vector2.zero, 10 * Time.deltaTime);
            velocity = new Vector2(velocity.x, rigidBody2D.velocity.y);
            // Friction rises toward 10 at a rate set by the slope's steepness; on flat ground
            // slopeDirection.y is 0, so friction keeps its current value.
            rigidBody2D.sharedMaterial.friction = Mathf.Lerp(rigidBody2D.sharedMaterial.friction, 10, Mathf.Abs(slopeDirection.y) * Time.deltaTime);
        }
        // Assigns the edited material back to the property so the body picks up the new friction.
        rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
    }

    void FixedIdle()
    {
        // Applies the velocity Idle computed, plus the external velocity, on every physics step.
        rigidBody2D.velocity = velocity + external.velocity;
    }

    // 角色往前移動
    void Move(Vector3 pos, float sp)
    {
        // Direction toward the target, not the current facing; Flip is called after Move, so the
        // two agree from the next frame on.
        int direct = (int)Mathf.Sign(pos.x - boxCollider2D.bounds.center.x);

        // Against a block the built-up velocity is dropped, so the lerp below starts again from
        // rest.
        if (isBlock)
            velocity = Vector2.zero;
        // Eases toward speed along the slope at rate 5 per second: at 45°, facing 1, target to the
        // right and speed 5, the target is about (3.54, -3.54).
        velocity = Vector2.Lerp(velocity, new Vector2(direct * Mathf.Abs(slopeDirection.x) * sp, slopeDirection.y * sp), 5 * Time.deltaTime);
        // No friction while walking, so the body doesn't drag on the ground.
        rigidBody2D.sharedMaterial.friction = 0;
        rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
    }

    void FixedMove()
    {
        rigidBody2D.velocity = velocity + external.velocity;
    }

    // 角色往上跳躍
    void Jump()
    {
        if (isBlock)
            velocity = Vector2.zero;
        // Keeps the current x speed and sets the upward speed to 12 plus the external vertical
        // velocity.
        rigidBody2D.velocity = new Vector2(rigidBody2D.velocity.x, 12 + external.velocity.y);
        rigidBody2D.sharedMaterial.friction = 0;
        rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
    }

    // 角色浮空
    void Float()
    {
        rigidBody2D.sharedMaterial.friction = 0;
        rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
    }

    void FixedFloat(Vector3 pos)
    {
        // Target side, taken the same way as in Move and Flip.
        int direct = (int)Mathf.Sign(pos.x - boxCollider2D.bounds.center.x);
        // Adds fixedDeltaTime per physics step: at 0.02 seconds per step this is 0.02 per step, or
        // 1 unit per second of horizontal speed gained each second.
        rigidBody2D.velocity += new Vector2(direct * Time.fixedDeltaTime, 0);
    }

    // 動畫片段的控制
    void AnimatorPlayClip(string animatorClip)
    {
        // 當animatorClip不在播放時 對AnimatorController中的動畫片段進行相對應的切換
        if (animator.GetCurrentAnimatorStateInfo(0).IsName(animatorClip) == false)
            animator.Play(animatorClip);
    }
}
