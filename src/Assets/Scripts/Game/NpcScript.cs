/*
 * Moves a non-player runner along the course by writing its transform each frame according to the
 * state held in nowState, and changes that state from collision callbacks and a random
 * sideways-drift timer. setnpcCFG has to run before startRun, because startRun builds the forward
 * speed from the movespeed that setnpcCFG stores, and Awake needs the two trail children named
 * lefttrail and righttrail. Assigning nowState resets _moveTime, picks the animation and loads
 * jumpSpeed for the new state. Update then moves the body by that speed, adding gravity g for
 * airborne states, and checks for a fall below MapManager's die height or a pass beyond its win Z.
 * Collision enter and stay record the surface being touched in _nowCollTargetName and
 * _nowselectVec, and collision exit turns a climb or run that loses contact into a jump.
 */
using UnityEngine;
using System;
using System.Globalization;
//角色移动挂载脚本
public class NpcScript : MonoBehaviour
{
/// <summary>
/// Base velocity of the runner; startRun puts movespeed (always negative) into z, so forward travel
/// is toward smaller z, while xshunyi reads x for its sideways move.
/// </summary>
　　private Vector3 _speedMoveV3 = Vector3.zero;

    /// <summary>
    /// Starting velocities for the three jump states, copied from the config in setnpcCFG with
    /// their signs forced: x and y positive and z negative, except rightjump.x, which is made
    /// negative.
    /// </summary>
    private Vector3 frontjump = Vector3.one;
    private Vector3 leftjump = Vector3.one;
    private Vector3 rightjump = Vector3.one;
    /// <summary>
    /// Only y and z are used, as the constant velocity of the left_climb and right_climb wall
    /// slide.
    /// </summary>
    private Vector3 slideclimb = Vector3.one;

    /// <summary>
    /// Displacement applied in the current frame; it is kept between frames because OnCollisionExit
    /// reads its z to tell whether the runner was moving forward when contact ended.
    /// </summary>
    private Vector3 _moveVec= Vector3.zero;

    /// <summary>
    /// Velocity for every state except run; in the airborne states y loses g per second each frame,
    /// and the nowState setter reloads it on every state change.
    /// </summary>
    private Vector3 jumpSpeed= Vector3.zero;

   
    /// <summary>
    /// Downward acceleration used by the jump, jiasuJump and surmount integration; startRun sets it
    /// back to 10.
    /// </summary>
    public float g=10;

 
    /// <summary>
    /// Recomputed every frame from the distance to the main role; when false the whole movement
    /// block in Update is skipped.
    /// </summary>
    private bool _isCanMove;
    private RoleActions _nowState;

    /// <summary>
    /// Speed multiplier that is loaded by the boost states and multiplies run speed in z; it
    /// returns to one once _jiasubuffTime runs out. Example: a buffz of 1.5 gives 1.5, and a second
    /// boost inside the buff time gives 1.5 × 1.5 = 2.25.
    /// </summary>
    private Vector3 _beishuVec= Vector3.one;


    private Animator _animator;

    private Rigidbody _rigidbody;

    //拖尾特效
    private GameObject _lefttrail;
    private GameObject _righttrail;

    // 结束游戏动画速度
    private Vector3 _endAnimSpeed=Vector3.zero;

    //结束游戏执行动画时间
    private float _endAnimTime = 1.0f;
     
    /// <summary>
    /// Per-frame offset computed from _endAnimSpeed during the ending phase.
    /// </summary>
    private Vector3 _endAnimSpeed1= Vector3.zero;

    /// <summary>
    /// Spawn point captured in startRun and used as the respawn position when no building has been
    /// touched yet.
    /// </summary>
    private Vector3 _initPosVec;

    /// <summary>
    /// Holds RoleState.begin or RoleState.end; Update does nothing unless the value is begin or the
    /// ending phase is running.
    /// </summary>
    private int _nowRoleState;

    /// <summary>
    /// Name of the last collider that was not SliderBoost and did not contain "npc"; checkendColl
    /// ignores any exit whose collider name differs from it.
    /// </summary>
    private string _nowCollTargetName = "";

    /// <summary>
    /// Normalized contact normal; jisuanCollision compares its parts with exactly 1 or -1, so only
    /// axis-aligned normals reach the side or top branches.
    /// </summary>
    private Vector3 _normalizeVec = Vector3.zero;

    //当前建筑
    private string _nowbuildname = "";

    /// <summary>
    /// Together with _nowbuildname it locates the respawn point through MapManager; it is taken
    /// from the grandparent of the building collider.
    /// </summary>
    private string _nowscenename="";
    //爬墙作用在哪个模型上

    private string _lockbyBuildname="";

    

    /// <summary>
    /// Config set by setnpcCFG; the fields derived from it are read by the state setter and Update.
    /// </summary>
    private NpcCFG _nowNpcCfg;

    /// <summary>
    /// Stored negative whatever the sign in the config, so that travel is toward the win line,
    /// which is tested as z below gamewinPosZ.
    /// </summary>
    private float movespeed;


    /// <summary>
    /// Top point of the surface being climbed; when non-zero, Climb and lockclimb end once the
    /// runner is within one unit of its y.
    /// </summary>
    private Vector3 _shangpaVec = Vector3.zero;

    //爬墙速度
    private float upclimb;

    /// <summary>
    /// How far ahead of the main role the runner may get. Example: main role at z 0, distance 20,
    /// runner at z -25 gives -25 + 20 = -5 &lt; 0, so the runner stops until the main role comes
    /// within 20 units.
    /// </summary>
    private float JudgeDistance;

    private float _checktime=0;

    //t当前的动作名字
    private  RoleActions _nowActionName;

    private bool isPengzhuang;

    private float jumpHeight;

    /// <summary>
    /// New vertical velocity after gravity in this frame, reused as the y step.
    /// </summary>
    private float _disy;

    /// <summary>
    /// State before the last change; run uses it to pick a landing animation, and slidejiasu uses
    /// it to return to a wall slide.
    /// </summary>
    private RoleActions _lastState;

    /// <summary>
    /// Seconds since the last state change, or since the win; xshunyi ends after 0.1 s and the
    /// climb-end hand-off waits 0.3 s.
    /// </summary>
    private float _moveTime;

    /// <summary>
    /// When true, Update watches the current animation and switches to a follow-up animation or
    /// state once it has played long enough.
    /// </summary>
    private bool _isActionNums;

    /// <summary>
    /// Animator normalizedTime at which the hand-off fires, where 1 means one full play; 0 makes
    /// Update use the _needactiontime timer instead.
    /// </summary>
    private float _isneedactionnum;

