/*
 * Drives the player character with a hand-written state machine: each frame Update reads drag
 * input, probes with short raycasts, then moves the transform directly by a displacement chosen
 * from nowState, and afterwards handles falling, winning, animation completion, boost timers and
 * vibration. States are entered only through the nowState setter, which sets up jumpSpeed, boost
 * multipliers, sounds and animations. Collision callbacks and RayDetect pass contacts to
 * jisuanCollision and checkendColl, which pick the next state from name substrings of the other
 * object and from the contact normal. Awake needs MapManager.Instance.MainRoleInfo and the GameCFG
 * entries to be ready, and nothing moves until startRun enables movement.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class MainRoleController : MonoBehaviour
{
    /// <summary>
    /// Base running velocity per second; run movement reads only z (times the boost multiplier),
    /// while the xshunyi state also reads x. startRun sets z to the role's movespeed, or twice that
    /// for ten seconds.
    /// </summary>
    Vector3 _speedMoveV3 = Vector3.zero;

    /// <summary>
    /// Screen position where the current mouse or touch press began; it is reset to zero on
    /// release, and only its x is compared with the live pointer.
    /// </summary>
    Vector3 StartmousePosition = Vector3.zero;
    /// <summary>
    /// Gates every per-frame step in Update; startRun sets it and wingame clears it, after which
    /// only the ending timer runs.
    /// </summary>
    private bool _isCanMove;//控制角色是否能动
    private RoleActions _nowState;//当前角色动作
    private RoleVO _roleVO;
    private Animator _animator;
    Rigidbody _rigidbody;
    /// <summary>
    /// Gravity in units per second squared, subtracted from jumpSpeed.y each frame in the ballistic
    /// states (jump, left_jump, right_jump, jiasuJump, surmount).
    /// </summary>
    public float g = 10;
    /// <summary>
    /// Child trail objects found by name in Awake; changeTrailState shows or hides both together,
    /// and OnDestroy reactivates them.
    /// </summary>
    GameObject _lefttrail;
    GameObject _righttrail;
    /// <summary>
    /// Respawn point used when the character falls and no building has been touched since startRun.
    /// </summary>
    Vector3 _initPosVec;//初始的坐标

    /// <summary>
    /// 初始化加载资源
    /// </summary>
    public void Awake()
    {
        // The Rigidbody is fetched, but movement below writes transform.position directly instead
        // of using physics velocity.
        _animator = GetComponent<Animator>();
        _rigidbody=GetComponent<Rigidbody>();
      
        _speedMoveV3 = Vector3.zero;//设置为0
        // MapManager.Instance must already exist when this component wakes, or this line throws.
        _roleVO = MapManager.Instance.MainRoleInfo;//获取对应ID的唯一角色实体

        // Without includeInactive, GetComponentsInChildren skips inactive objects, so both trails
        // must be active when Awake runs.
        TrailBase[] trails = transform.GetComponentsInChildren<TrailBase>();

        for (int i = 0; i < trails.Length; i++)
        {
            // Only the first TrailBase with each name is kept; later duplicates are ignored.
            if (trails[i].name == "lefttrail" && _lefttrail == null)
            {
                _lefttrail = trails[i].gameObject;
            }
            else if (trails[i].name == "righttrail" && _righttrail == null)
            {
                _righttrail = trails[i].gameObject;
            }
        }
        // The GameObject's name must be an integer string, otherwise int.Parse throws; the number
        // selects which trail variant is shown.
        int roleId = int.Parse(gameObject.name);

        // Exactly one child of each trail stays active, chosen by the role id modulo the child
        // count; for example id 7 with 3 children activates child 1 and disables children 0 and 2.
        // Both trails must exist and have at least one child, or this throws.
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

        // Config entries 4 and 5 are parsed with the invariant culture, so a value like "1.5"
        // reads the same under any device locale; Abs keeps only the magnitude because ChangeMoveX
        // supplies the sign from the drag direction.
        _huadongSpeedX = Mathf.Abs(float.Parse(GameCFG.dict[4].value, CultureInfo.InvariantCulture));
        _huadongClimbSpeedX = Mathf.Abs(float.Parse(GameCFG.dict[5].value, CultureInfo.InvariantCulture));
    }
    private void LateUpdate()
    {
       
    }
    /// <summary>
    /// 开始跑步
    /// </summary>
    public void startRun()
    {
        g = _roleVO.roleCfg.gravity;
        if (g ==0)
        {
            g = 10;
        }
        g = 10;

        // Clears boost multiplier, boost timer, stacking flag and ending flag left from any
        // previous run before the state is reset.
        _beishuVec = Vector3.one;
        _jiasubuffTime = 0;
        _isShuangbeijiasu = false;
        _lastjiasuState = RoleActions.Idle;
        _ending = false;

        _changeMoveX = 0;
        _initPosVec = transform.position;//初始的坐标
        // Empty building and scene names make a fall respawn at _initPosVec until a building
        // collision records a place.
        _nowbuildname = "";
        _nowscenename = "";

        // Going through the setter runs the run-state entry, which plays the run animation (or a
        // landing clip if the previous state was a jump).
        nowState = RoleActions.run;

        // IsAddSpeed is a one-shot flag on GameController: it is consumed here, the z speed
        // doubles, and IEStopAddSpeed halves it again ten seconds later.
        if (GameController.GetMe().IsAddSpeed)
        {
            GameController.GetMe().IsAddSpeed = false;
            _speedMoveV3 = new Vector3(0, 0, _roleVO.movespeed * 2);
            StartCoroutine(IEStopAddSpeed());
        }
        else
        {
            _speedMoveV3 = new Vector3(0, 0, _roleVO.movespeed);
        }
        _isCanMove = true;
    }

    /// <summary>
    /// Halves whatever z speed is current after ten seconds, e.g. a doubled 2 × 5 = 10 returns to
    /// 5.
    /// </summary>
    IEnumerator IEStopAddSpeed()
    {
        yield return new WaitForSeconds(10);
        _speedMoveV3 = new Vector3(0, 0, _speedMoveV3.z / 2);
    }

    /// <summary>
    /// 左右移动
    /// </summary>
    private void ChangeMoveX()
    {
        // A press records the anchor point and clears lateral speed; a release clears both again,
        // so lateral motion lasts only while the pointer is held.
        if (Input.GetMouseButtonDown(0))
        {
            m_IsChangeX = true;
            _changeMoveX = 0;
            StartmousePosition = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            m_IsChangeX = false;
            _changeMoveX = 0;
            StartmousePosition = Vector3.zero;
        }
        // While held, only the sign of the horizontal offset from the press point matters, not its
        // size: pressing at x = 300 and dragging to x = 420 gives +120, which yields the negative
        // lateral speeds. No offset yields zero and stops sideways motion. Update calls this every
        // moving frame, so the speed follows the pointer continuously.
        if (m_IsChangeX)
        {
            if (Input.GetMouseButton(0))
            {
                float x = Input.mousePosition.x -StartmousePosition.x;
                float _value = 0;
                float _value1 =0;
                if (x > 0)
                {
                    _value = -_huadongSpeedX;
                    _value1 = -_huadongClimbSpeedX;
                }else if (x < 0)
                {
                    _value = _huadongSpeedX;
                    _value1 = _huadongClimbSpeedX;
                }
                joyStickChange(_value,_value1);
            }
        }
    }
    /// <summary>
    /// 左右位移设置速度
    /// </summary>
    public void joyStickChange(float value,float value1)
    {
        // Running uses the run lateral speed and the three climb states use the climb speed; in
        // any other state _changeMoveX keeps its previous value.
        if (nowState == RoleActions.run)
            _changeMoveX = value;
        else if (nowState == RoleActions.Climb|| nowState == RoleActions.left_climb|| nowState == RoleActions.right_climb)
            _changeMoveX = value1;

        // Pushing away from the wall during a side climb turns into a jump off it; isforceJump
        // makes the next checkendColl return early so the wall contact ending does not pick
        // another state.
        if(nowState == RoleActions.left_climb)
        {
            if(_changeMoveX<0)
            {
                isforceJump = true;
                nowState = RoleActions.right_jump;
            }
        }else if(nowState == RoleActions.right_climb)
        {
            if(_changeMoveX>0)
            {
                isforceJump = true;
                nowState = RoleActions.left_jump;
            }
        }

        // Airborne, the run lateral speed replaces jumpSpeed.x directly. This also applies right
        // after a wall jump set above, so the x from the role's jump config is overwritten in the
        // same call.
        if (nowState == RoleActions.jump || nowState == RoleActions.left_jump || nowState == RoleActions.right_jump || nowState == RoleActions.jiasuJump)
        {
            jumpSpeed.x = value;
        }
    }

    /// <summary>
    /// 每帧按当前状态移动角色
    /// </summary>
    private void Update()
    {
        if (_isCanMove)
        {
            // Input is read first and RayDetect may change nowState, so the switch below already
            // acts on this frame's input and contacts.
            ChangeMoveX();
            float deltaTime = Time.deltaTime;
            _moveTime += deltaTime;
            RayDetect();
            switch (nowState)
            {
                // Run advances z by deltaTime × base z speed × boost multiplier; for example speed
                // 8, multiplier 1.5 and deltaTime 0.02 move 0.24 units.
                case RoleActions.run:
                    _moveVec.y = 0;
                    _moveVec.z = deltaTime * (_speedMoveV3.z * _beishuVec.z);
                    // _lockxstate 0 leaves lateral motion free; 1 blocks negative x and 2 blocks
                    // positive x while running. jisuanCollision sets 1 for a side normal of +1 and
                    // 2 for −1, and checkendColl clears it.
                    if (_lockxstate == 0)
                    {
                        _moveVec.x = _changeMoveX * deltaTime;
                    }
                    else if (_lockxstate == 1)
                    {
                        if (_changeMoveX < 0)
                        {
                            _moveVec.x = 0;
                        }
                        else
                        {
                            _moveVec.x = _changeMoveX * deltaTime;
                        }
                    }
                    else if (_lockxstate == 2)
                    {
                        if (_changeMoveX > 0)
                        {
                            _moveVec.x = 0;
                        }
                        else
                        {
                            _moveVec.x = _changeMoveX * deltaTime;
                        }
                    }
                    RoleMove(_moveVec);
                    break;
                // Climbing rises at jumpSpeed.y (set from upclimb on entry); here the lateral lock
                // blocks the opposite signs from the run case, 1 blocking positive and 2 blocking
                // negative x.
                case RoleActions.Climb://上爬
                    _moveVec.z = 0;
                    _moveVec.y = deltaTime * jumpSpeed.y;
                    if (_lockxstate == 1)
                    {
                        if (_changeMoveX > 0)
                        {
                            _moveVec.x = 0;
                        }
                        else
                        {
                            _moveVec.x = _changeMoveX * deltaTime;
                        }
                    }
                    else if (_lockxstate == 2)
                    {
                        if (_changeMoveX < 0)
                        {
                            _moveVec.x = 0;
                        }
                        else
                        {
                            _moveVec.x = _changeMoveX * deltaTime;
                        }
                    }
                    else
                    {
                        _moveVec.x = _changeMoveX * deltaTime;
                    }
                    RoleMove(_moveVec);
                    // Once the character is within one unit below the climb target's top, the
                    // climb-end state starts; the target recorded when the climb began takes
                    // priority over the currently touched one, and a zero vector means none.
                    if (_shangpaVec != Vector3.zero)
                    {
                        if (transform.position.y + 1 > _shangpaVec.y)
                        {
                            nowState = RoleActions.playPalouAction;
                        }
                    }
                    else if (_nowselectVec != Vector3.zero && transform.position.y + 1 > _nowselectVec.y)
                    {
                        nowState = RoleActions.playPalouAction;
                    }
                    break;
                // Locked climbing rises straight up with no lateral input.
                case RoleActions.lockclimb:
                    _moveVec.z = 0;
                    _moveVec.y = deltaTime * jumpSpeed.y;
                    _moveVec.x = 0;
                    RoleMove(_moveVec);
                    if (_shangpaVec != Vector3.zero)
                    {
                        if (transform.position.y + 1 > _shangpaVec.y)
                        {
                            nowState = RoleActions.playPalouAction;
                        }
                    }
                    else if (transform.position.y + 1 > _nowselectVec.y)
                    {
                        nowState = RoleActions.playPalouAction;
                        Debug.Log("爬墙动作结束播放");
                    }
                    break;
                // Velocity is reduced by gravity before it is used for displacement: y speed 6, g
                // 10 and deltaTime 0.02 give a new speed of 5.8 and a rise of 0.116 this frame.
                case RoleActions.jump:
                case RoleActions.right_jump:
                case RoleActions.left_jump:
                    _disy = jumpSpeed.y - g * deltaTime;
                    jumpSpeed.y = _disy;
                    _moveVec.x = jumpSpeed.x * deltaTime;
                    _moveVec.y = _disy * deltaTime;
                    _moveVec.z = jumpSpeed.z * deltaTime;
                    RoleMove(_moveVec);
                    break;
                // Same integration as a normal jump; the boost multiplier is already included in
                // jumpSpeed.z by the setter.
                case RoleActions.jiasuJump://加速起跳
                    _disy = jumpSpeed.y - g * deltaTime;
                    jumpSpeed.y = _disy;
                    _moveVec.x = jumpSpeed.x * deltaTime;
                    _moveVec.y = _disy * deltaTime;
                    _moveVec.z = jumpSpeed.z * deltaTime;
                    RoleMove(_moveVec);
                    break;
                // Side climbing moves along the wall at the slideclimb y and z speeds with no
                // gravity and no lateral motion.
                case RoleActions.left_climb:
                case RoleActions.right_climb:
                    _moveVec.z = deltaTime * jumpSpeed.z;
                    _moveVec.y = jumpSpeed.y * deltaTime;
                    _moveVec.x = 0;
                    RoleMove(_moveVec);
                    break;
                // _moveTime is reset on every state change, so this state lasts about 0.1 seconds
                // before returning to run; it leaves _moveVec.y at its previous value.
                case RoleActions.xshunyi:
                    _moveVec.z = deltaTime * _speedMoveV3.z;
                    _moveVec.x = _speedMoveV3.x * deltaTime;
                    RoleMove(_moveVec);
                    if (_moveTime > 0.1)
                    {
                        nowState = RoleActions.run;
                    }
                    break;
                // Sliding moves at the constant velocity set on entry, with no gravity.
                case RoleActions.downSlide://滑行
                    _moveVec.y = jumpSpeed.y * deltaTime;
                    _moveVec.x = jumpSpeed.x * deltaTime;
                    _moveVec.z = jumpSpeed.z * deltaTime;
                    RoleMove(_moveVec);
                    break;
                // This state lasts one frame: it moves once and leaves at once. Entering it has
                // just set the boost timer from config, so it returns to a side climb only if that
                // configured time is not positive; otherwise it jumps, and the jump entry replaces
                // jumpSpeed with the front-jump values.
                case RoleActions.slidejiasu:
                    _moveVec.y = 0;
                    _moveVec.x = 0;
                    _moveVec.z = jumpSpeed.z * deltaTime;
                    RoleMove(_moveVec);
                    if (_jiasubuffTime <= 0 && (_lastState == RoleActions.left_climb || _lastState == RoleActions.right_climb))
                    {
                        nowState = _lastState;
                    }
                    else
                    {
                        nowState = RoleActions.jump;
                        Debug.Log("RoleActions.jump2");
                    }
                    break;
                // Same ballistic motion as a jump; the setter added 0.5 to the configured upward
                // speed.
                case RoleActions.surmount://跨栏
                    _disy = jumpSpeed.y - g * deltaTime;
                    jumpSpeed.y = _disy;
                    _moveVec.x = jumpSpeed.x * deltaTime;
                    _moveVec.y = _disy * deltaTime;
                    _moveVec.z = jumpSpeed.z * deltaTime;
                    RoleMove(_moveVec);
                    break;
                // Climb end lifts the character at a fixed rate until it reaches the target top;
                // the 0.3-second action timer below then snaps it exactly onto the top and resumes
                // running.
                case RoleActions.playPalouAction:
                    if (_nowselectVec != Vector3.zero && transform.position.y < _nowselectVec.y)
                    {
                        _moveVec.x = 0;
                        _moveVec.y = 3.3333333f * deltaTime;
                        _moveVec.z = 0;
                        RoleMove(_moveVec);
                    }
                    break;
            }

            // Running or sliding with a target set, touching nothing and at or below the target's
            // z starts a jump whose direction follows the lateral input.
            if (_nowselectVec != Vector3.zero)
            {
                if (nowState == RoleActions.run || nowState == RoleActions.downSlide)
                {
                    if (!_isColliding && transform.position.z <= _nowselectVec.z)
                    {
                        setJumpState(_changeMoveX);
                    }
                }
            }

            // Falling below the map's death height respawns at the last recorded building, or at
            // the run start point if none is recorded. Forcing run does nothing in the setter when
            // the state is already run.
            if (transform.position.y < MapManager.Instance.diePosY)
            {//掉落后回到出生点
                if (_nowscenename == "" || _nowbuildname == "")
                {
                    transform.position = _initPosVec;
                }
                else
                {
                    transform.position = MapManager.getMe().getPosVecbyScene(_nowscenename, _nowbuildname);
                }
                nowState = RoleActions.run;
            }

            // Passing below the win z ends the game once; otherwise the current z updates the
            // progress bar.
            if (transform.position.z < MapManager.Instance.gamewinPosZ)
            {
                wingame();
            }
            else
            {
                MapManager.getMe().SetMainUIBar(transform.position.z);
            }

            // Action completion works in two modes: a positive count compares the layer-0
            // normalizedTime, where 1 means the clip has played once through, and a zero count
            // compares seconds in the state (_moveTime) with _needactiontime instead.
            if (_isActionNums)
            {
                if (_isneedactionnum > 0)
                {
                    if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= _isneedactionnum)
                    {
                        switch (_nowActionName)
                        {
                            // Jump-type clips hand over to the in-air clip after one full play;
                            // the movement state itself does not change here.
                            case RoleActions.datiao1:
                            case RoleActions.datiao2:
                            case RoleActions.kualan:
                            case RoleActions.rightjump:
                            case RoleActions.leftjump:
                            case RoleActions.jump:
                                _isActionNums = false;
                                setAction(RoleActions.kongzhong);
                                break;
                            // Slide and climb-end clips finish by snapping y to the target top and
                            // returning to run, so the character ends level with the surface.
                            case RoleActions.huachan:
                            case RoleActions.climbend:
                                Vector3 endpos = transform.position;
                                endpos.y = _nowselectVec.y;
                                transform.position = endpos;
                                _isActionNums = false;
                                setAction(RoleActions.run);
                                nowState = RoleActions.run;
                                Debug.Log("RoleActions.climbend" + endpos);
                                break;
                            // Landing clips only switch the animation back to run; the movement
                            // state is already run.
                            case RoleActions.luodi1:
                            case RoleActions.luodi2:
                                _isActionNums = false;
                                setAction(RoleActions.run);
                                break;
                        }
                    }
                }
                else if (_needactiontime != 0 && _moveTime > _needactiontime)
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
                            // Lateral speed is cleared after timed jump clips, so the character
                            // stops drifting sideways until the pointer moves again.
                            _changeMoveX = 0;
                            break;
                        case RoleActions.kualan:
                            _isActionNums = false;
                            setAction(RoleActions.kongzhong);
                            break;
                        case RoleActions.huachan:
                        case RoleActions.climbend:
                            _isActionNums = false;
                            Vector3 endpos = transform.position;
                            endpos.y = _nowselectVec.y;
                            transform.position = endpos;
                            setAction(RoleActions.run);
                            nowState = RoleActions.run;
                            break;
                    }
                }
            }

            // While the boost timer runs, the boost particles are kept on each frame, with the
            // second effect only when a boost was stacked. Once it expires, the multipliers return
            // to 1 and both effects are closed every frame.
            if (_jiasubuffTime > 0)
            {
                _jiasubuffTime -= deltaTime;
                MapManager.getMe().JiaSuLiZi();
                if (_isShuangbeijiasu)
                {
                    MapManager.getMe().JiaSuLiZi1();
                }
            }
            else
            {
                _beishuVec.x = 1f;
                _beishuVec.y = 1f;
                _beishuVec.z = 1f;
                _isShuangbeijiasu = false;
                MapManager.getMe().CloseJiaSuLiZi();
                MapManager.getMe().CloseJiaSuLiZi1();
            }

            // During Climb and lockclimb the device vibrates every 0.5 seconds, e.g. every 25
            // frames at deltaTime 0.02; any state change stops it.
            if (iscanzhendong)
            {
                zhendongtime += deltaTime;
                if (zhendongtime >= 0.5)
                {
                    zhendongtime = 0;
                    SoundManager.getMe().shock();
                }
            }
        }
        else if (_ending)
        {
            float deltaTime = Time.deltaTime;
            _moveTime += deltaTime;
            if (_moveTime >= _endAnimTime)
            {
                endGame();
                return;
            }
            _endAnimSpeed1.x = _endAnimSpeed.x * deltaTime;
            _endAnimSpeed1.y = _endAnimSpeed.y * deltaTime;
            _endAnimSpeed1.z = _endAnimSpeed.z * deltaTime;
        }
    }

    /// <summary>
    /// Lateral speed magnitude while running (config entry 4); the next field is the magnitude
    /// while climbing (entry 5).
    /// </summary>
    private float _huadongSpeedX;
    private float _huadongClimbSpeedX;
    /// <summary>
    /// True from a press until its release; ChangeMoveX updates lateral speed only while it is set.
    /// </summary>
    private bool m_IsChangeX;
    /// <summary>
    /// Animation last requested through setAction; the completion checks in Update choose what
    /// follows from it.
    /// </summary>
    private RoleActions _nowActionName;
    bool isPengzhuang = false;
    /// <summary>
    /// Displacement for the current frame, reused between frames: a component a state does not
    /// write keeps its last value.
    /// </summary>
    private Vector3 _moveVec=Vector3.zero;
    /// <summary>
    /// Velocity per second for airborne, climbing and sliding states, set when the state is
    /// entered; the ballistic states decay its y by gravity.
    /// </summary>
    private Vector3 jumpSpeed= Vector3.zero;
    /// <summary>
    /// Boost multiplier: 1 when idle, the config buffz during a boost, or buffz squared when a
    /// boost starts while another is active; run movement reads only its z.
    /// </summary>
    Vector3 _beishuVec = Vector3.one;
    float jumpHeight= 0;
    private float _disy = 0;
    /// <summary>
    /// State held before the most recent change; it decides the landing clip and the slidejiasu
    /// return target.
    /// </summary>
    private RoleActions _lastState;
    /// <summary>
    /// Seconds since the last state change (or since the win), used by timed transitions and the
    /// ending timer.
    /// </summary>
    private float _moveTime = 0;
    /// <summary>
    /// Set while an action clip must finish before another animation is chosen; the next two fields
    /// give the clip-play count or the time that marks completion.
    /// </summary>
    private bool _isActionNums = false;
    private float _isneedactionnum = 0;
    private float _needactiontime = 0;


    private RoleActions _lastjiasuState;

    /// <summary>
    /// Counts down in Update; if it is still positive when a new boost state is entered, the
    /// multiplier is squared and the stacking flag set.
    /// </summary>
    private float _jiasubuffTime = 0;//超越加速时间；


    /// <summary>
    /// Vibration is enabled only by the climb entries; the timer counts toward the next 0.5-second
    /// pulse.
    /// </summary>
    bool iscanzhendong = false;
    float zhendongtime = 0;

    bool _isShuangbeijiasu = false;//是否双倍速
    RoleActions LastState;
    /// <summary>
    /// True between the win and the end of the ending timer.
    /// </summary>
    bool _ending = false;

    /// <summary>
    /// Makes wingame act only the first time the win line is passed.
    /// </summary>
    bool IsWinGame;//游戏胜负

    /// <summary>
    /// Current lateral speed per second from joyStickChange; its sign also chooses the jump
    /// direction in setJumpState.
    /// </summary>
    float _changeMoveX = 0;

    /// <summary>
    /// Set by a wall jump so the next checkendColl returns after clearing it.
    /// </summary>
    bool isforceJump = false;
    Quaternion quaternion;

    /// <summary>
    /// 根据方向设置跳跃状态
    /// </summary>
    void setJumpState(float value)
    {
        // Negative lateral speed gives right_jump, positive gives left_jump and zero a straight
        // jump; with ChangeMoveX's signs, dragging right leads to right_jump.
        if (value < 0)
        {
            nowState = RoleActions.right_jump;
        }
        else if (value > 0)
        {
            nowState = RoleActions.left_jump;
        }
        else
        {
            nowState = RoleActions.jump;
        }
    }

    /// <summary>
    /// 状态播放
    /// </summary>
    public RoleActions nowState
    {
        get
        {
            return _nowState;
        }

        set
        {
            // Assigning the current state again does nothing, unless the current or previous state
            // is jiasuJump: hitting another jump panel mid boost jump reruns the entry and stacks
            // the boost.
            if (_nowState != value||_lastState ==RoleActions.jiasuJump||_nowState==RoleActions.jiasuJump)
            {
                _lastState = _nowState;
                _nowState = value;

                // Every change resets the state timer, stops vibration and shows the trails; the
                // climb entries below hide the trails again.
                _moveTime = 0;
                iscanzhendong = false;
                changeTrailState(true);
                switch (_nowState)
                {
                    case RoleActions.stand:
                        _isActionNums = false;
                        setAction(RoleActions.stand);
                        break;
                    case RoleActions.run:
                        // Landing from a plain jump plays one of two landing clips with equal
                        // chance; after they finish, Update switches to the run clip. Other
                        // previous states play run directly.
                        if (_lastState == RoleActions.jump || _lastState == RoleActions.left_jump || _lastState == RoleActions.right_jump)
                        {
                            _isActionNums = true;
                            _isneedactionnum = 1;
                            if (Random.Range(0, 100) < 50)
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
                    // A straight jump takes its velocity from the role's front-jump values and
                    // finishes its clip after one play.
                    case RoleActions.jump://前跳
                        setAction(RoleActions.jump);
                        MapManager.getMe().setliziPlaytanse("tanse_bai");
                        _isActionNums = true;
                        _isneedactionnum = 1;

                        jumpSpeed.x = _roleVO.frontjump.x;
                        jumpSpeed.y = _roleVO.frontjump.y;
                        jumpSpeed.z = _roleVO.frontjump.z;

                        SoundManager.getMe().PlayJump();
                        SoundManager.getMe().shock();
                        break;
                    case RoleActions.left_jump://向左跳
                        MapManager.getMe().setliziPlaytanse("tanse_bai");
                        jumpSpeed.x = _roleVO.leftjump.x;
                        jumpSpeed.y = _roleVO.leftjump.y;
                        jumpSpeed.z = _roleVO.leftjump.z;

                        _isActionNums = true;
                        _isneedactionnum = 1;
                        setAction(RoleActions.leftjump);
                        SoundManager.getMe().PlayJump();
                        SoundManager.getMe().shock();
                        break;
                    case RoleActions.right_jump://向右跳
                        MapManager.getMe().setliziPlaytanse("tanse_bai");
                        jumpSpeed.x = _roleVO.rightjump.x;
                        jumpSpeed.y = _roleVO.rightjump.y;
                        jumpSpeed.z = _roleVO.rightjump.z;

                        _isActionNums = true;
                        _isneedactionnum = 1;

                        setAction(RoleActions.rightjump);
                        SoundManager.getMe().PlayJump();
                        SoundManager.getMe().shock();
                        break;
                    // Boost multiplier example with buffz 1.5 and base z 8: a fresh boost gives
                    // multiplier 1.5 and z speed 8 × 1.5 × 1.5 = 18; during an active boost it
                    // gives 2.25 and 8 × 1.5 × 2.25 = 27. The timer is reset to the configured
                    // time rather than extended.
                    case RoleActions.jiasuJump://加速起跳
                        BuildCFG jsJump = BuildCFG.dict["panel_jump"];
                        

                        if (_jiasubuffTime > 0)
                        {
                            _beishuVec.x = 1f;
                            _beishuVec.y = 1f;
                            _beishuVec.z = (jsJump.buffz * jsJump.buffz);
                            _isShuangbeijiasu = true;
                        }
                        else
                        {
                            _beishuVec.x = 1f;
                            _beishuVec.y = 1f;
                            _beishuVec.z = (jsJump.buffz);
                        }
                        _jiasubuffTime = jsJump.time;
                        jumpSpeed.x = jsJump.buffx * _beishuVec.x;
                        jumpSpeed.y = jsJump.buffy;
                        jumpSpeed.z = _speedMoveV3.z * jsJump.buffz * _beishuVec.z;
                        _isActionNums = true;
                        _isneedactionnum = 1;

                        if (Random.Range(0, 100) < 50)
                        {
                            setAction(RoleActions.datiao1);
                        }
                        else 
                        {
                            setAction(RoleActions.datiao2);
                        }

                        SoundManager.getMe().PlayJump();
                        playspeedSound();
                        SoundManager.getMe().shock();
                        break;
                    // Same multiplier rule as the jump panel; the slide clip's completion later
                    // snaps the character to the target top and resumes running.
                    case RoleActions.downSlide://滑行
                        BuildCFG downslip = BuildCFG.dict["panel_downslip"];

                        if (_jiasubuffTime > 0)
                        {
                            _beishuVec.x = 1f;
                            _beishuVec.y = 1f;
                            _beishuVec.z = (downslip.buffz * downslip.buffz);
                            _isShuangbeijiasu = true;
                        }
                        else
                        {
                            _beishuVec.x = 1f;
                            _beishuVec.y = 1f;
                            _beishuVec.z = (downslip.buffz);
                        }
                        _jiasubuffTime = downslip.time;

                        jumpSpeed.x =  downslip.buffx * _beishuVec.x;
                        jumpSpeed.y = downslip.buffy * _beishuVec.y;
                        jumpSpeed.z = _speedMoveV3.z * downslip.buffz * _beishuVec.z;
                        _isActionNums = true;
                        _isneedactionnum = 1;
                        setAction(RoleActions.huachan);
                        playspeedSound();
                        SoundManager.getMe().shock();


                        break;
                    // Same multiplier rule, but no animation change and no completion tracking,
                    // because Update leaves this state after one frame.
                    case RoleActions.slidejiasu://滑行
                        BuildCFG sidejump = BuildCFG.dict["box_sidejump"];

                        if (_jiasubuffTime > 0)
                        {
                            _beishuVec.x = 1f;
                            _beishuVec.y = 1f;
                            _beishuVec.z = (sidejump.buffz * sidejump.buffz);
                            _isShuangbeijiasu = true;
                        }
                        else
                        {
                            _beishuVec.x = 1f;
                            _beishuVec.y = 1f;
                            _beishuVec.z = (sidejump.buffz);
                        }
                        _jiasubuffTime = sidejump.time;

                        jumpSpeed.x = sidejump.buffx * _beishuVec.x;
                        jumpSpeed.y = sidejump.buffy * _beishuVec.y;
                        jumpSpeed.z = _speedMoveV3.z * sidejump.buffz * _beishuVec.z;
                        _isActionNums = false;
                        playspeedSound();
                        SoundManager.getMe().shock();


                        break;
                    // Same multiplier rule; 0.5 is added to the configured upward speed.
                    case RoleActions.surmount://跨栏
                        BuildCFG ksl = BuildCFG.dict["box_Surmount"];

                        if (_jiasubuffTime > 0)
                        {
                            _beishuVec.x = 1f;
                            _beishuVec.y = 1f;
                            _beishuVec.z = (ksl.buffz * ksl.buffz);
                            _isShuangbeijiasu = true;
                        }
                        else
                        {
                            _beishuVec.x = 1f;
                            _beishuVec.y = 1f;
                            _beishuVec.z = (ksl.buffz);
                        }
                        _jiasubuffTime = ksl.time;

                        jumpSpeed.x = ksl.buffx * _beishuVec.x;
                        jumpSpeed.y = (ksl.buffy+0.5f) * _beishuVec.y;
                        jumpSpeed.z = _speedMoveV3.z * ksl.buffz * _beishuVec.z;
                        _isActionNums = true;
                        _isneedactionnum = 1;
                        setAction(RoleActions.kualan);


                        break;
                    // Both climbs rise at the role's upclimb speed with no forward or sideways
                    // velocity and start periodic vibration.
                    case RoleActions.Climb://上爬
                    case RoleActions.lockclimb:
                        jumpSpeed.x = 0;
                        jumpSpeed.y = _roleVO.upclimb;
                        jumpSpeed.z = 0;
                        _isActionNums = false;
                        setAction(RoleActions.paqiang);
                        SoundManager.getMe().shock();
                        iscanzhendong = true;
                        zhendongtime = 0;
                        changeTrailState(false);
                        break;
                    // Side climbs use the role's slideclimb y and z speeds and hide the trails.
                    case RoleActions.left_climb://左爬
                        jumpSpeed.x = 0;
                        jumpSpeed.y = _roleVO.slideclimb.y;
                        jumpSpeed.z = _roleVO.slideclimb.z;
                        _isActionNums = false;
                        setAction(RoleActions.paoqiangleft);
                        changeTrailState(false);

                        break;
                    case RoleActions.right_climb://右爬
                        jumpSpeed.x = 0;
                        jumpSpeed.y = _roleVO.slideclimb.y;
                        jumpSpeed.z = _roleVO.slideclimb.z;
                        _isActionNums = false;
                        setAction(RoleActions.paoqiangright);
                        changeTrailState(false);

                        break;
                    // Completion for climb end is measured in time (0.3 seconds) rather than clip
                    // plays, handled by the timed path in Update.
                    case RoleActions.playPalouAction:
                        _isActionNums = true;
                        _isneedactionnum = 0;
                        _needactiontime = 0.3f;
                        _moveTime = 0;
                        setAction(RoleActions.climbend);//攀爬动作结束
                        break;
                    case RoleActions.Freefalling:
                        break;
                    case RoleActions.xshunyi:
                        break;
                }
                LastState = _nowState;
            }
        }
    }

    /// <summary>
    /// Both trails are switched together, and only when the left trail's active state differs from
    /// the request, so repeated calls with the same value do nothing.
    /// </summary>
    private void changeTrailState(bool bo)
    {
        if (_lefttrail&&_righttrail)
        {
            if (_lefttrail.activeInHierarchy != bo)
            {
                _lefttrail.SetActive(bo);
                _righttrail.SetActive(bo);
            }
        }
    }

    /// <summary>
    /// Position is written directly, so motion is not driven by Rigidbody velocity.
    /// </summary>
    private void RoleMove(Vector3 movedir)
    {
        transform.position += movedir;
    }

    /// <summary>
    /// 角色行为修改播放模式
    /// </summary>
    /// <param name="actionName">角色动作</param>
    public void setAction(RoleActions actionName)
    {
        // Climb end and landing clips play at 1.5× speed, so their normalizedTime reaches 1 and
        // completion fires sooner. Play restarts the state from time 0 on layer 0 using the enum
        // name, so the Animator needs states named exactly like these members.
        _nowActionName = actionName;
        if (_animator)
        {
            if (_nowActionName == RoleActions.climbend|| _nowActionName == RoleActions.luodi1||_nowActionName == RoleActions.luodi2)
            {
                _animator.speed = 1.5f;
            }
            else
            {
                _animator.speed = 1f;
            }
            _animator.Play(actionName.ToString(), 0, 0);
        }
    }
    private Vector3 _endAnimSpeed = Vector3.zero;
    private float _endAnimTime = 1;
    /// <summary>
    /// Stops both the ending timer and movement, leaving Update with nothing to do.
    /// </summary>
    void endGame()
    {
        _ending = false;
        _isCanMove = false;
    }
    Vector3 _endAnimSpeed1 = Vector3.zero;

    /// <summary>
    /// Runs once per game: stops the music, plays the completion sound, starts the ending timer,
    /// rotates the camera and raises the EndGame event.
    /// </summary>
    void wingame()
    {
        if (IsWinGame == false)
        {
            IsWinGame = true;
            SoundManager.getMe().StopBG();
            SoundManager.getMe().PlayComplete();
            _moveTime = 0;
            _isCanMove = false;
            _ending = true;
            setAction(RoleActions.kongzhong);
            GameController.GetMe().MainCameraManager.SetCameraRotate();
            EventManager.GameRun(EventType.EndGame, null);
        }
    }


    private bool _isColliding;
    private Vector3 _nowselectVec = Vector3.zero;//当前碰撞到的Map的位置

    /// <summary>
    /// Lets other code set the target; a zero vector counts as no target in every check that reads
    /// it.
    /// </summary>
    public void setnowSelectVec(Vector3 pos)
    {
        _nowselectVec = pos;
    }

    /// <summary>
    /// Lateral lock read as 0, 1 or 2 by Update; it is stored as a float.
    /// </summary>
    float _lockxstate = 0;
    float _lockstate = 0;
    /// <summary>
    /// 计算碰撞后动作播放
    /// </summary>
    void jisuanCollision(Vector3 normal, Transform target, Vector3 collpoint)
    {
        // Boost sliders and objects with "npc" in their name never change state or target.
        if (target.name == "SliderBoost" || target.name.IndexOf("npc") != -1)
        {
            return;
        }

        // The name is kept so checkendColl acts only when contact ends with this same object.
        _nowCollTargetName = target.name;
        _normalizeVec = normal.normalized;
        // Building-type objects record the respawn place and a target position looked up by
        // MapManager.
        if (_nowCollTargetName.IndexOf("build") != -1 || _nowCollTargetName.IndexOf("Scaffolding") != -1 || _nowCollTargetName.IndexOf("irongauze") != -1)
        {//碰撞到建筑
            if (_nowCollTargetName.IndexOf("build") != -1)
            {
                _nowbuildname = _nowCollTargetName;
                // The scene name is the collider's grandparent name, so respawn lookups depend on
                // that hierarchy depth.
                _nowscenename = target.parent.parent.name;
            }


            if (_nowCollTargetName.IndexOf("irongauze") != -1)
            {
                // Wire-mesh pieces are looked up one level higher: by great-grandparent scene name
                // and parent object name.
                _nowselectVec = MapManager.getMe().getPosVecbyScene(target.parent.parent.parent.name, target.parent.name);
            }
            else
            {
                _nowselectVec = MapManager.getMe().getPosVecbyScene(target.parent.parent.name, _nowCollTargetName);
            }
            // Normals are compared for exact equality, so only axis-aligned faces hit these
            // branches; any other normal, including z = −1, falls to the final locked climb.
            if (_normalizeVec.z == 1f)
            {//碰撞到角色正面
                // A frontal hit first moves the character to 0.2 beyond the contact z; if it is
                // within 0.2 of the target top (top 5, y 4.9) it snaps up and runs, otherwise (y
                // 4.5) it climbs toward that top.
                IsColliderForward = true;
                Vector3 collvec = transform.position;
                collvec.z = collpoint.z + 0.2f;
                transform.position = collvec;

                if (transform.position.y > _nowselectVec.y - 0.2f)
                {
                    Debug.Log("上爬结束"+ _nowselectVec);
                    transform.position = new Vector3(transform.position.x, _nowselectVec.y, transform.position.z);
                    nowState = RoleActions.run;
                }
                else
                {
                    nowState=RoleActions.Climb;
                    _shangpaVec = _nowselectVec;
                }
            }
            else if (_normalizeVec.y == 1 || _normalizeVec.y == -1)
            {//碰撞到上方或者下方
                // A hit from above or below places the character 0.15 below the contact y and
                // runs, unless it is climbing.
                if (nowState != RoleActions.Climb && nowState != RoleActions.left_climb && nowState != RoleActions.right_climb)
                {
                    Vector3 perpos = transform.position;
                    perpos.y = collpoint.y - 0.15f;
                    transform.position = perpos;

                    nowState = RoleActions.run;
                }
            }
            else if (_normalizeVec.x == -1)
            {//碰撞到侧边
                // A side hit while running or climbing only blocks lateral motion toward it; in
                // any other state, such as mid-air, it starts a side climb.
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
                    IsColliderRight = true;
                    nowState = RoleActions.left_climb;
                }
            }
            else if (_normalizeVec.x == 1)
            {//碰撞到侧边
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
                    IsColliderLeft = true;
                    nowState = RoleActions.right_climb;
                }
            }
            else
            {
                nowState = RoleActions.lockclimb;

                _shangpaVec = _nowselectVec;
            }
        }
        else
        {
            // Non-building objects are matched by name in this order and the first match wins; the
            // board climbs only for a z = −1 normal and never while sliding.
            if (_nowCollTargetName.IndexOf("panel_jump") != -1)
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
                    _shangpaVec = _nowselectVec;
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
            else if (_nowCollTargetName.IndexOf("irongauze") != -1)
            {
                nowState = RoleActions.Climb;
                _shangpaVec = _nowselectVec;
            }
        }

    }
    /// <summary>
    /// ground碰撞完毕状态
    /// </summary>
    public void checkendColl(Vector3 normal, Transform target)
    {
        if (target.name == "SliderBoost" || target.name.IndexOf("npc") != -1)
        {
            return;
        }

        // Early exits are ordered: a pending wall jump consumes one contact end, an active lateral
        // lock consumes one and clears itself, ends from objects other than the last hit one are
        // ignored, and jump panels are ignored so the boost jump keeps running.
        if (isforceJump)
        {
            isforceJump = false;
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

        // Leaving the ground while running jumps in the lateral input's direction; the short
        // side-step state uses its own x speed. A climb ends in a jump only off a board or with
        // lateral input, so with no input it keeps climbing.
        switch (nowState)
        {
            case RoleActions.run:
                setJumpState(_changeMoveX);
                break;
            case RoleActions.xshunyi:
                setJumpState(_speedMoveV3.x);
                break;
            case RoleActions.Climb:
            case RoleActions.lockclimb:

                if (_nowCollTargetName.IndexOf("box_Board") != -1)
                {
                    setJumpState(_changeMoveX);
                }
                else if (_changeMoveX < 0)
                {
                    nowState = RoleActions.right_jump;
                }
                else if (_changeMoveX > 0)
                {
                    nowState = RoleActions.left_jump;
                }
                break;
        }
    }
    /// <summary>
    /// 车碰撞完毕状态
    /// </summary>
    void checkendCollTwo(Transform target)
    {
        Debug.Log("结束碰撞"+target.name);
        if (target.name == "SliderBoost" || target.name.IndexOf("npc") != -1)
        {
            return;
        }

        _nowCollTargetName = target.name;
        if (_nowCollTargetName.IndexOf("build") != -1 || _nowCollTargetName.IndexOf("Scaffolding") != -1 || _nowCollTargetName.IndexOf("irongauze") != -1)
        {//碰撞到建筑

            if (nowState == RoleActions.run)
            {
                if (_changeMoveX < 0)
                {
                    nowState = RoleActions.right_jump;
                    return;
                }
                else if (_changeMoveX > 0)
                {
                    nowState = RoleActions.left_jump;
                    return;
                }
                else
                {
                    nowState = RoleActions.jump;
                }
            }
        }
    }

    private bool IsCollider = true;
    /// <summary>
    /// Each direction flag gates its ray in RayDetect, which probes only while the flag is false; a
    /// hit sets it, and OnCollisionExit clears all of them.
    /// </summary>
    private bool IsColliderForward = true;
    private bool IsColliderRight = true;
    private bool IsColliderLeft = true;
    private bool IsColliderDown = true;
    Transform ColliderDownHitTran;
    RaycastHit hitForward;
    RaycastHit hitRight;
    RaycastHit hitLeft;
    /// <summary>
    /// 当前碰撞到的目标的名字
    /// </summary>
    string _nowCollTargetName = "";
    /// <summary>
    /// 碰撞到法向量
    /// </summary>
    Vector3 _normalizeVec = Vector3.zero;
    /// <summary>
    /// 当前碰撞到的建筑的名字
    /// </summary>
    string _nowbuildname = "";
    /// <summary>
    /// 当前碰撞到的场景的名字，用于加载该场景的出生点
    /// </summary>
    string _nowscenename = "";
    string _lockbyBuildname = "";
    /// <summary>
    /// Top of the object a climb started against; Update prefers it over the currently touched
    /// target to decide when the climb ends.
    /// </summary>
    Vector3 _shangpaVec = Vector3.zero;

    /// <summary>
    /// Only the first contact's normal and point are used to classify the hit.
    /// </summary>
    public void OnCollisionEnter(Collision collision)
    {
        if (collision != null)
        {
            ContactPoint[] contacts = collision.contacts;
            if (contacts != null)
            {
                if (collision.contacts.Length > 0)
                {
                    if (collision.collider != null)
                    {
                        ContactPoint nowpoint = contacts[0];
                        jisuanCollision(nowpoint.normal, collision.collider.transform, nowpoint.point);
                    }
                }
            }

        }
    }
    /// <summary>
    /// 地板碰撞持续
    /// </summary>
    public void OnCollisionStay(Collision collision)
    {
        IsColliderDown = false;
        if (collision != null)
        {
            if (collision.contacts!=null&&collision.contacts.Length > 0)
            {
                if (collision.collider != null)
                {
                    IsCollider = true;
                    _isColliding = true;
                    string nowbuildname = collision.collider.transform.name;
                    ContactPoint nowpoint = collision.contacts[0];
                    Transform nowTarget =collision.collider.transform;
                    // Boost sliders and npc objects keep the previously recorded name, so their
                    // contact still uses the last real target.
                    if (nowbuildname != "SliderBoost" && nowbuildname.IndexOf("npc") == -1)
                    {
                        _nowCollTargetName = nowbuildname;
                    }
                    if (_nowCollTargetName.IndexOf("build") != -1 || _nowCollTargetName.IndexOf("Scaffolding") != -1 || _nowCollTargetName.IndexOf("irongauze") != -1)
                    {
                        //碰撞到建筑
                        if (_nowCollTargetName.IndexOf("build") != -1 )
                        {
                            _nowbuildname = _nowCollTargetName;
                            _nowscenename = nowTarget.parent.parent.name;
                        }
                        
                        if (_nowCollTargetName.IndexOf("irongauze") != -1)
                        {
                            _nowselectVec = MapManager.getMe().getPosVecbyScene(nowTarget.parent.parent.parent.name, nowTarget.parent.name);
                        }
                        else
                        {
                            _nowselectVec = MapManager.getMe().getPosVecbyScene(nowTarget.parent.parent.name,_nowCollTargetName);
                        }
                    }

                }
            }

        }
    }
    /// <summary>
    /// 碰撞结束
    /// </summary>
    public void OnCollisionExit(Collision collision)
    {
        // Contact ending clears the direction flags so RayDetect probes again on the next frame.
        _isColliding = false;
        IsCollider = false;
        IsColliderForward = false;
        IsColliderLeft = false;
        IsColliderRight = false;
        if (collision != null)
        {
            if (collision.contacts!=null&&collision.contacts.Length > 0&&collision.collider != null)
            {
                ContactPoint nowpoint = collision.contacts[0];
                checkendColl(nowpoint.normal, collision.collider.transform);
            }
            else
            {
                // Without contact points, a horizontal direction is built from this x minus the
                // collider's x, e.g. 2 − 5 gives (−1, 0, 0). The end is handled if the last frame
                // moved in z, or, when z did not move, only while the character is more than one
                // unit below the climb target top.
                IsColliderDown = true;
                ColliderDownHitTran = null;
                Vector3 leftvec = new Vector3(transform.position.x - collision.collider.transform.position.x, 0,0);
                leftvec = leftvec.normalized;
                if (_moveVec.z != 0)
                {//碰撞依旧存在
                    checkendColl(leftvec, collision.collider.transform);
                }else
                if(_moveVec.z == 0&& transform.position.y + 1 < _shangpaVec.y)
                    {
                        checkendColl(leftvec, collision.collider.transform);
                }
            }
        }
    }

    void playspeedSound()
    {
        SoundManager.getMe().PlaySpeed();
    }
    /// <summary>
    /// Rays start half a unit above the pivot: forward reaches 0.35 and each side 0.5. A ray fires
    /// only while its flag is clear, so one object triggers jisuanCollision once per side until the
    /// next collision exit.
    /// </summary>
    void RayDetect()
    {
        //注意这里射线的位置，先设定一个物体通过射线判断碰撞 
        #region 射线复写
        
        if (IsColliderForward == false)
        {
            Ray rayHero_forward = new Ray(transform.position+Vector3.up/2 ,transform.forward);
            RaycastHit raycastHit_forward;
            if (Physics.Raycast(rayHero_forward.origin,rayHero_forward.direction, out raycastHit_forward, 0.35f))
            {

                IsColliderForward = true;
                jisuanCollision(raycastHit_forward.normal, raycastHit_forward.collider.transform, raycastHit_forward.point);
            }
        }

        if (IsColliderRight == false)
        {
            float distance = 0.5f;
            Ray rayHero_right = new Ray(transform.position + Vector3.up/2 , transform.right);
            RaycastHit raycastHit_right;
            if (Physics.Raycast(rayHero_right.origin, rayHero_right.direction, out raycastHit_right, distance))
            {
                IsColliderRight = true;
                jisuanCollision(raycastHit_right.normal, raycastHit_right.collider.transform, raycastHit_right.point);
            }
        }
        if (IsColliderLeft == false)
        {
            float distance = 0.5f;
            Ray rayHero_left = new Ray(transform.position + Vector3.up / 2, -transform.right);
            RaycastHit raycastHit_left;
            if (Physics.Raycast(rayHero_left.origin, rayHero_left.direction, out raycastHit_left,distance))
            {
                IsColliderLeft = true;
                jisuanCollision(raycastHit_left.normal, raycastHit_left.collider.transform, raycastHit_left.point);
            }
        }

            #endregion


    }

    /// <summary>
    /// Reactivates both trail objects when the character is destroyed.
    /// </summary>
    void OnDestroy()
    {
        _lefttrail.gameObject.SetActive(true);
        _righttrail.gameObject.SetActive(true);
    }
}
