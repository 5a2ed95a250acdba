using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy controller driven as a small state machine. Each frame the Check methods sample the world
/// into is/can flags, AI() picks a mode, the mode methods write input* values, and the action
/// methods turn those inputs into velocity and animation. Physics velocity is only written in
/// FixedUpdate through the Fixed methods.
/// </summary>
public class Enemy1Backup : MonoBehaviour
{
    private GameObject player;
    private External external;
    private Rigidbody2D rigidBody2D;
    private BoxCollider2D boxCollider2D;
    private SpriteRenderer spriteRenderer;
    private Animator animator;
    private Coroutine coroutineFire;
    private Coroutine coroutinePatrol;
    private bool canFlip;
    private bool canJump;
    private bool canDown;
    private bool canCrouch;
    private bool canIdle;
    private bool canFloat;
    private bool canClimb;
    private bool canMove;
    private bool canFire;
    private bool canPatrol;
    private bool canSearch;
    private bool isFlip;
    private bool isJump;
    private bool isDown;
    private bool isCrouch;
    private bool isIdle;
    private bool isFloat;
    private bool isClimb;
    private bool isMove;
    private bool isFire;
    private bool isDead;
    private bool isGround;
    private bool isCelling;
    private bool isSlope;
    private bool isLadder;
    private bool isBlock;
    private bool isWall;
    private bool isHole;
    private bool isRange;
    /// <summary>
    /// Public so other components can read or force it. CheckSpot only ever sets it true, except
    /// when the player is beyond 60 units, so once spotted it stays spotted while the player is
    /// close.
    /// </summary>
    public bool isSpot;
    private int inputFlip;
    private int inputHorizontal;
    private int inputVertical;
    private int inputJump;
    private int inputCrouch;
    private int inputFire;
    private int inputDown;
    /// <summary>
    /// +1 when facing right (y rotation 0), -1 when facing left (y rotation 180). Derived from the
    /// transform: 0 / -90 + 1 = 1 and 180 / -90 + 1 = -1.
    /// </summary>
    private int direction;
    /// <summary>
    /// Requested mode: 0 = undecided, 1 = patrol, 2 = search, 3 = fire. Patrol and Search reset it
    /// to 0 each frame so AI re-decides. Fire only resets it through AnimationEventFire.
    /// </summary>
    private int mode;
    /// <summary>
    /// Mode currently in effect. When it differs from mode, AI clears the inputs and coroutines
    /// left over from the previous mode before switching.
    /// </summary>
    private int aiMode;
    private float slopeAngle;
    private float force;
    private float speed;
    private float height;
    /// <summary>
    /// 0 = no target in reach, 1 = upper (standing) line, 2 = lower (crouching) line.
    /// </summary>
    private float range;
    private string animatorState;
    private Vector2 velocity;
    private Vector2 slopeDirection;
    /// <summary>
    /// Two patrol endpoints fixed at Start: [0] is the spawn point and [1] is the spawn point plus
    /// the inspector offset.
    /// </summary>
    private Vector3[] patrolPosition;
    public GameObject[] gameObjects;
    public int searchMode;
    public int patrolMode;
    public float patrolDuration;
    /// <summary>
    /// Set in the inspector as an offset from the spawn point. Start turns it into the absolute
    /// target position, so editing it at runtime has a different meaning than editing it in the
    /// editor.
    /// </summary>
    public Vector3 patrolTargetPosition;