    private float _needactiontime;

    private RoleActions _lastjiasuState;

    /// <summary>
    /// Seconds of boost left; while above zero a new boost squares its multiplier, and when it
    /// reaches zero Update resets _beishuVec.
    /// </summary>
    private float _jiasubuffTime;

    /// <summary>
    /// Set in the two straight climb states; while it is set, zhendongtime cycles from 0 to 0.5 s.
    /// </summary>
    private bool iscanzhendong;

    private float zhendongtime;

    /// <summary>
    /// Set when a boost started while another one was still running, that is, when the multiplier
    /// was squared.
    /// </summary>
    private bool _isShuangbeijiasu;

    /// <summary>
    /// Set by wingame so that Update keeps running the ending countdown after the role state has
    /// become end; endGame clears it.
    /// </summary>
    private bool _ending;

    /// <summary>
    /// Set when the drift pushes away from a side wall; the next collision exit that reaches
    /// checkendColl is then consumed once without any state change.
    /// </summary>
    private bool isforceJump;

    private Quaternion quaternion;

    /// <summary>
    /// True between OnCollisionStay and OnCollisionExit; the edge-jump check in Update only fires
    /// while it is false.
    /// </summary>
    private bool _isColliding;

    /// <summary>
    /// The GameObject name must parse as an integer, and both trails must have children, because
    /// the name modulo the child count selects which child stays active; int.Parse throws on a
    /// non-numeric name. Example: name "7" with 3 children under lefttrail activates child index 1
    /// and hides the rest.
    /// </summary>
    public void Awake()
    {
        _animator = this.GetComponent<Animator>();

        _rigidbody = this.GetComponent<Rigidbody>();

        _speedMoveV3 = Vector3.zero;

        TrailBase[] allTrailBase = this.transform.GetComponentsInChildren<TrailBase>();

        for (int i = 0; i < allTrailBase.Length; i++)
        {
            // Only the first TrailBase with each name is kept; later matches are skipped by the
            // null check.
            if (allTrailBase[i].name == "lefttrail" && _lefttrail == null)
            {
               _lefttrail= allTrailBase[i].gameObject;
            }
            else if (allTrailBase[i].name == "righttrail" && _righttrail == null)
            {
                _righttrail = allTrailBase[i].gameObject;
            }
         }

        int roleId = int.Parse(this.gameObject.name);

        Debug.Log(this.transform.name+"  "+roleId+"  "+_lefttrail.transform.childCount);

        int lefti = roleId % _lefttrail.transform.childCount;

        for (int i = 0; i < _lefttrail.transform.childCount; i++)
        {
            Transform curTran = _lefttrail.transform.GetChild(i);
            if (i == lefti)
            {
                curTran.gameObject.SetActive(true);
            }
            else
            {
                curTran.gameObject.SetActive(false);
            }
        }
        int righti = roleId % _righttrail.transform.childCount;

        for (int i = 0; i < _righttrail.transform.childCount; i++)
        {
            Transform curTran = _righttrail.transform.GetChild(i);
            if (i == righti)
            {
                curTran.gameObject.SetActive(true);
            }
            else
            {
                curTran.gameObject.SetActive(false);
            }
        }
        // Drift timing and drift speeds have to be ready before the first Update; the EndGame
        // subscription is removed in OnDestroy.
        InitChangeDir();
        EventManager.GameOn(EventType.EndGame, endGame);
    }

    /// <summary>
    /// Top point of the surface currently under or in front of the runner, as returned by
    /// MapManager.getPosVecbyScene; zero means none. It gives the landing height, the climb end,
    /// and the z at which running off an edge triggers a jump.
    /// </summary>
    private Vector3 _nowselectVec=Vector3.zero;

    private void LateUpdate()
    {
        
       
    }


    /// <summary>
    /// Sideways lock set by a side contact while running or climbing: 1 comes from a normal with x
    /// = 1 and 2 from x = -1. When running, 1 blocks negative x and 2 blocks positive x; when
    /// climbing the blocked direction is reversed. checkendColl sets it back to 0.
    /// </summary>
    private float _lockxstate = 0;

    private float _lockstate = 0;

    /// <summary>
    /// Resets the per-run values and starts the run; _nowRoleState must become begin before Update
    /// will move the runner.
    /// </summary>
    public void startRun()
    {
        g = 10;
        _beishuVec = Vector3.one;

        _jiasubuffTime = 0;

        _nowRoleState = RoleState.begin;

        _isShuangbeijiasu = false;

        _lastjiasuState = RoleActions.Idle;

        _ending = false;

        _changeMoveX = 0;

        _initPosVec = this.transform.position;

        _nowbuildname = "";

        _nowscenename = "";

        // Assigned through the property so that the run animation is chosen; a previous jump state
        // would play a landing animation first.
        this.nowState = RoleActions.run;

        // Uses movespeed, so setnpcCFG must already have been called, or the runner starts with
        // zero forward speed.
        _speedMoveV3 = new Vector3(0,0,movespeed);
        Debug.Log("开始跑");
        _isCanMove = true;
    }

    /// <summary>
    /// Copies the config and fixes every sign so the code can rely on direction: forward components
    /// are negative, upward ones positive, and rightjump.x is negative.
    /// </summary>
    public void setnpcCFG(NpcCFG cfg)
    {
        _nowNpcCfg = cfg;

        this.JudgeDistance = this._nowNpcCfg.distance;

        this.movespeed = -Mathf.Abs(this._nowNpcCfg.speed);

       
       this.frontjump.x= Mathf.Abs(this._nowNpcCfg.frontjump.x);
       this.frontjump.y = Mathf.Abs(this._nowNpcCfg.frontjump.y);
       this.frontjump.z = -Mathf.Abs(this._nowNpcCfg.frontjump.z);

       this.leftjump.x = Mathf.Abs(this._nowNpcCfg.leftjump.x);
       this.leftjump.y = Mathf.Abs(this._nowNpcCfg.leftjump.y);
       this.leftjump.z = -Mathf.Abs(this._nowNpcCfg.leftjump.z);

       this.rightjump.x = -Mathf.Abs(this._nowNpcCfg.rightjump.x);
       this.rightjump.y = Mathf.Abs(this._nowNpcCfg.rightjump.y);
       this.rightjump.z = -Mathf.Abs(this._nowNpcCfg.rightjump.z);

        this.upclimb = Mathf.Abs(this._nowNpcCfg.upclimb);

        this.slideclimb.x= Mathf.Abs(this._nowNpcCfg.slideclimb.x);
        this.slideclimb.y = Mathf.Abs(this._nowNpcCfg.slideclimb.y);
        this.slideclimb.z = -Mathf.Abs(this._nowNpcCfg.slideclimb.z);
    }

    /// <summary>
    /// Sideways drift speeds, each half the absolute value of the GameCFG entry keyed 4 or 5; the
    /// first is for running and the second for climbing.
    /// </summary>
    float _huadongSpeedX;
    float _huadongClimbSpeedX;
    float ChangeDirDelay;
    float ChangeDirTiming;
    /// <summary>
    /// Picks a drift period between 5 and 10 seconds, fixed for the runner's lifetime, and parses
    /// the drift speeds with the invariant culture so a decimal point is read the same in every
    /// locale.
    /// </summary>
    void InitChangeDir()
    {
        ChangeDirDelay = UnityEngine.Random.Range(5f, 10f);
        ChangeDirTiming = ChangeDirDelay;

        _huadongSpeedX = Mathf.Abs(float.Parse(GameCFG.dict[4].value, CultureInfo.InvariantCulture)) / 2;

        _huadongClimbSpeedX = Mathf.Abs(float.Parse(GameCFG.dict[5].value, CultureInfo.InvariantCulture)) / 2;

    }

    /// <summary>
    /// Counts down the drift period. When it runs out the timer restarts, and with a 50% chance the
    /// runner drifts toward x = 0; the drift is then cleared once half the period has passed.
    /// Example: with an 8 s period the drift lasts 4 s and the runner holds a straight line for the
    /// next 4 s.
    /// </summary>
    void UpdateChangeDir()
    {
        if (ChangeDirTiming > 0)
        {
            ChangeDirTiming -= Time.deltaTime;
            if (ChangeDirTiming < (ChangeDirDelay / 2))
            {
                //左移结束
                _changeMoveX = 0;
            }
        }
        else
        {
            ChangeDirTiming = ChangeDirDelay;
            // Random.Range with int arguments excludes the upper bound, so this returns 0 or 1
            // with equal chance.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                //不移动
                _changeMoveX = 0;
            }
            else
            {
                float value = 0;
                float value1 = 0;

                // Drift always points toward the centre line: negative when right of x = 0,
                // positive otherwise.
                if (this.transform.position.x > 0)
                {
                    value = -_huadongSpeedX;
                    value1= -_huadongClimbSpeedX;
                }
                else
                {
                    value = _huadongSpeedX;
                    value1= _huadongClimbSpeedX;
                }

                joyStickChange(value, value1);

            }
        }
    }

    //UI摇杆控制行走和换道
    public void joyStickChange(float value,float value1)
    {
        if (nowState == RoleActions.run)
        {
            _changeMoveX = value;
        }
        else if (nowState == RoleActions.Climb ||nowState== RoleActions.left_climb || nowState == RoleActions.right_climb)
        {
            _changeMoveX = value1;
        }

        if (nowState == RoleActions.left_climb)
        {
            if (_changeMoveX < 0)
            {
                isforceJump = true;
                nowState = RoleActions.right_jump;
            }
        }
        else if (nowState == RoleActions.right_climb)
        {
            if (_changeMoveX > 0)
            {
                isforceJump = true;
                nowState = RoleActions.left_jump;
            }
        }

        // In airborne states the input replaces the horizontal velocity directly, including right
        // after the forced jump set above.
        if (nowState == RoleActions.jump || nowState == RoleActions.left_jump || nowState == RoleActions.right_jump || nowState ==RoleActions.jiasuJump)
        {
            jumpSpeed.x = value;
        }

    }

    /// <summary>
    /// Per-frame driver: gates on role state and distance, moves the runner by state, handles edge
    /// jumps, respawn and winning, fires animation hand-offs, and counts down the boost.
    /// </summary>
    private void Update()
    {
        // Runs only while the role state is begin or the ending countdown is active.
        if (_nowRoleState != RoleState.begin && !_ending)
        {
            return;
        }

        if (MapManager.getMe().MainRole && !_ending)
        {
            // Because forward is negative z, this pauses the runner while it is more than
            // JudgeDistance ahead of the main role and lets it move again once the main role
            // closes in.
            if (this.transform.position.z + this.JudgeDistance < MapManager.getMe().MainRole.transform.position.z)
            {
                _isCanMove = false;
            }
            else
            {
                _isCanMove = true;
            }
        }

        if (_isCanMove)
        {
            float timedelay = Time.deltaTime;

            this._moveTime += timedelay;

            UpdateChangeDir();

            switch (nowState)
            {
                // Example: speed z -8, multiplier 1.5 and a 0.02 s frame move z by -0.24.
                case RoleActions.run: //向前移动直接在update里直接加moveVec,然后直接赋予给Position执行移动
                    _moveVec.y = 0;
                    _moveVec.z = timedelay * (this._speedMoveV3.z*this._beishuVec.z);
                    // Sideways lock 1 blocks leftward (negative) drift and lock 2 blocks rightward
                    // drift, so a runner pressed against a wall does not move into it.
                    if (this._lockxstate == 0)
                    {
                        _moveVec.x = this._changeMoveX * timedelay;
                    }
                    else if (this._lockxstate == 1)
                    {
                        if (this._changeMoveX < 0)
                        {
                            _moveVec.x = 0;
                        }
                        else
                        {
                            _moveVec.x = this._changeMoveX * timedelay;
                        }
                    }
                    else if (this._lockxstate == 2)
                    {
                        if (this._changeMoveX > 0)
                        {
                            _moveVec.x = 0;
                        }
                        else
                        {
                            _moveVec.x = this._changeMoveX * timedelay;
                        }
                    }
                    this.transform.position += _moveVec;

                    break;
                // Rises at upclimb with free sideways drift, except that the locks here block the
                // opposite directions to those used in run.
                case RoleActions.Climb://向上爬
                    _moveVec.z = 0;
                    _moveVec.y = timedelay * jumpSpeed.y;
                   
                    
                   if (_lockxstate == 1)
                    {
                        if (this._changeMoveX > 0)
                        {
                            _moveVec.x = 0;
                        }
                        else
                        {
                            _moveVec.x = this._changeMoveX * timedelay;
                        }
                    }
                    else if (_lockxstate == 2)
                    {
                        if (this._changeMoveX < 0)
                        {
                            _moveVec.x = 0;
                        }
                        else
                        {
                            _moveVec.x = this._changeMoveX * timedelay;
                        }
                    }
                   else
                    {
                        _moveVec.x = this._changeMoveX * timedelay;
                    }


                    RoleMove(_moveVec);
                  
                    
                
                    // The climb target _shangpaVec takes precedence; either target ends the climb
                    // one unit below its top, and the climb-end state then finishes the rise.
                    if (this._shangpaVec != Vector3.zero)
                    {
                        if (this.transform.position.y + 1 > this._shangpaVec.y)
                        {
                            this.nowState = RoleActions.playPalouAction;
                        }
                    }
                    else if(this._nowselectVec!=Vector3.zero)
                    {
                        if (this.transform.position.y + 1 > this._nowselectVec.y)
                        {
                            this.nowState = RoleActions.playPalouAction;
                        }
                    }
                    break;
                // Same rise as Climb but with no sideways movement; when no climb target is set it
                // compares against _nowselectVec even if that is zero.
                case RoleActions.lockclimb://向上爬
                    _moveVec.z = 0;
                    _moveVec.y = timedelay * jumpSpeed.y;
                    _moveVec.x = 0;

                    RoleMove(_moveVec);

                    if (this._shangpaVec != Vector3.zero)
                    {
                        if (this.transform.position.y + 1 > this._shangpaVec.y)
                        {
                            this.nowState = RoleActions.playPalouAction;
                        }
                    }
                    else
                    {
                        if (this.transform.position.y + 1 > this._nowselectVec.y)
                        {
                            this.nowState = RoleActions.playPalouAction;
                            Debug.Log("爬墙动作结束播放");
                        }
                    }
                    break;
                // Velocity is updated before it is used to move. Example: y velocity 6, g 10 and a
                // 0.02 s frame give 5.8 and a rise of 0.116. These states end only when a
                // collision or joyStickChange sets another state.
                case RoleActions.jump://向跳跃
                case RoleActions.right_jump://向左跳跃
                case RoleActions.left_jump://向右跳跃
                    {
                        
                            _disy = jumpSpeed.y - g * timedelay;
                            jumpSpeed.y = _disy;
                            _moveVec.x = jumpSpeed.x * timedelay;
                            _moveVec.y = _disy * timedelay;
                            _moveVec.z = jumpSpeed.z * timedelay;

                            RoleMove(_moveVec);
                        
                       
                       

                        break;
                    }
                case RoleActions.jiasuJump://向加速度跳
                    {
                       
                            _disy = jumpSpeed.y - g * timedelay;
                            jumpSpeed.y = _disy;
                            _moveVec.x = jumpSpeed.x * timedelay;
                            _moveVec.y = _disy * timedelay;
                            _moveVec.z = jumpSpeed.z * timedelay;

                            RoleMove(_moveVec);
                       
                        break;
                    }
                // Wall slide at the constant slideclimb velocity, with no gravity and no sideways
                // movement; it ends through joyStickChange or checkendColl.
                case RoleActions.left_climb://向左爬
                case RoleActions.right_climb://向右爬
                    {
                        _moveVec.z = timedelay * jumpSpeed.z;
                        _moveVec.y = jumpSpeed.y * timedelay;
                        _moveVec.x = 0;
                        RoleMove(_moveVec);
                        break;
                    }
                // Moves with the base velocity and returns to run after 0.1 s in this state.
                case RoleActions.xshunyi://水平瞬移
                    {
                        _moveVec.z = timedelay * this._speedMoveV3.z;

                        _moveVec.x = this._speedMoveV3.x * timedelay;

                        RoleMove(_moveVec);
                        if (_moveTime > 0.1f)
                        {
                            nowState = RoleActions.run;
                        }
                        break;
                    }
                // Constant velocity loaded from the panel_downslip config, with no gravity; a
                // collision ends it.
                case RoleActions.downSlide://滑铲
                    {
                        _moveVec.y = jumpSpeed.y * timedelay;
                        _moveVec.x = jumpSpeed.x * timedelay;
                        _moveVec.z = jumpSpeed.z * timedelay;
                        RoleMove(_moveVec);
                        break;
                    }
                // Lasts a single frame: the boost velocity is applied once, and then the state
                // becomes a wall slide again if the boost has run out and the runner came from
                // one, or a straight jump otherwise.
                case RoleActions.slidejiasu://滑轨加速
                    {
                        _moveVec.y = 0;
                        _moveVec.x = 0;
                        _moveVec.z = jumpSpeed.z * timedelay;

                        RoleMove(_moveVec);

                        if (this._jiasubuffTime <= 0 && (_lastState == RoleActions.left_climb || this._lastState == RoleActions.right_climb))
                        {
                            nowState = _lastState;
                        }
                        else
                        {
                            nowState = RoleActions.jump;
                            Debug.Log("RoleActions.jump2");
                        }

                        break;
                    }
                case RoleActions.surmount://空中跨越
                    {
                        
                            _disy = jumpSpeed.y - g * timedelay;
                            jumpSpeed.y = _disy;
                            _moveVec.x = jumpSpeed.x * timedelay;
                            _moveVec.y = _disy * timedelay;
                            _moveVec.z = jumpSpeed.z * timedelay;

                            RoleMove(_moveVec);
                        
                       
                        

                        break;
                    }
                // Finishes a climb by rising at 100/30 units per second until the runner reaches
                // the surface top; the climbend hand-off then snaps y to the top. Example: a 0.03
                // s frame rises 0.1.
                case RoleActions.playPalouAction:
                    {
                        if (_nowselectVec != Vector3.zero)
                        {
                            if(this.transform.position.y< _nowselectVec.y)
                            {
                                _moveVec.x = 0 ;
                                _moveVec.y = 100f / 30f * timedelay;
                                _moveVec.z = 0;
                                RoleMove(_moveVec);
                            }

                        }
                    }
                    break;
            }

	        //处理非上跳方式移动
	        if (_nowselectVec != Vector3.zero)
            {
		        // With no contact, a runner or slider whose z has reached the surface point's z
		        // (forward is negative z) jumps off the edge. A negative drift gives right_jump, a
		        // positive drift left_jump and no drift a straight jump.
		        if (nowState == RoleActions.run || nowState == RoleActions.downSlide)
                {
			        if (!_isColliding)
                    {
				        if (this.transform.position.z <= _nowselectVec.z)
                        {
					        if (_changeMoveX < 0)
                            {
						        nowState = RoleActions.right_jump;
					        }
                            else if (_changeMoveX > 0)
                            {
						        nowState = RoleActions.left_jump;
					        }
                            else
                            {
						        nowState = RoleActions.jump;
					        }
				        }
			        }
			        
		        }
	        }

	        //处理掉落
	        if (this.transform.position.y < MapManager.Instance.diePosY)
            {
		        // Respawns at the last building touched, or at the start position if none has been
		        // recorded, and then resumes running.
		        if (_nowscenename == "" || _nowbuildname == "")
                {
			        this.transform.position = _initPosVec;
                }
                else
                {
			        this.transform.position = MapManager.getMe().getPosVecbyScene(_nowscenename, _nowbuildname);
		        }

		        this.nowState = RoleActions.run;
	        }

	        // Once past the win line, wingame switches to the ending countdown, and from the next
	        // frame on this block is not reached again.
	        if (this.transform.position.z < MapManager.Instance.gamewinPosZ)
            {
		        //游戏赢
		        wingame();
	        }

            if (_isActionNums)
            {
                if (this._isneedactionnum > 0)
                {
                    // normalizedTime on layer 0 reaches 1 when the animation has played once, the
                    // threshold used by every state that sets _isneedactionnum.
                    if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= this._isneedactionnum)
                    {
                        switch (_nowActionName)
                        {
                            // Jump and vault animations hand over to the in-air loop; huachan and
                            // climbend hand over to running with y snapped to the surface top;
                            // landing animations only switch the animation back to run.
                            case RoleActions.datiao1:
                            case RoleActions.datiao2:
                            case RoleActions.kualan:
                            case RoleActions.rightjump:
                            case RoleActions.leftjump:
                            case RoleActions.jump:
                                _isActionNums = false;

                                setAction(RoleActions.kongzhong);
                                break;
                            case RoleActions.huachan:
                            case RoleActions.climbend:
                                this._isActionNums = false;
                                setAction(RoleActions.run);
                                this.nowState = RoleActions.run;
                                Vector3 tempV3 = this.transform.position;
                                tempV3.y = this._nowselectVec.y;
                                this.transform.position = tempV3;
                                break;
                            case RoleActions.luodi1:
                            case RoleActions.luodi2:
                                this._isActionNums = false;
                                setAction(RoleActions.run);
                                break;
                                    
                        }
                    }

                }
                else
                {
                    // Time-based hand-off, reached only from playPalouAction, which sets a
                    // threshold of 0 and a 0.3 s timer.
                    if (this._needactiontime != 0)
                    {
                        if (this._moveTime > _needactiontime)
                        {
                            switch (_nowActionName)
                            {
                                case RoleActions.datiao1:
                                case RoleActions.datiao2:
                                case RoleActions.rightjump:
                                case RoleActions.leftjump:
                                case RoleActions.jump:
                                    _isActionNums = false;

                                    setAction(RoleActions.kongzhong);
                                    this._changeMoveX = 0;
                                    break;
                                case RoleActions.kualan:
                                    this._isActionNums = false;
                                    setAction(RoleActions.kongzhong);
                                    break;
                                    case RoleActions.huachan:
                                    case RoleActions.climbend:
                                    this._isActionNums = false;
                                    setAction(RoleActions.run);
                                    this.nowState = RoleActions.run;
                                    Vector3 tempV3 = this.transform.position;
                                    tempV3.y = this._nowselectVec.y;
                                    this.transform.position = tempV3;
                                    break;
                            }
                        }
                    }
                }
            }

           
            // The multiplier returns to one once the boost time is used up, and is then reset
            // again on every later frame.
            if (_jiasubuffTime > 0)
            {
                _jiasubuffTime -= timedelay;
            }
            else
            {
                _beishuVec.x = 1;
                _beishuVec.y = 1;
                _beishuVec.z = 1;

                _isShuangbeijiasu = false;
            }

            // Timer that wraps to zero every half second while a straight climb is active.
            if (this.iscanzhendong)
            {
                this.zhendongtime += timedelay;
                if (this.zhendongtime >= 0.5f)
                {
                    this.zhendongtime = 0;
                }
            }
        }
        else
        {
            // During the ending phase, runs until _endAnimTime (1 s) has passed since wingame and
            // then calls endGame, which stops Update for good.
            if (_ending)
            {
                float timedelay = Time.deltaTime;

                this._moveTime += timedelay;

                if (this._moveTime >= this._endAnimTime)
                {
                    endGame();
                }
                else
                {

                    _endAnimSpeed1.x = _endAnimSpeed.x * timedelay;
                    _endAnimSpeed1.y = _endAnimSpeed.y * timedelay;
                    _endAnimSpeed1.z = _endAnimSpeed.z * timedelay;
                }

            }
       
        }
    }

    /// <summary>
    /// Moves the transform directly, bypassing the Rigidbody's velocity.
    /// </summary>
    private void RoleMove(Vector3 movedir)
    {
        this.transform.position += movedir;
    }

    /// <summary>
    /// Restarts the animator state whose name matches the enum name from time 0, so the hand-off
    /// checks measure from the start; climbend and the two landing animations play at 1.5 speed.
    /// </summary>
    public void setAction(RoleActions actionName)
    {
        _nowActionName = actionName;
        if (_animator)
        {
            if (_nowActionName == RoleActions.climbend || _nowActionName == RoleActions.luodi1 || _nowActionName == RoleActions.luodi2)
            {
                _animator.speed = 1.5f;
            }
            else
            {
                _animator.speed = 1f;
            }
           

            _animator.Play(actionName.ToString(), 0, 0.0f);
        }
       
    }

    /// <summary>
    /// Maps a sideways value to a jump: positive gives right_jump, negative left_jump and zero a
    /// straight jump, the opposite of the mapping used for running off an edge in Update.
    /// </summary>
    private void setJumpState(float value)
    {
        if (value > 0)
        {
            nowState = RoleActions.right_jump;
        }
        else if (value < 0)
        {
            nowState = RoleActions.left_jump;
        }
        else
        {
            nowState = RoleActions.jump;
        }
    }

    /// <summary>
    /// Setting the current state again does nothing, except that jiasuJump always goes through, so
    /// a second jump panel restarts the boost. Each accepted change records the previous state,
    /// resets _moveTime and the climb timer flag, turns the trails on, and then loads the animation
    /// and velocity for the new state.
    /// </summary>
    public RoleActions nowState
    {
        get
        {
            return _nowState;
        }
        set
        {
          

            if (_nowState != value || _lastState == RoleActions.jiasuJump || _nowState == RoleActions.jiasuJump)
            {
                _lastState = this._nowState;

                _nowState = value;

                this._moveTime = 0;


                this.iscanzhendong = false;
                

                changeTrailState(true);


                switch (_nowState)
                {
                    case RoleActions.stand:
                        _isActionNums = false;
                        setAction(RoleActions.stand);
                        break;
                    case RoleActions.run:
                        // Coming down from a jump plays one of two landing animations at random;
                        // after one play the hand-off in Update switches the animation back to
                        // run.
                        if (_lastState == RoleActions.jump || this._lastState == RoleActions.left_jump || this._lastState == RoleActions.right_jump)
                        {
                            this._isActionNums = true;
                            this._isneedactionnum = 1;
                            if (UnityEngine.Random.Range(0, 100) < 50)
                            {
                                setAction(RoleActions.luodi1);
                            }
                            else
                            {
                                setAction(RoleActions.luodi2);
                            }

                        }
                        else
                        {
                            _isActionNums = false;
                            setAction(RoleActions.run);
                        }
                        break;
                    // Straight climb: only vertical speed, at upclimb; trails are hidden while
                    // climbing.
                    case RoleActions.Climb:
                        jumpSpeed.x = 0;
                        jumpSpeed.y = this.upclimb;
                        jumpSpeed.z = 0;

                        this._isActionNums = false;
                        setAction(RoleActions.paqiang);

                        this.iscanzhendong = true;

                        this.zhendongtime = 0;

                        changeTrailState(false);
                        
                        break;
                    case RoleActions.lockclimb:
                        jumpSpeed.x = 0;
                        jumpSpeed.y = this.upclimb;
                        jumpSpeed.z = 0;

                        this._isActionNums = false;
                        setAction(RoleActions.paqiang);

                        this.iscanzhendong = true;

                        this.zhendongtime = 0;

                        changeTrailState(false);

                        break;

                    // Both wall slides take y and z from slideclimb and have no sideways speed;
                    // only the animation differs.
                    case RoleActions.left_climb:
                       
                        jumpSpeed.x = 0;
                        jumpSpeed.y = this.slideclimb.y;
                        jumpSpeed.z = this.slideclimb.z;

                        this._isActionNums = false;
                        setAction(RoleActions.paoqiangleft);
                        changeTrailState(false);
                        
                        break;
                    case RoleActions.right_climb:
                        jumpSpeed.x = 0;
                        jumpSpeed.y = this.slideclimb.y;
                        jumpSpeed.z = this.slideclimb.z;

                        this._isActionNums = false;
                        setAction(RoleActions.paoqiangright);
                        changeTrailState(false);
                      

                        break;

                    // Starts the jump animation and loads frontjump; after one play the hand-off
                    // switches to the in-air loop.
                    case RoleActions.jump:
                        setAction(RoleActions.jump);
                        this._isActionNums = true;
                        this._isneedactionnum = 1;
                        jumpSpeed.x = this.frontjump.x;
                        jumpSpeed.y = this.frontjump.y;
                        jumpSpeed.z = this.frontjump.z;
                        break;
                    case RoleActions.left_jump:
                        jumpSpeed.x = this.leftjump.x;
                        jumpSpeed.y = this.leftjump.y;
                        jumpSpeed.z = this.leftjump.z;

                        this._isActionNums = true;
                        this._isneedactionnum = 1;
                        setAction(RoleActions.leftjump);
                        break;
                    case RoleActions.right_jump:
                        jumpSpeed.x = this.rightjump.x;
                        jumpSpeed.y = this.rightjump.y;
                        jumpSpeed.z = this.rightjump.z;

                        this._isActionNums = true;
                        this._isneedactionnum = 1;
                        setAction(RoleActions.rightjump);
                        break;
                    // Boost jump from the panel_jump config entry. The multiplier is squared if a
                    // boost is still running, and buffz is applied again on top of it for z.
                    // Example: base z -8, buffz 1.5 and no active boost give -8 × 1.5 × 1.5 = -18;
                    // with a boost active it is -8 × 1.5 × 2.25 = -27.
                    case RoleActions.jiasuJump:
                        {
                            BuildCFG tempCfg = BuildCFG.dict["panel_jump"];

                            if (this._jiasubuffTime > 0)
                            {
                                _beishuVec.x = 1;
                                _beishuVec.y = 1;
                                _beishuVec.z = tempCfg.buffz* tempCfg.buffz;

                                _isShuangbeijiasu = true;
                            }
                            else
                            {
                                _beishuVec.x = 1;
                                _beishuVec.y = 1;
                                _beishuVec.z = tempCfg.buffz;
                            }

                            // The boost time is refreshed only after the check above has seen the
                            // old value.
                            this._jiasubuffTime = tempCfg.time;
                            jumpSpeed.x = tempCfg.buffx * _beishuVec.x;
                            jumpSpeed.y = tempCfg.buffy;
                            jumpSpeed.z = _speedMoveV3.z * tempCfg.buffz * _beishuVec.z;

                            this._isActionNums = true;
                            this._isneedactionnum = 1;
                            if (UnityEngine.Random.Range(0, 100) < 50)
                            {
                                setAction(RoleActions.datiao1);
                            }
                            else
                            {
                                setAction(RoleActions.datiao2);
                            }
                          

                            playspeedSound();
                        }
                        break;
                    // Slide panel: same stacking rule as the boost jump, using the panel_downslip
                    // entry, with the huachan animation handing over to run after one play.
                    case RoleActions.downSlide:
                        {
                            BuildCFG tempCfg = BuildCFG.dict["panel_downslip"];
                            if (this._jiasubuffTime > 0)
                            {
                                _beishuVec.x = 1;
                                _beishuVec.y = 1;
                                _beishuVec.z = tempCfg.buffz * tempCfg.buffz;

                                _isShuangbeijiasu = true;
                            }
                            else
                            {
                                _beishuVec.x = 1;
                                _beishuVec.y = 1;
                                _beishuVec.z = tempCfg.buffz;
                            }

                            this._jiasubuffTime = tempCfg.time;
                            jumpSpeed.x = tempCfg.buffx* _beishuVec.x;
                            jumpSpeed.y = tempCfg.buffy * _beishuVec.y;
                            jumpSpeed.z = _speedMoveV3.z * tempCfg.buffz * _beishuVec.z;


                            this._isActionNums = true;
                            this._isneedactionnum = 1;
                            setAction(RoleActions.huachan);
                            playspeedSound();
                        }
                        break;
                    // Side-jump box: same stacking rule, using the box_sidejump entry; it keeps
                    // the current animation, since Update leaves this state after one frame.
                    case RoleActions.slidejiasu://滑轨加速
                        {
                            BuildCFG tempCfg = BuildCFG.dict["box_sidejump"];
                            if (this._jiasubuffTime > 0)
                            {
                                _beishuVec.x = 1;
                                _beishuVec.y = 1;
                                _beishuVec.z = tempCfg.buffz * tempCfg.buffz;

                                _isShuangbeijiasu = true;
                            }
                            else
                            {
                                _beishuVec.x = 1;
                                _beishuVec.y = 1;
                                _beishuVec.z = tempCfg.buffz;
                            }

                            this._jiasubuffTime = tempCfg.time;
                            jumpSpeed.x = tempCfg.buffx * _beishuVec.x;
                            jumpSpeed.y = tempCfg.buffy * _beishuVec.y;
                            jumpSpeed.z = _speedMoveV3.z * tempCfg.buffz * _beishuVec.z;

                            this._isActionNums = false;

                            playspeedSound();
                        }
                        break;
                    // Vault box: same stacking rule, using the box_Surmount entry, with an extra
                    // 0.5 of upward speed.
                    case RoleActions.surmount://空中跨越
                        {
                            BuildCFG tempCfg = BuildCFG.dict["box_Surmount"];
                            if (this._jiasubuffTime > 0)
                            {
                                _beishuVec.x = 1;
                                _beishuVec.y = 1;
                                _beishuVec.z = tempCfg.buffz * tempCfg.buffz;

                                _isShuangbeijiasu = true;
                            }
                            else
                            {
                                _beishuVec.x = 1;
                                _beishuVec.y = 1;
                                _beishuVec.z = tempCfg.buffz;
                            }

                            this._jiasubuffTime = tempCfg.time;
                            jumpSpeed.x = tempCfg.buffx * _beishuVec.x;
                            jumpSpeed.y = (tempCfg.buffy+0.5f)* _beishuVec.y;
                            jumpSpeed.z = _speedMoveV3.z * tempCfg.buffz * _beishuVec.z;

                            this._isActionNums = true;
                            this._isneedactionnum = 1;
                            this.setAction(RoleActions.kualan);
                        }
                        break;
                    // Climb end: uses the 0.3 s timer instead of animation progress, and _moveTime
                    // is zeroed for that timer.
                    case RoleActions.playPalouAction:
                        {
                            _isActionNums = true;
                            this._isneedactionnum = 0;
                            this._needactiontime = 0.3f;
                            this._moveTime = 0;

                            this.setAction(RoleActions.climbend);
                        }
                        break;
                }
            }

        }
    }

    //改变拖尾火焰状态
    void changeTrailState(bool bo)
    {
        if (_lefttrail&&_righttrail)
        {
            if (_lefttrail.activeInHierarchy!=bo)
            {
                _lefttrail.SetActive(bo);
                _righttrail.SetActive(bo);
            }
        }
    }

    /// <summary>
    /// Serves both as the EndGame event handler and as the end of the ending countdown: it shows
    /// the trails, marks the role as ended and stops all further movement.
    /// </summary>
    private void endGame(object obj=null)
    {
        _lefttrail.gameObject.SetActive(true);
        _righttrail.gameObject.SetActive(true);
        this._nowRoleState = RoleState.end;

        this._ending = false;

        this._isCanMove = false;
    }

    /// <summary>
    /// Marks the role as ended but starts the ending countdown, plays the in-air animation, and
    /// adds one to the NPC finish count; because of the end state and the movement gate it fires
    /// once per run.
    /// </summary>
    private void wingame()
    {
        this._nowRoleState = RoleState.end;

        this._moveTime = 0;

        this._isCanMove = false;

        this._ending = true;

        this.setAction(RoleActions.kongzhong);

        MapManager.getMe().EndGameNPCLength += 1;
    }

    public void setnowSelectVec(Vector3 pos)
    {
        this._nowselectVec = pos;
    }
    /// <summary>
    /// Reacts to a new contact by collider name and contact normal. Building, Scaffolding and
    /// irongauze surfaces record the respawn point and surface top, then pick run, climb, a
    /// sideways lock or a wall slide from the normal; jump panels, slide panels and boxes start
    /// their own states. Colliders named SliderBoost or containing "npc" are ignored.
    /// </summary>
    private void jisuanCollision(Vector3 normal, Transform target,Vector3 collpoint)
    {
        if (target.name == "SliderBoost" || target.name.IndexOf("npc")!=-1)
        {
            return;
        }


        _nowCollTargetName = target.name;

        _normalizeVec = normal.normalized;

        if (_nowCollTargetName.IndexOf("build") != -1 || _nowCollTargetName.IndexOf("Scaffolding")!=-1||_nowCollTargetName.IndexOf("irongauze") != -1)
        {

            if (_nowCollTargetName.IndexOf("build") != -1)
            {
                _nowbuildname = _nowCollTargetName;
                _nowscenename = target.parent.parent.name;
            }

            // irongauze colliders sit one level deeper in the hierarchy, so the lookup uses their
            // parent's name and the great-grandparent's name as the scene.
            if (_nowCollTargetName.IndexOf("irongauze") != -1)
            {
                this._nowselectVec = MapManager.getMe().getPosVecbyScene(target.parent.parent.parent.name, target.parent.name );
            }
            else
            {
                this._nowselectVec = MapManager.getMe().getPosVecbyScene(target.parent.parent.name, _nowCollTargetName );
            }

            // A normal exactly along +z while less than 0.2 below the surface top snaps the runner
            // onto the top and keeps it running; lower down it starts a climb toward that top.
            // Example: top at y 5 and runner at 4.9 gives 4.9 > 4.8, so the runner snaps.
            if (_normalizeVec.z == 1)
            {
                if(this.transform.position.y>this._nowselectVec.y-0.2)
                {
                    this.transform.position = new Vector3(this.transform.position.x, this._nowselectVec.y, this.transform.position.z);
                    this.nowState = RoleActions.run;
                }
                else
                {
                    nowState = RoleActions.Climb;
                    this._shangpaVec = this._nowselectVec;
                }
                
            }
            else if (_normalizeVec.y == 1 || _normalizeVec.y == -1)
            {
                Vector3 temp = this.transform.position;
                temp.z = collpoint.z + 0.2f;

                this.transform.position = temp;
                nowState = RoleActions.run;

			}
            else if (_normalizeVec.x == -1)
            {
                if (nowState == RoleActions.run)
                {
                    _lockxstate = 2;
                }
                else if (nowState == RoleActions.Climb)
                {
                    _lockxstate = 2;
                }
                else
               {
                    nowState = RoleActions.left_climb;
                }
                
            }
            else if (_normalizeVec.x == 1)
            {
                if (nowState == RoleActions.run)
                {
                    _lockxstate = 1;
                }
                else if (nowState == RoleActions.Climb)
                {
                    _lockxstate = 1;
                }
                else
                {
                    nowState = RoleActions.right_climb;
                }
               
            }
            else if (_normalizeVec.z != 1)
            {
                nowState = RoleActions.lockclimb;

                this._shangpaVec = this._nowselectVec;
            }
        }
        else if (_nowCollTargetName.IndexOf("panel_jump") != -1)
        {
            nowState = RoleActions.jiasuJump;
        }
        else if (_nowCollTargetName.IndexOf("panel_downslip") != -1)
        {
            nowState = RoleActions.downSlide;
        }
        else if (_nowCollTargetName.IndexOf("box_Board") != -1 && nowState != RoleActions.downSlide)
        {
            if (_normalizeVec.z == -1)
            {
                nowState = RoleActions.Climb;

                this._shangpaVec = this._nowselectVec;
            }
         
        }
        else if (_nowCollTargetName.IndexOf("box_sidejump") != -1)
        {
            nowState = RoleActions.slidejiasu;
        }
        else if (_nowCollTargetName.IndexOf("box_Surmount") != -1)
        {
            nowState = RoleActions.surmount;
        }
        else if (_nowCollTargetName.IndexOf("irongauze") != -1)//处理蹦极 Surmount
        {
            nowState = RoleActions.Climb;

            this._shangpaVec = this._nowselectVec;
        }
    }
    private float _changeMoveX = 0;

    /// <summary>
    /// 校验碰撞结束
    /// </summary>
    private void checkendColl(Vector3 normal, Transform target)
    {
        if (target.name == "SliderBoost" || target.name.IndexOf("npc") != -1)
        {
            return;
        }

        if (this.isforceJump)
        {
            this.isforceJump = false;
            return;
        }

        if (_lockxstate != 0)
        {
            _lockxstate = 0;
            return;
        }

        if (_nowCollTargetName != target.name)
        {
            return;
        }

        if (target.name.IndexOf("panel_jump") != -1)
        {
            return;
        }
        
        switch (nowState)
        {
            // Leaving a board while climbing jumps in the drift direction, or straight up with no
            // drift; other climb surfaces jump only when there is drift, and otherwise the climb
            // continues.
            case RoleActions.Climb:
            case RoleActions.lockclimb:
                if (_nowCollTargetName.IndexOf("box_Board") != -1)
                {
                    setJumpState(this._changeMoveX);
                }
                else
                {
                    if (_changeMoveX < 0)
                    {
                        nowState = RoleActions.right_jump;
                    }
                    else if (_changeMoveX > 0)
                    {
                        nowState = RoleActions.left_jump;
                    }
                }
             
                break;
            case RoleActions.left_climb:
            case RoleActions.right_climb:
                setJumpState(_changeMoveX);
                break;
            // Running off a surface becomes a jump in the drift direction.
            case RoleActions.run:
		        setJumpState(_changeMoveX);
		        break;
            // Uses the base sideways velocity to choose the jump direction.
            case RoleActions.xshunyi:
                setJumpState(this._speedMoveV3.x);
                break;
            // Airborne and boosted states keep going when contact ends; they are changed only by
            // the next contact.
            case RoleActions.jump:
            case RoleActions.Freefalling:
            case RoleActions.left_jump:
            case RoleActions.right_jump:
            case RoleActions.jiasuJump:
            case RoleActions.downSlide:
            case RoleActions.slidejiasu:
            case RoleActions.surmount:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only the first contact point is passed on, so its normal alone decides the reaction.
    /// </summary>
    public void OnCollisionEnter(Collision collision)
    {
       
        if (collision==null|| collision.contacts==null || collision.contacts.Length == 0)
        {
            return;
        }

       
        if (collision.collider != null)
        {
            ContactPoint contact = collision.contacts[0];

            jisuanCollision(contact.normal, collision.collider.transform, contact.point);
        }

    }

    //碰撞中

    public void OnCollisionStay(Collision collision)
    {
      
        if (collision != null && collision.contacts != null && collision.contacts.Length != 0 && collision.collider != null)
        {
          
            _isColliding = true;
            ContactPoint contact = collision.contacts[0];

            Transform target = collision.collider.transform;

            string target_name = target.name;

            if (target_name != "SliderBoost" && target_name.IndexOf("npc") == -1)
            {
                _nowCollTargetName = target.name;
            }

            if (_nowCollTargetName.IndexOf("build") != -1 || _nowCollTargetName.IndexOf("Scaffolding")!=-1||_nowCollTargetName.IndexOf("irongauze") != -1)
            {
                if (_nowCollTargetName.IndexOf("build") != -1)
                {
                    _nowbuildname = _nowCollTargetName;
                    _nowscenename = target.parent.parent.name;
                }

                if (_nowCollTargetName.IndexOf("irongauze") != -1)
                {
                    this._nowselectVec = MapManager.getMe().getPosVecbyScene(target.parent.parent.parent.name, target.parent.name );
                }
                else
                {
                    this._nowselectVec = MapManager.getMe().getPosVecbyScene(target.parent.parent.name, _nowCollTargetName );
                }
            }

        }
    }

    /// <summary>
    /// Clears the colliding flag first, so the edge-jump check can fire from the next frame on.
    /// </summary>
    public void OnCollisionExit(Collision collision)
    {
        _isColliding = false;

        if (collision == null)
        {
            return;
        }


        // When the exit still has contact points, the first one is used directly.
        if (collision.contacts != null && collision.contacts.Length != 0 && collision.collider != null)
        {
            ContactPoint contact = collision.contacts[0];

            checkendColl(contact.normal, collision.collider.transform);
        }
        else
        {
            // With no contact points, an x-only normal is built from the two positions. The exit
            // is handled if the runner moved in z in the last frame, or if it was climbing and is
            // still more than one unit below the climb target.
            Vector3 normal = new Vector3(this.transform.position.x - collision.collider.transform.position.x, 0, 0);

            normal = normal.normalized;

            if (_moveVec.z != 0)
            {
                checkendColl(normal, collision.collider.transform);
            }
            else if (_moveVec.z == 0 && this.transform.position.y + 1 < _shangpaVec.y)
            {
                checkendColl(normal, collision.collider.transform);
            }

        }
        
    }

    private void playspeedSound()
    {
    }

    public Vector3 getPosition()
    {
        return this.transform.position;
    }

    /// <summary>
    /// Returns the role state constant, begin or end, as a float.
    /// </summary>
    public float getNowstate()
    {
        return this._nowRoleState;
    }

	/// <summary>
	/// Removes the EndGame handler added in Awake, so the event no longer calls a destroyed runner.
	/// </summary>
	void OnDestroy()
	{
        EventManager.GameOff(EventType.EndGame, endGame);
    }
}
/// <summary>
/// Integer role-state values stored in _nowRoleState and returned by getNowstate.
/// </summary>
public class RoleState
{
	public const int begin = 1;
	public const int end = 2;

}