    //--------------------------------------------------------------------------------------------将用来初始化指定对象、变量「Character、Animator、Transform等」
    void Start()
    {
        //指定对象
        player = GameObject.Find("Player");
        //获取动画组件
        animator = GetComponent<Animator>();
        //获取其他脚本组件
        external = GetComponent<External>();
        //获取刚体组件
        rigidBody2D = GetComponent<Rigidbody2D>();
        //获取碰撞器组件
        boxCollider2D = GetComponent<BoxCollider2D>();
        //获取图片渲染组件
        spriteRenderer = GetComponent<SpriteRenderer>();
        //创建物理材质
        rigidBody2D.sharedMaterial = new PhysicsMaterial2D
        {
            //摩擦
            friction = 0,
            //弹跳
            bounciness = 0
        };
        //根据角色y轴方向，设置方向
        direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
        //创建巡逻位置「二维数组」
        patrolPosition = new Vector3[2];
        //设置巡逻位置1
        patrolPosition[0] = transform.position;
        //设置巡逻位置2
        //索引1的巡逻位置 = 角色所在的位置 + 巡逻目标位置
        //transform.position 角色所在的位置
        //patrolTargetPosition 巡逻目标位置
        patrolPosition[1] = transform.position + patrolTargetPosition;
        //设置巡逻目标位置 为 巡逻位置1
        patrolTargetPosition = patrolPosition[0];
        //跳跃力量
        force = 12;
    }
    //--------------------------------------------------------------------------------------------将用来编写游戏行为代码
    private void Update()
    {
        //如果时间的比例不等于0
        if (Time.timeScale != 0)
        {
            //计算两个点之间的距离 (玩家，角色)
            if (Vector3.Distance(player.GetComponent<BoxCollider2D>().bounds.center, gameObject.transform.position) < 60)
            {
                //---检测
                //----检测生命值
                CheckHP();
                //----检测是否接触地面
                CheckGround();
                //----检测是否接触天花板
                CheckCelling();
                //----检测是否接触斜坡
                CheckSlope();
                //----检测是否接触梯子
                CheckLadder();
                //----检测是否接触墙壁
                CheckWall();
                //----检测是否接触方块
                CheckBlock();
                //----检测是否脚下地面出现空洞
                CheckHole();
                //----检测是否出现在视线范围
                CheckSpot();
                //----检测是否出现在攻击范围
                CheckRange();
                //----检测是否可以执行搜寻方法
                CheckSearch();
                //----检测是否可以执行巡逻方法
                CheckPatrol();
                //----检测是否可以执行攻击方法
                CheckFire();

                //---行为
                //----AI
                AI();
                //----巡逻
                Patrol();
                //----搜寻
                Search();
                //----攻击
                Fire();
                //----翻面
                Flip();
                //----跳耀
                Jump();
                //----下落
                Crouch();
                //----闲置
                Idle();
                //----悬浮
                Float();
                //----攀爬
                Climb();
                //----移动
                Move();
                //----往下
                Down();

                //---动画
                //----动画
                Animation();
            }
            else
            {
                // Beyond 60 units the enemy is frozen. The animator stops and high friction holds
                // the body in place until the player comes back within range.
                Rest();
            }
        }
    }
    //--------------------------------------------------------------------------------------------将用来编写游戏物理行为代码
    private void FixedUpdate()
    {
        //如果时间的比例不等于0
        if (Time.timeScale != 0)
        {
            //计算两个点之间的距离 (玩家，角色)
            if (Vector3.Distance(player.GetComponent<BoxCollider2D>().bounds.center, gameObject.transform.position) < 60)
            {
                //---固定悬浮
                FixedFloat();
                //---固定攀爬
                FixedClimb();
                //---固定移动
                FixedMove();
                //---固定闲置
                FixedIdle();
            }
        }
    }
    //--------------------------------------------------------------------------------------------将用来设置游戏休息时的代码
    private void Rest()
    {
        // Friction is changed on the shared material and then reassigned. The reassignment is what
        // makes Physics2D pick up the new value. The same pattern appears wherever friction
        // changes.
        animator.enabled = false;
        rigidBody2D.sharedMaterial.friction = 10;
        rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
        // A dormant enemy forgets the player, as CheckSpot no longer runs to reset it.
        isSpot = false;
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「更新生命值」
    private void CheckHP()
    {
        //如果角色生命值小于等于0
        if (GetComponent<HPController>().hp <= 0)
        {
            // The HP check runs first each frame, so every later can* flag already sees this
            // frame's death state.
            isDead = true;
        }
        else
        {
            isDead = false;
        }
        //如果死亡
        if (isDead)
        {
            animator.enabled = false;
            rigidBody2D.sharedMaterial.friction = 10;
            rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
            // Moves the corpse to layer 27 while it fades. The sensing masks in this file all
            // leave out bits 27 and 28, so the corpse is not sensed by other enemies running the
            // same code.
            gameObject.layer = 27;
            if (spriteRenderer.color.a != 0)
            {
                // Fades alpha at 2 per second, so a fully opaque sprite disappears in about 0.5 s.
                // MoveTowards reaches exactly 0, so the else branch is always reached.
                spriteRenderer.color = Vector4.MoveTowards(spriteRenderer.color, new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0), 2 * Time.deltaTime);
            }
            else
            {
                // Deactivating stops Update, so nothing after death needs further guarding.
                gameObject.SetActive(false);
            }
        }
        else
        {
            animator.enabled = true;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「检测是否接触地面」
    private void CheckGround()
    {
        //层遮罩
        LayerMask layerMask = new LayerMask
        {
            value = -536870911
        };
        //向下箱形传递 (碰撞器中心点，碰撞器正方形的大小，旋转角度，方向，长度，层遮罩)
        RaycastHit2D raycastHit2D = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.down, 0.1f, layerMask);
        //如果有碰撞器
        if (raycastHit2D.collider)
        {
            // The box cast is the full collider size moved 0.1 down, so any overlap with ground
            // within 0.1 below counts. The mask excludes layers 1 to 28 and 31, so only layers 0,
            // 29 and 30 are tested.
            isGround = true;
        }
        else
        {
            isGround = false;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「检测是否接触天花板」
    private void CheckCelling()
    {
        //层遮罩
        LayerMask layerMask = new LayerMask
        {
            value = -2147483647
        };
        //向上箱形传递 (碰撞器中心点，碰撞器正方形的大小，旋转角度，方向，长度，层遮罩)
        RaycastHit2D raycastHit2D = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.up, 0.1f, layerMask);
        //如果有碰撞器
        if (raycastHit2D)
        {
            // The mask keeps only layers 0 and 31.
            isCelling = true;
        }
        else
        {
            isCelling = false;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「检测是否接触斜坡」
    private void CheckSlope()
    {
        //层遮罩
        LayerMask layerMask = new LayerMask
        {
            value = -536870911
        };
        //左点 (碰撞器的中心点 + 偏移位置)
        //boxCollider2D.bounds.extents.x 碰撞器一半的宽度值
        //boxCollider2D.bounds.extents.y 碰撞器一半的高度值
        Vector2 vector1 = boxCollider2D.bounds.center + new Vector3(-boxCollider2D.bounds.extents.x, -boxCollider2D.bounds.extents.y);
        //右点 (碰撞器的中心点 + 偏移位置)
        //boxCollider2D.bounds.extents.x 碰撞器一半的宽度值
        //boxCollider2D.bounds.extents.y 碰撞器一半的高度值
        Vector2 vector2 = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x, -boxCollider2D.bounds.extents.y);
        //向下传递 (左点，方向，距离，层遮罩)
        RaycastHit2D raycastHit2D1 = Physics2D.Raycast(vector1, Vector2.down, Mathf.Infinity, layerMask);
        //向下传递 (右点，方向，距离，层遮罩)
        RaycastHit2D raycastHit2D2 = Physics2D.Raycast(vector2, Vector2.down, Mathf.Infinity, layerMask);
        //如果 左边射线距离 等于 右边射线距离 或 左边射线距离 大于 0.1f 且 右边射线距离 大于 0.1f
        if (raycastHit2D1.distance == raycastHit2D2.distance || raycastHit2D1.distance > 0.1f && raycastHit2D2.distance > 0.1f)
        {
            // Flat ground covers two cases: both feet measure the same drop, or both are more than
            // 0.1 above the surface (airborne). The move direction is then plain horizontal along
            // facing.
            slopeAngle = 0;
            slopeDirection = new Vector2(direction, 0);
        }
        //如果 左边射线距离 小于 右边射线距离
        else if (raycastHit2D1.distance < raycastHit2D2.distance)
        {
            //左点 (碰撞器的中心点 + 偏移位置)
            //boxCollider2D.bounds.extents.x 碰撞器一半的宽度值
            //boxCollider2D.bounds.extents.y 碰撞器一半的高度值
            Vector2 vector3 = boxCollider2D.bounds.center + new Vector3(-boxCollider2D.bounds.extents.x + 0.001f, -boxCollider2D.bounds.extents.y);
            //向下传递 (左点，方向，距离，层遮罩)
            RaycastHit2D raycastHit2D3 = Physics2D.Raycast(vector3, Vector2.down, Mathf.Infinity, layerMask);
            //斜坡的角度 = Mathf.Atan2(y, x) Atan2 根据给定的 Y 和 X 坐标值来计算角度
            //Atan2 返回一个取值范围在负pi和pi之间的值「单位是弧度」 * Mathf.Rad2Deg 通过乘以degree/radians把一个以弧度表示的角转换为一个以度表示的角
            slopeAngle = Mathf.Atan2(raycastHit2D3.distance - raycastHit2D1.distance, 0.001f) * Mathf.Rad2Deg;
            //斜坡的方向 = 对角度进行余弦「Cos」计算 * 方向，对角度进行正弦「Sin」计算 * -1 * 方向
            slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * -1 * direction);
        }
        //如果 左边射线距离 大于 右边射线距离
        else if (raycastHit2D1.distance > raycastHit2D2.distance)
        {
            //右点 (碰撞器的中心点 + 偏移位置)
            //boxCollider2D.bounds.extents.x 碰撞器一半的宽度值
            //boxCollider2D.bounds.extents.y 碰撞器一半的高度值
            Vector2 vector3 = boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x - 0.001f, -boxCollider2D.bounds.extents.y);
            //向下传递 (右点，方向，距离，层遮罩)
            RaycastHit2D raycastHit2D3 = Physics2D.Raycast(vector3, Vector2.down, Mathf.Infinity, layerMask);
            //斜坡的角度 = Mathf.Atan2(y, x) Atan2 根据给定的 Y 和 X 坐标值来计算角度
            //Atan2 返回一个取值范围在负pi和pi之间的值 * Mathf.Rad2Deg 通过乘以degree/radians把一个以弧度表示的角转换为一个以度表示的角
            slopeAngle = Mathf.Atan2(raycastHit2D3.distance - raycastHit2D2.distance, 0.001f) * Mathf.Rad2Deg;
            //斜坡的方向 = 对角度进行余弦「Cos」计算 * 方向，对角度进行正弦「Sin」计算 * 方向
            slopeDirection = new Vector2(Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * direction, Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * direction);
        }
        //如果 斜坡的角度 大于 60
        if (slopeAngle > 60)
        {
            // Only angles steeper than 60 degrees count as slope. On such a slope Move is disabled
            // and Idle drops friction to zero so the enemy slides.
            isSlope = true;
        }
        else
        {
            isSlope = false;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「检测是否接触梯子」
    private void CheckLadder()
    {
        //设置重力
        if (isLadder && !isGround)
        {
            //重力
            rigidBody2D.gravityScale = 0;
            //阻力
            rigidBody2D.drag = 6;
        }
        else
        {
            //重力
            rigidBody2D.gravityScale = 1;
            //阻力
            rigidBody2D.drag = 0.2f;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「检测是否接触墙壁」
    private void CheckWall()
    {
        //层遮罩
        LayerMask layerMask = new LayerMask
        {
            value = -1610612735
        };
        //boxCast 向侧面箱形传递
        //偏移位置「中心点」、尺寸「箱形投射的二维尺寸」、角度「箱形投射的旋转」、方向「箱形投射的方向」、长度「箱形投射的长度」、层级「该层级包含的碰撞将在箱型投射中被检测到」
        //中心点「碰撞器中心点 + 偏移的高度 除以 4」
        //尺寸「碰撞器宽度 + 碰撞器高度除以2」
        //角度「设为0」
        //方向「与前方方向成60度的方向」
        //长度「0.1除以与前方方向成60度的方向的余弦值」
        RaycastHit2D raycastHit2D1 = Physics2D.BoxCast(boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4), new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2), 0, new Vector2(direction, Mathf.Tan(60 * Mathf.Deg2Rad)), 0.1f / Mathf.Cos(60 * Mathf.Deg2Rad), layerMask);
        //boxCast 向侧面箱形传递
        //偏移位置「中心点」、尺寸「箱形投射的二维尺寸」、角度「箱形投射的旋转」、方向「箱形投射的方向」、长度「箱形投射的长度」、层级「该层级包含的碰撞将在箱型投射中被检测到」
        //中心点「碰撞器中心点 + 偏移的高度 除以 4」
        //尺寸「碰撞器宽度 + 碰撞器高度除以2」
        //角度「设为0」
        //方向「与前方方向成0度的方向」
        //长度「设置为0.1」
        RaycastHit2D raycastHit2D2 = Physics2D.BoxCast(boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4), new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2), 0, Vector2.right * direction, 0.1f, layerMask);
        //Raycast 向前射线传递
        //起点「碰撞器中心点 + 碰撞器一半的宽度 * 方向，碰撞器一半的高度」
        //方向「前方方向」
        //长度「设为0.1」
        RaycastHit2D raycastHit2D3 = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3(boxCollider2D.bounds.extents.x * direction, boxCollider2D.bounds.extents.y), Vector2.right * direction, 0.1f, layerMask);
        //Raycast 向下射线传递
        //起点「碰撞器中心点 + (碰撞器一半的宽度 + 0.05) * 方向，碰撞器一半的高度」
        //方向「向下方向」
        //长度「碰撞器高度」
        RaycastHit2D raycastHit2D4 = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.05f) * direction, boxCollider2D.bounds.extents.y), Vector2.down, boxCollider2D.bounds.size.y, layerMask);
        //Raycast 向下射线传递
        //起点「碰撞器中心点 + (碰撞器一半的宽度 + 0.1) * 方向，碰撞器一半的高度」
        //方向「向下方向」
        //长度「碰撞器高度」
        RaycastHit2D raycastHit2D5 = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, boxCollider2D.bounds.extents.y), Vector2.down, boxCollider2D.bounds.size.y, layerMask);
        //Raycast 向上射线传递
        //起点「raycastHit2D5的碰撞点」
        //方向「向上方向」
        //长度「碰撞器高度」
        RaycastHit2D raycastHit2D6 = Physics2D.Raycast(raycastHit2D5.point, Vector2.up, boxCollider2D.bounds.size.y, layerMask);
        //boxCast 向上箱形传递
        //偏移位置「二维碰撞器矩形的中心，本例中它是场景中游戏对象的位置」
        //尺寸「箱形投射的二维尺寸」
        //角度「箱形投射的旋转」
        //方向「箱形投射的方向」
        //长度「碰撞器高度 - raycastHit2D5的距离」
        //层级「该层级包含的碰撞将在箱型投射中被检测到」
        RaycastHit2D raycastHit2D7 = Physics2D.BoxCast(boxCollider2D.bounds.center, new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y), 0, Vector2.up, boxCollider2D.bounds.size.y - raycastHit2D5.distance, layerMask);
        //反切「高度之差除以0.05再乘以57.29578弧度」
        float tan = Mathf.Atan((raycastHit2D4.distance - raycastHit2D5.distance) / 0.05f) * Mathf.Rad2Deg;
        //如果 雷达距离触碰A 或 雷达距离触碰B
        if (raycastHit2D1 || raycastHit2D2)
        {
            //如果 raycastHit2D3、raycastHit2D6、raycastHit2D7 都没有碰撞 且 反切 小于 60度 且 raycastHit2D5碰撞到物体
            if (!raycastHit2D3 && !raycastHit2D6 && !raycastHit2D7 && tan < 60 && raycastHit2D5)
            {
                //如果 碰撞体大小的高度 - raycastHit2D5的距离 小于 3
                if (boxCollider2D.bounds.size.y - raycastHit2D5.distance < 3)
                {
                    // A low step counts as climbable rather than wall. This needs all of the
                    // following: the ground ahead is below head height, there is nothing overhead,
                    // the gradient is under 60 degrees, and the rise is less than 3 units. The
                    // early return keeps isWall false for this case.
                    isWall = false;
                    return;
                }
            }
            // Anything blocking the front cast that is not a climbable step counts as a wall.
            // Patrol and Search then stop advancing instead of jumping.
            isWall = true;
        }
        else
        {
            isWall = false;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「检测是否接触方块」
    private void CheckBlock()
    {
        //层遮罩
        LayerMask layerMask = new LayerMask
        {
            value = -1610612735
        };
        //boxCast 向侧面箱形传递
        //偏移位置「中心点」、尺寸「箱形投射的二维尺寸」、角度「箱形投射的旋转」、方向「箱形投射的方向」、长度「箱形投射的长度」、层级「该层级包含的碰撞将在箱型投射中被检测到」
        //中心点「碰撞器中心点 + 偏移的高度 除以 4」
        //尺寸「碰撞器宽度 + 碰撞器高度除以2」
        //角度「设为0」
        //方向「与前方方向成60度的方向」
        //长度「0.1除以与前方方向成60度的方向的余弦值」
        RaycastHit2D raycastHit2D1 = Physics2D.BoxCast(boxCollider2D.bounds.center + new Vector3(0, -boxCollider2D.bounds.size.y / 4), new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2), 0, new Vector2(direction, Mathf.Tan(60 * Mathf.Deg2Rad)), 0.1f / Mathf.Cos(60 * Mathf.Deg2Rad), layerMask);
        //boxCast 向侧面箱形传递
        //偏移位置「中心点」、尺寸「箱形投射的二维尺寸」、角度「箱形投射的旋转」、方向「箱形投射的方向」、长度「箱形投射的长度」、层级「该层级包含的碰撞将在箱型投射中被检测到」
        //中心点「碰撞器中心点 + 偏移的高度 除以 4」
        //尺寸「碰撞器宽度 + 碰撞器高度除以2」
        //角度「设为0」
        //方向「与前方方向成0度的方向」
        //长度「设置为0.1」
        RaycastHit2D raycastHit2D2 = Physics2D.BoxCast(boxCollider2D.bounds.center + new Vector3(0, boxCollider2D.bounds.size.y / 4), new Vector2(boxCollider2D.bounds.size.x, boxCollider2D.bounds.size.y / 2), 0, Vector2.right * direction, 0.1f, layerMask);
        //如果 雷达距离触碰A 或 雷达距离触碰B
        if (raycastHit2D1 || raycastHit2D2)
        {
            // Same two forward casts as CheckWall without the step test. The result is that block
            // is true for both steps and walls, and "block but not wall" means there is a jumpable
            // step.
            isBlock = true;
        }
        else
        {
            isBlock = false;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「检测是否脚下地面出现空洞」
    private void CheckHole()
    {
        //强度
        float strength = 3;
        //距离
        float distance = 4.3959556f;
        //层遮罩
        LayerMask layerMask = new LayerMask
        {
            value = -536870911
        };
        //boxCast 向前箱形传递
        //偏移位置「中心点 + 0 左右，负的碰撞器一半高度 + 强度 + 距离除以2」
        //尺寸「碰撞器宽度，强度」
        //角度「设为0」
        //方向「前方方向」
        //长度「设置为0.1」
        RaycastHit2D raycastHit2D1 = Physics2D.BoxCast(boxCollider2D.bounds.center + new Vector3(0, (-boxCollider2D.bounds.extents.y) + strength + (distance / 2)), new Vector2(boxCollider2D.bounds.size.x, strength), 0, Vector2.right * direction, 0.1f, layerMask);
        //boxCast 向侧面箱形传递
        //偏移位置「中心点 + 负的碰撞器一半高度 + 强度除以4」
        //尺寸「碰撞器宽度，强度除以2」
        //角度「设为0」
        //方向「与前方方向成60度的方向」
        //长度「0.1除以与前方方向成60度的方向的余弦值」
        RaycastHit2D raycastHit2D2 = Physics2D.BoxCast(boxCollider2D.bounds.center + new Vector3(0, (-boxCollider2D.bounds.extents.y) + (strength / 4)), new Vector2(boxCollider2D.bounds.size.x, strength / 2), 0, new Vector2(direction, Mathf.Tan(60 * Mathf.Deg2Rad)), 0.1f / Mathf.Cos(60 * Mathf.Deg2Rad), layerMask);
        //boxCast 向前箱形传递
        //偏移位置「中心点 + 负的碰撞器一半高度 + 强度除以3」
        //尺寸「碰撞器宽度，强度除以2」
        //角度「设为0」
        //方向「前方方向」
        //长度「设置为0.1」
        RaycastHit2D raycastHit2D3 = Physics2D.BoxCast(boxCollider2D.bounds.center + new Vector3(0, (-boxCollider2D.bounds.extents.y) + (strength / 3)), new Vector2(boxCollider2D.bounds.size.x, strength / 2), 0, Vector2.right * direction, 0.1f, layerMask);
        //Raycast 向上射线传递
        //起点「碰撞器中心点 + (碰撞器一半的宽度 + 0.1) * 方向，负的碰撞器一半高度」
        //方向「向上方向」
        //长度「碰撞器高度」
        RaycastHit2D raycastHit2D4 = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, -boxCollider2D.bounds.extents.y), Vector2.up, boxCollider2D.bounds.size.y, layerMask);
        //Raycast 向下射线传递
        //起点「碰撞器中心点 + (碰撞器一半的宽度 + 0.1) * 方向，负的碰撞器一半高度」
        //方向「向下方向」
        //长度「碰撞器高度」
        RaycastHit2D raycastHit2D5 = Physics2D.Raycast(boxCollider2D.bounds.center + new Vector3((boxCollider2D.bounds.extents.x + 0.1f) * direction, -boxCollider2D.bounds.extents.y), Vector2.down, boxCollider2D.bounds.size.y, layerMask);
        //如果 raycastHit2D1碰撞 且 raycastHit2D2、raycastHit2D3没有碰撞 且 raycastHit2D4与raycastHit2D5的距离之和 大于 强度 且 小于 距离
        if (raycastHit2D1 && !raycastHit2D2 && !raycastHit2D3 && raycastHit2D4.distance + raycastHit2D5.distance > strength && raycastHit2D4.distance + raycastHit2D5.distance < distance)
        {
            // A hole is a gap of suitable depth directly ahead. The upper box must hit something,
            // both lower casts must be clear, and the measured span must be between 3 and about
            // 4.4 units. Patrol and Search answer with inputCrouch instead of walking on.
            isHole = true;
        }
        else
        {
            isHole = false;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「检测是否出现在视线范围「视线范围也是控制怪向前方垂直或向下倾斜攻击的条件」」
    private void CheckSpot()
    {
        //主层级
        LayerMask mainLayerMask = new LayerMask
        {
            //256
            //Player 玩家
            value = 256
        };
        //次层级
        LayerMask secondLayerMask = new LayerMask
        {
            value = -536870655
        };
        //正向偏移位置「设置「Eyes Position」对象位置」
        Vector2 forwardPosition = gameObjects[0].transform.position;
        //反向偏移位置「设置「Eyes Position」对象位置」
        Vector2 reversePosition = gameObjects[0].transform.position;
        //角度偏移「视线范围的角度 45度」
        float angleOffset = 45;
        //for 从0度到角度偏移，每次增加角度偏移除以10
        for (float i = 0; i < angleOffset; i = i + (angleOffset / 10))
        {
            //正向cos值
            float cos = Mathf.Cos(i * Mathf.Deg2Rad);
            //正向Sin值
            float sin = Mathf.Sin(i * Mathf.Deg2Rad);
            //正向射线「与前方方向成角度偏移的方向的直径值」
            RaycastHit2D raycastHit2D1 = Physics2D.Raycast(forwardPosition, new Vector2(cos * direction, sin), 30, secondLayerMask);
            //反向射线「与前方方向成角度偏移的方向的直径值，其中的y轴是反方向的」
            RaycastHit2D raycastHit2D2 = Physics2D.Raycast(reversePosition, new Vector2(cos * direction, -sin), 30, secondLayerMask);
            //如果 正向射线碰撞 且 碰撞的游戏体等于玩家 或 反向射线碰撞 且 碰撞的游戏体等于玩家
            if ((raycastHit2D1 && raycastHit2D1.collider.gameObject == player) || (raycastHit2D2 && raycastHit2D2.collider.gameObject == player))
            {
                // Ten rays per side, fanning from 0 to 40.5 degrees in steps of 4.5, both up and
                // down from the eye object gameObjects[0], each 30 units long. The mask includes
                // the player layer (bit 8) plus obstacles, so walls block sight. The index order
                // of gameObjects must stay eyes, upper line, lower line.
                isSpot = true;
            }
        }
        //如果 覆盖箱形 「碰撞器中心点，碰撞器创建出跟碰撞器大小和角度一样的正方形，获得该正方形的中心点，要覆盖的可视二维重叠区域的角度，要覆盖的长度，层级，最小深度，最大深度」
        if (Physics2D.OverlapBox(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, mainLayerMask))
        {
            // Touching the player's layer (value 256, the player's layer) also counts as spotted,
            // even from behind.
            isSpot = true;
        }
        //如果 两个向量之间的距离「玩家与自身之间的距离」 大于 60 视线范围
        if (Vector3.Distance(player.transform.position, transform.position) > 60)
        {
            // Close to the 60-unit activity radius in Update; beyond that, Rest resets spotting.
            isSpot = false;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「检测是否出现在攻击范围」
    private void CheckRange()
    {
        //层遮罩
        LayerMask mainLayerMask = new LayerMask
        {
            //256
            //Player 玩家
            value = 256
        };
        //次层级
        LayerMask secondLayerMask = new LayerMask
        {
            value = -536870655
        };
        //正向偏移位置「设置「Enemy Position」对象所在地的x轴「碰撞器的中心x值 加上碰撞器x轴宽度的一半 乘以 方向」和y轴的位置」
        Vector2 forwardPosition = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[1].transform.position.y);
        //反向偏移位置「设置「Enemy Position」对象所在地的x轴「碰撞器的中心x值 加上碰撞器x轴宽度的一半 乘以 方向」和y轴的位置」
        Vector2 reversePosition = new Vector3(boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x * direction, gameObjects[2].transform.position.y);
        //正向射线「设置Enemy Position对象所在地的y轴不变，将y轴的数值里加上该游戏体x轴宽度的一半，使x轴数值变宽」
        RaycastHit2D raycastHit2D1 = Physics2D.Raycast(forwardPosition, Vector2.right * direction, 1.5f, secondLayerMask);
        //反向射线「设置Enemy Position(1)对象所在地y轴不变，将y轴的数值里加上该游戏体x轴宽度的一半，使x轴数值变宽」
        RaycastHit2D raycastHit2D2 = Physics2D.Raycast(reversePosition, Vector2.right * direction, 1.5f, secondLayerMask);
        //正向射线「角度 * 方向，距离，层级」
        RaycastHit2D raycastHit2D3 = Physics2D.Raycast(forwardPosition, Vector2.right * direction, 1.5f, mainLayerMask);
        //反向射线「角度 * 方向，距离，层级」
        RaycastHit2D raycastHit2D4 = Physics2D.Raycast(reversePosition, Vector2.right * direction, 1.5f, mainLayerMask);
        //正向区域覆盖「偏移的正向x轴左右宽度，正向偏移位置，游戏体的层级」
        Vector2 vector1 = new Vector3((boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x), gameObjects[1].transform.position.y);
        // Area around the enemy's own width at the upper line. A player overlapping it is in reach
        // even though no ray could start outside them.
        Vector2 vector2 = new Vector3((boxCollider2D.bounds.center.x - boxCollider2D.bounds.extents.x), gameObjects[1].transform.position.y);
        Collider2D raycastHit2D5 = Physics2D.OverlapArea(vector1, vector2, mainLayerMask);
        //反向区域覆盖「偏移的正向x轴左右宽度，正向偏移位置，游戏体的层级」
        Vector2 vector3 = new Vector3((boxCollider2D.bounds.center.x + boxCollider2D.bounds.extents.x), gameObjects[2].transform.position.y);
        // Same as above for the lower line, at the height of gameObjects[2].
        Vector2 vector4 = new Vector3((boxCollider2D.bounds.center.x - boxCollider2D.bounds.extents.x), gameObjects[2].transform.position.y);
        Collider2D raycastHit2D6 = Physics2D.OverlapArea(vector3, vector4, mainLayerMask);
        //正向距离
        float forwardDistance;
        //如果 正向射线的距离 等于 0
        if (raycastHit2D1.distance == 0)
        {
            // A ray that misses reports distance 0, so a miss is treated as the full 1.5 reach.
            forwardDistance = 1.5f;
        }
        else
        {
            forwardDistance = raycastHit2D1.distance;
        }
        //反向距离
        float reverseDistance = 0;
        //如果 反向射线的距离 等于 0
        if (raycastHit2D2.distance == 0)
        {
            // Same as above: a miss is treated as the full 1.5 reach.
            reverseDistance = 1.5f;
        }
        else
        {
            reverseDistance = raycastHit2D2.distance;
        }
        //区域最大值
        float areaMax = 0;
        //如果 雷达距离触碰P 的距离 大于等于 雷达距离触碰P' 的距离
        if (raycastHit2D3.distance >= raycastHit2D4.distance)
        {
            // areaMax is the farther of the two player-only hits. When both miss it falls back to
            // 1.5.
            areaMax = raycastHit2D3.distance;
        }
        else
        {
            areaMax = raycastHit2D4.distance;
        }
        //如果 区域最大值 等于 0
        if (areaMax == 0)
        {
            // With areaMax at 1.5, an unobstructed line (also 1.5) cannot be strictly greater, so
            // the fallbacks below only fire when the player sits nearer than the obstacle.
            // Example: upper obstacle at 1.2 and player at 0.8 gives forward 1.2 > 0.8, so range
            // is 1.
            areaMax = 1.5f;
        }
        //如果 正向射线碰撞 且 碰撞的游戏体等于玩家 或 正向区域覆盖碰撞
        if ((raycastHit2D1 && raycastHit2D1.collider.gameObject == player) || raycastHit2D5)
        {
            //范围 = A
            range = 1;
        }
        //如果 反向射线碰撞 且 碰撞的游戏体等于玩家 或 反向区域覆盖碰撞
        else if ((raycastHit2D2 && raycastHit2D2.collider.gameObject == player) || raycastHit2D6)
        {
            //范围 = B
            range = 2;
        }
        //如果 正向距离 大于 反向距离 且 正向距离 大于 区域最大值
        else if (forwardDistance > reverseDistance && forwardDistance > areaMax)
        {
            //范围 = A
            range = 1;
        }
        //否则，如果 反向距离 大于 正向距离 且 反向距离 大于 区域最大值
        else if (reverseDistance > forwardDistance && reverseDistance > areaMax)
        {
            //范围 = B
            range = 2;
        }
        else
        {
            //范围 = 0 无
            range = 0;
        }
        //如果 范围 不等于 0
        if (range != 0)
        {
            isRange = true;
        }
        else
        {
            isRange = false;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「检测是否可以执行巡逻方法」
    private void CheckPatrol()
    {
        //如果 不是出现在视线范围 且 不是死亡 且 玩家的生命值大于0
        if (!isSpot && !isDead && player.GetComponent<HPController>().hp > 0)
        {
            // Patrol only while the player is unseen. Once isSpot is true the enemy searches or
            // fires instead.
            canPatrol = true;
        }
        else
        {
            canPatrol = false;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「检测是否可以执行搜寻方法」
    private void CheckSearch()
    {
        //如果 是出现在视线范围 且 不是出现在攻击范围 且 不是死亡 且 玩家的生命值大于0
        if (isSpot && !isRange && !isDead && player.GetComponent<HPController>().hp > 0)
        {
            canSearch = true;
        }
        else
        {
            canSearch = false;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「检测是否可以执行攻击方法」
    private void CheckFire()
    {
        //如果 在地面上 且 出现在攻击范围 且 不是死亡 且 玩家的生命值大于0
        if (isGround && isRange && !isDead && player.GetComponent<HPController>().hp > 0)
        {
            // Firing also requires being grounded, so an airborne enemy in reach keeps its
            // previous mode until it lands.
            canFire = true;
        }
        else
        {
            canFire = false;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「AI模式」
    //模式「0=什么事都不能，1=巡逻，2=搜寻，3=攻击」
    private void AI()
    {
        //如果 模式等于0
        if (mode == 0)
        {
            //如果 可以执行攻击方法
            if (canFire)
            {
                // Fire has priority over search, and search over patrol.
                mode = 3;
            }
            //否则，如果 可以执行搜寻方法
            else if (canSearch)
            {
                mode = 2;
            }
            else
            {
                mode = 1;
            }
        }
        //如果 AI模式 不等于 模式
        if (aiMode != mode)
        {
            //如果 AI模式等于1
            if (aiMode == 1)
            {
                // Leaving patrol clears the movement inputs and stops the patrol timer. Without
                // this, a pending flip from the patrol coroutine could fire during a chase.
                inputFlip = 0;
                inputJump = 0;
                inputCrouch = 0;
                inputHorizontal = 0;
                //如果 协程「巡逻」不为「空」
                if (coroutinePatrol != null)
                {
                    StopCoroutine(coroutinePatrol);
                    coroutinePatrol = null;
                }
            }
            //否则 如果 AI模式等于2
            else if (aiMode == 2)
            {
                inputFlip = 0;
                inputJump = 0;
                inputCrouch = 0;
                inputHorizontal = 0;
            }
            //否则 如果 AI模式等于3
            else if (aiMode == 3)
            {
                // Leaving fire drops the shot and its coroutine, so a fire started for an
                // out-of-reach target does not finish later.
                inputFire = 0;
                //如果 协程「开火」不为「空」
                if (coroutineFire != null)
                {
                    StopCoroutine(coroutineFire);
                    coroutineFire = null;
                }
            }
            aiMode = mode;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「巡逻」
    private void Patrol()
    {
        //巡逻模式「1=无目的地，2=有目的地」
        //如果 AI模式等于1
        if (aiMode == 1)
        {
            //如果 巡逻模式 等于 1
            if (patrolMode == 1)
            {
                //如果 协程「巡逻」为「空」
                if (coroutinePatrol == null)
                {
                    //协程「启动「等待巡逻持续时间后切换朝向」」
                    coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                }
            }
            //否则，如果 巡逻模式 等于 2
            else if (patrolMode == 2)
            {
                //如果 巡逻目标位置的X轴 与 碰撞器中心点X轴 的距离 舍弃小数 不等于 0
                if (Mathf.Floor(Mathf.Abs(patrolTargetPosition.x - boxCollider2D.bounds.center.x)) != 0)
                {
                    // The target X is compared against the transform here, but the distance test
                    // uses the collider centre. The stop test truncates, so the enemy halts within
                    // 1 unit of the target.
                    inputHorizontal = (int)Mathf.Sign(patrolTargetPosition.x - transform.position.x);
                    inputFlip = (int)Mathf.Sign(patrolTargetPosition.x - transform.position.x);
                    //如果 是移动状态 且 是出现方块 且 不是出现在墙壁状态
                    if (isMove && isBlock && !isWall)
                    {
                        // Jump only when blocked by a jumpable step ("block but not wall"). Crouch
                        // when walking into a hole.
                        inputJump = 1;
                    }
                    else
                    {
                        inputJump = 0;
                    }
                    //如果 是移动状态 且 出现在空洞状态
                    if (isMove && isHole)
                    {
                        inputCrouch = 1;
                    }
                    else
                    {
                        inputCrouch = 0;
                    }
                }
                //如果 巡逻目标位置的X轴 与 碰撞器中心点X轴 的距离 舍弃小数 等于 0 或 是出现在墙壁状态 且 是出现方块 且 不是出现空洞
                if (Mathf.Floor(Mathf.Abs(patrolTargetPosition.x - boxCollider2D.bounds.center.x)) == 0 || (isWall && isBlock && !isHole))
                {
                    // Arrived, or stuck at a wall: stand still and start the wait-then-turn timer
                    // once. The coroutine reference stays non-null until the wait finishes, which
                    // stops it being restarted every frame.
                    inputHorizontal = 0;
                    inputJump = 0;
                    inputCrouch = 0;
                    //如果 协程「巡逻」为「空」
                    if (coroutinePatrol == null)
                    {
                        //协程「启动「等待巡逻持续时间后切换目标位置」」
                        coroutinePatrol = StartCoroutine(IEnumeratorPatrol());
                    }
                }
            }
            // Release the mode so AI re-decides next frame. Patrol stays in effect only while
            // nothing better applies.
            mode = 0;
        }
    }
    //协程「等待巡逻持续时间」
    private IEnumerator IEnumeratorPatrol()
    {
        //等待「秒」
        yield return new WaitForSeconds(patrolDuration);
        //如果 巡逻模式「1=无目的地，2=有目的地」等于 1
        if (patrolMode == 1)
        {
            //方向「方向 * -1」
            inputFlip = -direction;
        }
        //如果 巡逻模式「1=无目的地，2=有目的地」等于 2
        else if (patrolMode == 2)
        {
            //如果 巡逻目标位置 等于 巡逻位置1
            if (patrolTargetPosition == patrolPosition[0])
            {
                // Toggles between the two endpoints. The exact Vector3 equality holds because the
                // target is only ever assigned from patrolPosition.
                patrolTargetPosition = patrolPosition[1];
            }
            else if (patrolTargetPosition == patrolPosition[1])
            {
                patrolTargetPosition = patrolPosition[0];
            }
            //方向「巡逻目标位置 减去 游画体所在位置」
            inputFlip = (int)Mathf.Sign(patrolTargetPosition.x - transform.position.x);
        }
        //协程「巡逻」为「空」
        coroutinePatrol = null;
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「搜寻」
    private void Search()
    {
        //搜索模式「0=只认朝向，1=往目标跑去」
        //如果 AI模式等于2
        if (aiMode == 2)
        {
            //如果 搜索模式 等于 0
            if (searchMode == 0)
            {
                //方向「玩家的中心点位置 减去 碰撞器中心点，返回其具有算术符号「-1 或 1」的指定实数，指示数字的正负符号」
                inputFlip = (int)Mathf.Sign(player.GetComponent<BoxCollider2D>().bounds.center.x - boxCollider2D.bounds.center.x);
            }
            //否则，如果 搜索模式 等于 1
            else if (searchMode == 1)
            {
                //如果 玩家的中心点位置 减去 碰撞器中心点 舍弃小数 不等于 0
                if (Mathf.Floor(Mathf.Abs(player.GetComponent<BoxCollider2D>().bounds.center.x - boxCollider2D.bounds.center.x)) != 0)
                {
                    //方向「玩家的中心点位置 减去 碰撞器中心点，返回其具有算术符号「-1 或 1」的指定实数，指示数字的正负符号」
                    inputFlip = (int)Mathf.Sign(player.GetComponent<BoxCollider2D>().bounds.center.x - boxCollider2D.bounds.center.x);
                    //输入水平「玩家的中心点位置 减去 碰撞器中心点，返回其具有算术符号「-1 或 1」的指定实数，指示数字的正负符号」
                    inputHorizontal = (int)Mathf.Sign(player.GetComponent<BoxCollider2D>().bounds.center.x - boxCollider2D.bounds.center.x);
                    //如果 是移动状态 且 是出现方块 且 不是出现在墙壁状态
                    if (isMove && isBlock && !isWall)
                    {
                        inputJump = 1;
                    }
                    else
                    {
                        inputJump = 0;
                    }
                    //如果 是移动状态 且 出现在空洞状态
                    if (isMove && isHole)
                    {
                        inputCrouch = 1;
                    }
                    else
                    {
                        inputCrouch = 0;
                    }
                }
                //如果 玩家的中心点位置 减去 碰撞器中心点 舍弃小数 等于 0 或 是出现在墙壁状态 且 是出现方块 且 不是出现空洞
                if (Mathf.Floor(Mathf.Abs(player.GetComponent<BoxCollider2D>().bounds.center.x - boxCollider2D.bounds.center.x)) == 0 || (isWall && isBlock && !isHole))
                {
                    //方向「玩家的中心点位置 减去 碰撞器中心点，返回其具有算术符号「-1 或 1」的指定实数，指示数字的正负符号」
                    inputFlip = (int)Mathf.Sign(player.GetComponent<BoxCollider2D>().bounds.center.x - boxCollider2D.bounds.center.x);
                    inputHorizontal = 0;
                }
            }
            // Search releases the mode each frame, just as Patrol does.
            mode = 0;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「翻面」
    private void Flip()
    {
        //如果 不是死亡
        if (!isDead)
        {
            canFlip = true;
        }
        else
        {
            canFlip = false;
        }
        //如果 可以翻面 且 输入方向小于0 且 方向大于0 或 可以翻面 且 输入方向大于0 且 方向小于0
        if ((canFlip && inputFlip < 0 && direction > 0) || (canFlip && inputFlip > 0 && direction < 0))
        {
            isFlip = true;
        }
        else
        {
            isFlip = false;
        }
        if (isFlip)
        {
            // Rotating Y to 0 or 180 mirrors the sprite and its children. inputFlip of 1 gives 0
            // and -1 gives 180.
            transform.localRotation = Quaternion.Euler(0.0f, 90 - inputFlip * 90, 0.0f);
            // The mirror swaps the collider offset to the other side of the pivot. Shifting by
            // twice the offset keeps the collider centre in the same world spot. Example: pivot at
            // x 10 and collider centre at 10.4 moves the pivot to 9.2, which puts the centre back
            // at 10.4.
            transform.position += new Vector3((transform.position.x - boxCollider2D.bounds.center.x) * 2f, 0, 0);
        }
        //根据角色y轴方向，设置方向
        direction = (int)(transform.rotation.eulerAngles.y / -90 + 1);
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「下落」
    private void Crouch()
    {
        //如果 在地面上 且 非死亡
        if (isGround && !isDead)
        {
            canCrouch = true;
        }
        else
        {
            canCrouch = false;
        }
        //如果 是可以下落 且 输入下落等于1
        if (canCrouch && inputCrouch == 1)
        {
            isCrouch = true;
        }
        else
        {
            //箱形族 「二维碰撞器矩形的中心，本例中它是场景中游戏对象的位置」、「箱形投射的二维尺寸」、「箱形投射的旋转」、「箱形投射的方向」、「箱形投射的长度」
            RaycastHit2D raycastHit2D = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.up, 1.3f);
            //如果 没有碰撞 或 存在碰撞体 且 碰撞体的标签是 平台
            if (!raycastHit2D || (raycastHit2D.collider && raycastHit2D.collider.gameObject.tag == "Platform"))
            {
                // Crouch is kept while something solid sits within 1.3 above, so the enemy does
                // not stand up into a ceiling. Platforms do not count, since they can be passed
                // through from below.
                isCrouch = false;
            }
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「往下」
    private void Down()
    {
        //如果 是在地面上 且 不是死亡的
        if (isGround && !isDead)
        {
            canDown = true;
        }
        else
        {
            canDown = false;
        }
        //如果 可以往下 且 输入往下的值等于1
        if (canDown && inputDown == 1)
        {
            isDown = true;
        }
        else
        {
            isDown = false;
        }
        //如果 是往下时
        if (isDown)
        {
            //箱形族 「二维碰撞器矩形的中心，本例中它是场景中游戏对象的位置」、「箱形投射的二维尺寸」、「箱形投射的旋转」、「箱形投射的方向」、「箱形投射的长度」
            RaycastHit2D raycastHit2D = Physics2D.BoxCast(boxCollider2D.bounds.center, boxCollider2D.bounds.size, 0, Vector2.down, 0.1f);
            //如果 有碰撞 且 碰撞器Tag是平台 启动协程 让平台暂时忽略与游戏体的碰撞
            if (raycastHit2D && raycastHit2D.collider.tag == "Platform")
            {
                // Dropping through works only on objects tagged Platform. The Platform component
                // handles the temporary collision ignore. inputDown is never set in this file.
                StartCoroutine(raycastHit2D.collider.gameObject.GetComponent<Platform>().IEnumeratorIgnoreCollision(gameObject));
            }
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「跳耀」
    private void Jump()
    {
        //如果 不是在跳跃中 且 是在地面上 且 不是在梯子上 且 不是 下落 且 不是死亡
        if (!isJump && isGround && !isLadder && !isCrouch && !isDead)
        {
            canJump = true;
        }
        else
        {
            canJump = false;
        }
        //如果 可以跳跃 且 跳跃的值等于1
        if (canJump && inputJump == 1)
        {
            // height tracks the peak. isJump clears on the first frame the enemy moves lower, so
            // canJump stays false for the whole rise. The added external Y velocity carries over
            // lift from a moving base.
            isJump = true;
            //高度赋值为y轴位置
            height = transform.position.y;
            //刚体速度 = 速度「x轴值 + y轴「跳跃力量 + 外部y轴速度」」
            rigidBody2D.velocity = new Vector2(rigidBody2D.velocity.x, force + external.velocity.y);
        }
        //如果 是在跳跃中
        if (isJump)
        {
            //如果 y轴位置 大于等于 高度
            if (transform.position.y >= height)
            {
                //高度赋值为y轴位置
                height = transform.position.y;
            }
            else
            {
                isJump = false;
            }
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「闲置」
    private void Idle()
    {
        //如果 是在地面上 且 不是在跳跃中 且 不是死亡的
        if (isGround && !isJump && !isDead)
        {
            canIdle = true;
        }
        else
        {
            canIdle = false;
        }
        //如果 是可以闲置 且 输入水平等于0
        if (canIdle && inputHorizontal == 0)
        {
            isIdle = true;
        }
        else
        {
            isIdle = false;
        }
        //如果 是闲置时
        if (isIdle)
        {
            //如果 是斜坡时
            if (isSlope)
            {
                // On a steep slope the idle enemy keeps its physics velocity with zero friction,
                // so it slides down.
                velocity = rigidBody2D.velocity;
                rigidBody2D.sharedMaterial.friction = 0;
                rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
            }
            else
            {
                // On flat ground the stored velocity eases to zero, and friction rises toward 10
                // by an amount scaled by the slope's vertical component. On truly flat ground that
                // component is 0, so friction does not change there.
                velocity = Vector2.Lerp(velocity, Vector2.zero, 10 * Time.deltaTime);
                rigidBody2D.sharedMaterial.friction = Mathf.Lerp(rigidBody2D.sharedMaterial.friction, 10, Mathf.Abs(slopeDirection.y) * Time.deltaTime);
                rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
            }
        }
        //如果 不是移动的 且 不是攀爬的 且 不是在地面：不会减速
        if (!isMove && !isClimb && !isGround)
        {
            // Airborne and not steering: the stored velocity follows the body so no stale value is
            // reapplied on landing.
            velocity = rigidBody2D.velocity;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「固定闲置」
    private void FixedIdle()
    {
        //如果 是闲置时
        if (isIdle)
        {
            // Stored velocity plus the external velocity (for example a moving floor) is written
            // in FixedUpdate, so the enemy is carried along.
            rigidBody2D.velocity = velocity + external.velocity;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「悬浮」
    private void Float()
    {
        //如果 不是在地面上 且 不是在梯子上 且 不是死亡的
        if (!isGround && !isLadder && !isDead)
        {
            canFloat = true;
        }
        else
        {
            canFloat = false;
        }
        //如果 是可以悬浮 且 输入水平不等于 0
        if (canFloat && inputHorizontal != 0)
        {
            isFloat = true;
        }
        else
        {
            isFloat = false;
        }
        //如果 是悬浮时
        if (isFloat)
        {
            rigidBody2D.sharedMaterial.friction = 0;
            rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「固定悬浮」
    private void FixedFloat()
    {
        //如果 是悬浮时
        if (isFloat)
        {
            // Air control is a small push of 1 unit per second squared in the input direction. It
            // is added to the existing velocity, not lerped.
            rigidBody2D.velocity = rigidBody2D.velocity + new Vector2(inputHorizontal * Time.fixedDeltaTime, 0);
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「攀爬」
    private void Climb()
    {
        //如果 是梯子上 且 不是死亡的
        if (isLadder && !isDead)
        {
            canClimb = true;
        }
        else
        {
            canClimb = false;
        }
        //如果 是可以攀爬 且 输入水平不等于 0 或 可以攀爬 且 输入垂直不等于 0
        if ((canClimb && inputHorizontal != 0) || (canClimb && inputVertical != 0))
        {
            isClimb = true;
        }
        else
        {
            isClimb = false;
        }
        //如果 是攀爬时
        if (isClimb)
        {
            //如果 是在地面上
            if (isGround)
            {
                //速度 = 获取和评估速度「获取和评估速度X，[输入垂直 * 速度]，5」
                velocity = Vector2.Lerp(velocity, new Vector2(velocity.x, inputVertical * speed), 5 * Time.deltaTime);
            }
            else
            //不是在地面上
            {
                //速度 = 获取和评估速度「获取和评估速度X，[输入水平 * 速度]，5」
                velocity = Vector2.Lerp(velocity, new Vector2(inputHorizontal * speed, inputVertical * speed), 5 * Time.deltaTime);
            }
            //如果 输入水平不等于 0 且 是墙壁
            if (inputHorizontal != 0 && isWall)
            {
                //速度 = 速度X * 0.1，速度Y
                velocity = new Vector2(velocity.x * 0.1f, velocity.y);
            }
            //输入垂直大于 0
            if (inputVertical > 0)
            {
                //如果 上面位置
                if (isCelling)
                {
                    //速度 = 速度X，刚体速度Y
                    velocity = new Vector2(velocity.x, rigidBody2D.velocity.y);
                }
            }
            //输入垂直小于 0
            else if (inputVertical < 0 && isGround)
            {
                //如果 是在地面上
                if (isGround)
                {
                    //速度 = 速度X，刚体速度Y
                    velocity = new Vector2(velocity.x, rigidBody2D.velocity.y);
                }
            }
            rigidBody2D.sharedMaterial.friction = 0;
            rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
        }
        //如果 是攀爬时 且 不是在地面上
        if (isClimb && !isGround)
        {
            // Speed is only reset to 4 while climbing in the air. Otherwise it keeps the value
            // Move last set.
            speed = 4;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「固定攀爬」
    private void FixedClimb()
    {
        //如果 攀爬
        if (isClimb)
        {
            rigidBody2D.velocity = velocity + external.velocity;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「移动」
    private void Move()
    {
        //如果 在地面上 且 不是上坡或下坡 且 不是正在跳跃 且 不是死亡的
        if (isGround && !isSlope && !isJump && !isDead)
        {
            canMove = true;
        }
        else
        {
            canMove = false;
        }
        //如果 可以移动 且 输入水平不等于「0」
        if (canMove && inputHorizontal != 0)
        {
            isMove = true;
        }
        else
        {
            isMove = false;
        }
        //如果 是移动时
        if (isMove)
        {
            //速度 = 获取和评估速度「获取和评估速度X，[输入水平 * 斜坡方向X的绝对值 * 速度]，5」
            velocity = Vector2.Lerp(velocity, new Vector2(inputHorizontal * Mathf.Abs(slopeDirection.x) * speed, slopeDirection.y * speed), 5 * Time.deltaTime);
            //如果 是墙壁时
            if (isWall)
            {
                //速度 = 刚体动度X，速度Y
                velocity = new Vector2(rigidBody2D.velocity.x, velocity.y);
            }
            // Zero friction while walking stops the material's drag from fighting the velocity
            // written each physics step.
            rigidBody2D.sharedMaterial.friction = 0;
            rigidBody2D.sharedMaterial = rigidBody2D.sharedMaterial;
        }
        //如果 是移动
        if (isMove)
        {
            //如果 是下落
            if (isCrouch)
            {
                //速度「2」
                speed = 2;
            }
            else
            {
                // Speed changes only while moving, so a crouch started while standing takes effect
                // at the next step.
                speed = 5;
            }
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「固定移动」
    private void FixedMove()
    {
        //如果 移动
        if (isMove)
        {
            // Movement velocity is applied in the physics step to stay in sync with the solver.
            rigidBody2D.velocity = velocity + external.velocity;
        }
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「攻击」
    private void Fire()
    {
        //如果 AI模式 等于 3
        if (aiMode == 3)
        {
            //如果 协程「开火」为「空」
            if (coroutineFire == null)
            {
                //协程「启动开火」
                coroutineFire = StartCoroutine(IEnumeratorFire());
            }
        }
        //如果 输入开火 等于 1
        if (inputFire == 1)
        {
            // isFire follows inputFire. It drives the attack animation, whose event ends the shot.
            isFire = true;
        }
        else
        {
            isFire = false;
        }
    }
    //协程「开火」
    private IEnumerator IEnumeratorFire()
    {
        //水平输入「0」
        inputHorizontal = 0;
        //等待「时间(单位，秒)」
        yield return new WaitForSeconds(0);
        //输入方向「返回其具有算术符号「-1 或 1」的指定实数，指示数字的正负符号，方向 = 玩家的中心 减 碰撞器中心点」
        inputFlip = (int)Mathf.Sign(player.GetComponent<BoxCollider2D>().bounds.center.x - boxCollider2D.bounds.center.x);
        //如果 射程等于 2
        if (range == 2)
        {
            // A target on the lower line (range 2) is shot crouching, and one on the upper line
            // standing.
            inputCrouch = 1;
        }
        else
        {
            inputCrouch = 0;
        }
        //输入开火 = 值「1」
        inputFire = 1;
    }
    //--------------------------------------------------------------------------------------------将用来添加用户自定义方法「动画」
    //动画触发方法
    public void AnimationEventFire()
    {
        // Called from the attack animation clip. This is the only place coroutineFire is cleared
        // and mode returns to 0 after a shot, so the clip must carry this event or the enemy stays
        // in fire mode.
        inputFire = 0;
        coroutineFire = null;
        mode = 0;
    }
    //动画片
    private void Animation()
    {
        //如果 是跳跃中 或 不在地面上
        if (isJump || !isGround)
        {
            // Airborne takes priority over every ground animation. If neither move nor idle holds,
            // the previous state name is kept.
            animatorState = "Enemy 1_Jump";
        }
        //如果 是下落
        else if (isCrouch)
        {
            //如果 是攻击
            if (isFire)
            {
                animatorState = "Enemy 1_Crouch_Attack";
            }
            else
            {
                //如果 是移动
                if (isMove)
                {
                    animatorState = "Enemy 1_Crouch_Move";
                }
                //否则，如果 是闲置
                else if (isIdle)
                {
                    animatorState = "Enemy 1_Crouch_Idle";
                }
            }
        }
        //如果 不是下落
        else if (!isCrouch)
        {
            //如果 是攻击
            if (isFire)
            {
                animatorState = "Enemy 1_Stand_Attack";
            }
            else
            {
                //如果 是移动
                if (isMove)
                {
                    animatorState = "Enemy 1_Stand_Move";
                }
                else if (isIdle)
                {
                    animatorState = "Enemy 1_Stand_Idle";
                }
            }
        }
        // Play is only called when the state actually changes, so the running clip is not
        // restarted each frame. State names must match the Animator exactly.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName(animatorState) && gameObject.activeSelf)
        {
            animator.Play(animatorState);
        }
    }
    //--------------------------------------------------------------------------------------------触碰时
    private void OnTriggerEnter2D(Collider2D collision)
    {
        //如果 碰撞的游戏体标签等于「Ladder」
        if (collision.gameObject.tag == "Ladder")
        {
            // Stay re-asserts the flag every physics step in case another ladder's exit cleared it
            // while still overlapping a neighbour.
            isLadder = true;
        }
    }
    //--------------------------------------------------------------------------------------------触碰时停留
    private void OnTriggerStay2D(Collider2D collision)
    {
        //如果 碰撞的游戏体标签等于「Ladder」
        if (collision.gameObject.tag == "Ladder")
        {
            isLadder = true;
        }
    }
    //--------------------------------------------------------------------------------------------触碰后离开
    private void OnTriggerExit2D(Collider2D collision)
    {
        //如果 碰撞的游戏体标签等于「Ladder」
        if (collision.gameObject.tag == "Ladder")
        {
            isLadder = false;
        }
    }
}
