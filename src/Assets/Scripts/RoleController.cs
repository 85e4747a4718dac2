/*
 * Moves a player character through a Rigidbody and Animator as a state machine on RoleActions.
 * Assigning NowRoleActions adds a one-time impulse on entering jump, resets the force vector for
 * run, jump and Climb, and plays the clip named after the state. Update turns a mouse drag into a
 * signed horizontal value through joyStickChange. FixedUpdate applies per-state forces once
 * startRun has enabled movement. Collision callbacks read name substrings and the first contact
 * normal to choose the next state, and checkendColl picks a jump side from the horizontal value
 * when contact ends. The _lockxstate and isforceJump flags each make one later exit do nothing.
 */
using System; using System.Globalization; using UnityEngine; using Random = UnityEngine.Random;

public class RoleController : MonoBehaviour
{
    Animator m_animator;
    Rigidbody m_rigidbody;

    /// <summary>
    /// Holds the name of the clip last passed to Animator.Play, so PlayAnimator can skip a state
    /// that is set again.
    /// </summary>
    string LastAnimatorName = "";

    public float m_moveSpeed = 5.0f;
    /// <summary>
    /// Run direction before scaling: run and jump set the force vector to m_MoveDir times
    /// m_moveSpeed, which is (0,0,-5) with these defaults, and the jump impulse adds this direction
    /// to m_MoveJumpDir.
    /// </summary>
    public Vector3 m_MoveDir = Vector3.back;
    /// <summary>
    /// RoleActionsRun applies this force on each physics step; the state setter fills it, and its x
    /// is overwritten from m_changeMoveX before every push.
    /// </summary>
    public Vector3 m_CurMoveDir = Vector3.zero;
    /// <summary>
    /// Serves as the upward part of the jump impulse and, whole, as the Climb force, so climbing
    /// pushes up by 10 plus the horizontal value.
    /// </summary>
    public Vector3 m_MoveJumpDir = new Vector3(0, 10, 0);

    private RoleActions m_nowRoleAction;
    /// <summary>
    /// Stays false until startRun, and RoleMove returns at once while it is false, so no state
    /// force is applied before the run starts.
    /// </summary>
    private bool m_IsCanMove = false;

    /// <summary>
    /// Signed horizontal value from the drag: its size is the run or climb magnitude from config,
    /// its sign is opposite to the drag direction, and it is 0 when no drag is active.
    /// RoleActionsRun, RoleActionsJump and the exit logic all read it.
    /// </summary>
    private float m_changeMoveX = 0;

    Vector3 StartmousePosition = Vector3.zero;
    /// <summary>
    /// Stored as absolute values so that only the drag direction in ChangeMoveX decides the sign.
    /// </summary>
    private float _huadongSpeedX;
    private float _huadongClimbSpeedX;
    /// <summary>
    /// True from mouse-button down until up; only while it is true does ChangeMoveX feed
    /// joyStickChange.
    /// </summary>
    private bool m_IsChangeX = false;

    private Quaternion quaternion;

    /// <summary>
    /// Plays the Animator state whose name equals the enum name, and only when that name differs
    /// from the last one, so assigning the same action again does not restart its clip.
    /// </summary>
    void PlayAnimator(RoleActions role)
    {
        var roleActionName = role.ToString();
        if (LastAnimatorName == roleActionName)
        {
            return;
        }

        LastAnimatorName = roleActionName;
        m_animator.Play(roleActionName);
    }

    void Awake()
    {
        m_rigidbody = this.GetComponent<Rigidbody>();
        m_animator = this.GetComponent<Animator>();
        // Config entries 4 and 5 are parsed with the invariant culture, so a dot is the decimal
        // separator whatever the device locale; a non-numeric value throws here.
        _huadongSpeedX = Mathf.Abs(float.Parse(GameCFG.dict[4].value, CultureInfo.InvariantCulture));
        _huadongClimbSpeedX = Mathf.Abs(float.Parse(GameCFG.dict[5].value, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The setter runs its side effects on every assignment, even of the same value: it logs, may
    /// add the jump impulse, updates m_CurMoveDir, then plays the animation.
    /// </summary>
    RoleActions NowRoleActions
    {
        set
        {
            var _old = m_nowRoleAction;
            m_nowRoleAction = value;
            Debug.Log(m_nowRoleAction);
            // The impulse is added only on a change into jump, so assigning jump while already
            // jumping adds nothing. With the defaults it is (0,10,0)+(0,0,-1) = (0,10,-1), applied
            // as an acceleration, which ignores mass.
            if (_old != RoleActions.jump && m_nowRoleAction == RoleActions.jump)
            {
                Debug.Log("RoleActionsJump");
                var vec = m_MoveJumpDir + m_MoveDir;
                m_rigidbody.AddForce(vec, ForceMode.Acceleration);
            }

            switch (m_nowRoleAction)
            {
                case RoleActions.run:
                case RoleActions.jump:
                    // Both states reset the force to m_MoveDir*m_moveSpeed and discard any x
                    // written earlier, for example by joyStickChange.
                    m_CurMoveDir = m_MoveDir * m_moveSpeed;
                    break;
                case RoleActions.Climb:
                    // Vector3 is a struct, so this copies the jump vector; later writes to
                    // m_CurMoveDir.x leave m_MoveJumpDir unchanged.
                    m_CurMoveDir = m_MoveJumpDir;
                    break;
                // Every remaining state keeps m_CurMoveDir from the previous state and only
                // changes the animation.
                case RoleActions.Idle:
                    break;
                case RoleActions.stand:
                    break;
                case RoleActions.kongzhong:
                    break;
                case RoleActions.luodi1:
                    break;
                case RoleActions.luodi2:
                    break;
                case RoleActions.datiao1:
                    break;
                case RoleActions.datiao2:
                    break;
                case RoleActions.huachan:
                    break;
                case RoleActions.kualan:
                    break;
                case RoleActions.cefan1:
                    break;
                case RoleActions.cefan2:
                    break;
                case RoleActions.paoqiangleft:
                    break;
                case RoleActions.rightjump:
                    break;
                case RoleActions.paoqiangright:
                    break;
                case RoleActions.leftjump:
                    break;
                case RoleActions.paqiang:
                    break;
                case RoleActions.climbend:
                    break;
                case RoleActions.Freefalling:
                    break;
                case RoleActions.left_climb:
                    break;
                case RoleActions.right_climb:
                    break;
                case RoleActions.right_jump:
                    break;
                case RoleActions.left_jump:
                    break;
                case RoleActions.playPalouAction:
                    break;
                case RoleActions.jiasuJump:
                    break;
                case RoleActions.xshunyi:
                    break;
                case RoleActions.downSlide:
                    break;
                case RoleActions.slidejiasu:
                    break;
                case RoleActions.surmount:
                    break;
                case RoleActions.lockclimb:
                    break;
                default:
                    break;
            }


            PlayAnimator(m_nowRoleAction);
        }
        get { return m_nowRoleAction; }
    }
    void Start()
    {
    }

    /// <summary>
    /// Resets the horizontal value and the recorded building and scene names, enters run through
    /// the setter, and only then allows RoleMove to push.
    /// </summary>
    public void startRun()
    {
        m_changeMoveX = 0;
        _nowbuildname = "";
        _nowscenename = "";
        NowRoleActions = RoleActions.run;

        Debug.Log("开始跑");
        m_IsCanMove = true;
    }

    void LateUpdate()
    {
        // Pressing A calls startRun at any time, even mid-run, and that clears the current
        // horizontal value.
        if (Input.GetKeyDown(KeyCode.A))
        {
            startRun();
        }
    }

    void Update()
    {
        // Input is read per frame here, while FixedUpdate applies the forces, so a drag takes
        // effect on the next physics step.
        ChangeMoveX();
        
    }

    void FixedUpdate()
    {
        RoleMove();
    }

    /// <summary>
    /// 设置X轴移动值
    /// </summary>
    private void ChangeMoveX()
    {
        
        // Mouse-down records the start point and mouse-up clears it. Both set m_changeMoveX to
        // zero, so releasing the button stops sideways push on the next run step.
        if (Input.GetMouseButtonDown(0))
        {//判断触摸开始
            m_IsChangeX = true;
            m_changeMoveX = 0;
            StartmousePosition = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            m_IsChangeX = false;
            m_changeMoveX = 0;
            StartmousePosition = Vector3.zero;
        }
        if (m_IsChangeX)
        {
            if (Input.GetMouseButton(0))
            {
                // Only the sign of the distance matters. A start x of 300 and a current x of 420
                // give 120, sign 1, so both magnitudes are passed negated; no movement since the
                // press gives 0.
                float _endxy = Input.mousePosition.x - StartmousePosition.x;//结束滑动xy值

                // Called on every frame the button is held, passing both the run and the climb
                // magnitude; joyStickChange picks one of them by state.
                joyStickChange(-Math.Sign(_endxy) * _huadongSpeedX, -Math.Sign(_endxy) * _huadongClimbSpeedX);
            }
        }
    }

    /// <summary>
    /// 鼠标移动调用
    /// </summary>
    /// <param name="value"></param>
    public void joyStickChange(float value,float value1)
    {
        Debug.Log(NowRoleActions);
        // In run it takes the first value and in any climb state the second; in every other state
        // m_changeMoveX keeps its earlier value.
        if (NowRoleActions == RoleActions.run)
        {//跑步
                m_changeMoveX = value;
        }
        else if (NowRoleActions == RoleActions.Climb || NowRoleActions == RoleActions.left_climb || NowRoleActions == RoleActions.right_climb)
        {//爬山攀岩
                Debug.Log("调约  " + value1);
                m_changeMoveX = value1;
        }

        // A positive value on left_climb switches to right_jump and a negative one on right_climb
        // switches to left_jump. Either way isforceJump is set, so the next checkendColl returns
        // early.
        if (NowRoleActions == RoleActions.left_climb && m_changeMoveX > 0)
        {
            isforceJump = true;
            NowRoleActions = RoleActions.right_jump;
        }
        else if (NowRoleActions == RoleActions.right_climb && m_changeMoveX < 0)
        {
            isforceJump = true;
            NowRoleActions = RoleActions.left_jump;
        }


        // This block also runs right after the switch above, so a forced side jump gets the run
        // magnitude in m_CurMoveDir.x. In plain jump, RoleActionsJump reads m_changeMoveX instead,
        // and this method does not update that value outside run and climb.
        if (NowRoleActions == RoleActions.jump || NowRoleActions == RoleActions.left_jump || NowRoleActions == RoleActions.right_jump || NowRoleActions == RoleActions.jiasuJump)
        {
            Debug.Log("调约22222  "+value);
            m_CurMoveDir.x = value;
        }
    }

    void RoleMove()
    {
        // Only run, Climb and jump produce a force here; every other state, including lockclimb
        // through default, adds no force.
        if (!m_IsCanMove) return;
        switch (NowRoleActions)
        {
            case RoleActions.run:
            case RoleActions.Climb:
                RoleActionsRun();
                break;
            case RoleActions.jump:
                RoleActionsJump();
                break;
            case RoleActions.Idle:
                break;
            case RoleActions.stand:
                break;
            case RoleActions.kongzhong:
                break;
            case RoleActions.luodi1:
                break;
            case RoleActions.luodi2:
                break;
            case RoleActions.datiao1:
                break;
            case RoleActions.datiao2:
                break;
            case RoleActions.huachan:
                break;
            case RoleActions.kualan:
                break;
            case RoleActions.cefan1:
                break;
            case RoleActions.cefan2:
                break;
            case RoleActions.paoqiangleft:
                break;
            case RoleActions.rightjump:
                break;
            case RoleActions.paoqiangright:
                break;
            case RoleActions.leftjump:
                break;
            case RoleActions.paqiang:
                break;
            case RoleActions.climbend:
                break;
            case RoleActions.Freefalling:
                break;
            case RoleActions.left_climb:
                break;
            case RoleActions.right_climb:
                break;
            case RoleActions.right_jump:
                break;
            case RoleActions.left_jump:
                break;
            case RoleActions.playPalouAction:
                break;
            case RoleActions.jiasuJump:
                break;
            case RoleActions.xshunyi:
                break;
            case RoleActions.downSlide:
                break;
            case RoleActions.slidejiasu:
                break;
            case RoleActions.surmount:

                break;
            default:
                break;
        }
    }

    void RoleActionsRun()
    {
        Debug.Log("RoleActionsRun");
        // Run and Climb share this push with the default ForceMode.Force. For example, run with
        // m_changeMoveX -3 pushes (-3,0,-5) and Climb pushes (-3,10,0) on every fixed step.
        m_CurMoveDir.x = m_changeMoveX;
        Debug.Log(m_CurMoveDir);
        m_rigidbody.AddForce(m_CurMoveDir);
    }

    void RoleActionsJump()
    {
        Debug.Log("RoleActionsJump"+m_changeMoveX);
        // Adds only sideways acceleration on each step; the upward part came once from the
        // setter's impulse.
        Vector3 _vec = new Vector3(m_changeMoveX, 0f, 0f);
        m_rigidbody.AddForce(_vec, ForceMode.Acceleration);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision != null)
        {

            // Only the first contact point is used; its normal decides the top, side or underside
            // handling in jisuanCollision.
            var _contact = collision.contacts;
            if (_contact != null)
            {
                if (collision.contacts.Length > 0)
                {
                    if (collision.collider != null)
                    {
                        var contact = _contact[0];
                        jisuanCollision(contact.normal, collision.collider.transform, contact.point);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Set true by CollisionStay and cleared at the start of every exit.
    /// </summary>
    bool _isColliding = false;

    private void OnCollisionExit(Collision collision)
    {
        _isColliding = false;
        if (collision != null)
        {
            if (collision.contacts != null)
            {
                if (collision.contacts.Length > 0)
                {
                    if (collision.collider != null)
                    {
                        var contact = collision.contacts[0];

                        checkendColl(contact.normal, collision.collider.transform);
                        return;
                    }
                }
            }
            // Reached when the exit carries no contact or collider: the state becomes jump, which
            // adds the impulse unless the character is already jumping.
            NowRoleActions = RoleActions.jump;
        }
        
    }

    /// <summary>
    /// Name of the latest relevant object touched. SliderBoost and names containing npc never
    /// replace it, and checkendColl acts only when the exiting object has this name.
    /// </summary>
    string _nowCollTargetName = "";
    /// <summary>
    /// Reference position from MapManager for the touched object, or set through setnowSelectVec;
    /// its y is the top height used when landing.
    /// </summary>
    Vector3 _nowselectVec = Vector3.zero;
    /// <summary>
    /// Normalized normal of the first contact, tested against exact axis values.
    /// </summary>
    Vector3 _normalizeVec = Vector3.zero;
    /// <summary>
    /// Recorded for build objects, with the scene name taken from the object's grandparent;
    /// startRun clears both.
    /// </summary>
    string _nowbuildname = "";
    string _nowscenename = "";
    string _lockbyBuildname = "";
    /// <summary>
    /// Copy of _nowselectVec taken when a climb or lockclimb state begins.
    /// </summary>
    Vector3 _shangpaVec = Vector3.zero;

    /// <summary>
    /// Nonzero after a side-normal hit while running or climbing; the next exit that reaches the
    /// check clears it and returns without a state change.
    /// </summary>
    private float _lockxstate = 0;//锁定x碰撞状态 0无  1 左边翻  2  右边翻·
    private float _lockstate = 0;

    private void OnCollisionStay(Collision collision)
    {
        // Runs on every physics step while touching, keeping the target name and reference
        // position current without changing state.
        CollisionStay(collision);
    }

    /// <summary>
    /// Same logic as jisuanCollision, except that normal x -1 sets _lockxstate to 2 and x +1 sets
    /// it to 1.
    /// </summary>
    void CollisionEnter(Vector3 normal, Transform target, Vector3 collpoint)
    {
        if (target.name == "SliderBoost" || target.name.IndexOf("npc") != -1)
        {
            return;
        }
        _nowCollTargetName = target.name;
        Vector3 _dir = Vector3.zero;

        _normalizeVec = normal.normalized;
        Debug.Log("开始碰撞" + _normalizeVec + target.name);
        if (_nowCollTargetName.IndexOf("build") != -1 || _nowCollTargetName.IndexOf("Scaffolding") != -1 || _nowCollTargetName.IndexOf("irongauze") != -1)
        {
            if (_nowCollTargetName.IndexOf("build") != -1)
            {
                _nowbuildname = _nowCollTargetName;
                _nowscenename = target.parent.parent.name;
            }
            if (_nowCollTargetName.IndexOf("irongauze") != -1)
            {//铁艺框
                _nowselectVec = MapManager.getMe().getPosVecbyScene(target.parent.parent.parent.name, target.parent.name);
            }
            else
            {
                _nowselectVec = MapManager.getMe().getPosVecbyScene(target.parent.parent.name, _nowCollTargetName);
            }
            if (_normalizeVec.z == 1)
            {
  
                if (transform.position.y > _nowselectVec.y - 0.2f)
                {
                    transform.position = new Vector3(transform.position.x, _nowselectVec.y, transform.position.z);
                    NowRoleActions = RoleActions.run;
                }
                else
                {//攀登
                    NowRoleActions = RoleActions.Climb;
                    _shangpaVec = _nowselectVec;
                }
            }
            else if (_normalizeVec.y == 1 || _normalizeVec.y == -1)
            {
                NowRoleActions = RoleActions.run;
            }
            else if (_normalizeVec.x == -1)
            {
                
                if (NowRoleActions == RoleActions.run)
                {
                    _lockxstate = 2;
                    return;
                }
                else if (NowRoleActions == RoleActions.Climb)
                {
                    _lockxstate = 2;
                    return;
                }
                NowRoleActions = RoleActions.left_climb;
              
            }
            else if (_normalizeVec.x == 1)
            {
                if (NowRoleActions == RoleActions.run)
                {
                    _lockxstate = 1;
                    return;
                }
                else if (NowRoleActions == RoleActions.Climb)
                {
                    _lockxstate = 1;
                    return;
                }
                NowRoleActions = RoleActions.right_climb;
            }
            else if (_normalizeVec.z != 1)
            {
                NowRoleActions = RoleActions.lockclimb;
                _shangpaVec = _nowselectVec;
            }
        }
        else
        {//非屋子碰撞物
            if (_nowCollTargetName.IndexOf("panel_jump") != -1)
            {//加速跳跃
                NowRoleActions = RoleActions.jiasuJump;
            }
            else if (_nowCollTargetName.IndexOf("panel_downslip") != -1)
            {//水管
                NowRoleActions = RoleActions.downSlide;
            }
            else
            if (_nowCollTargetName.IndexOf("box_Board") != -1 && NowRoleActions != RoleActions.downSlide)
            {//横梁
                if (_normalizeVec.z == -1)
                {
                    NowRoleActions = RoleActions.Climb;
                    _shangpaVec = _nowselectVec;
                }
            }
            else if (_nowCollTargetName.IndexOf("box_sidejump") != -1)
            {//侧面跳 
                NowRoleActions = RoleActions.slidejiasu;
            }
            else if (_nowCollTargetName.IndexOf("box_Surmount") != -1)
            {//过障碍
                NowRoleActions = RoleActions.surmount;
            }
            else if (_nowCollTargetName.IndexOf("irongauze") != -1)
            {//铁艺框
                NowRoleActions = RoleActions.Climb;
                _shangpaVec = _nowselectVec;
            }
        }

    }

    void CollisionStay(Collision collision)
    {
        if (collision != null)
        {
            if (collision.contacts != null)
            {
                if (collision.contacts.Length > 0)
                {
                    if (collision.collider != null)
                    {
                        _isColliding = true;
                        Vector3 _dir = Vector3.zero;
                        var contact = collision.contacts[0];
                        Transform trans = collision.collider.transform;
                        string _tempnam = trans.name;
                        // An ignored object keeps the previous name, so the checks below use the
                        // last relevant name.
                        if (_tempnam != "SliderBoost" && _tempnam.IndexOf("npc") == -1)
                        {
                            _nowCollTargetName = _tempnam;
                        }
                        if (_nowCollTargetName.IndexOf("build") != -1 || _nowCollTargetName.IndexOf("Scaffolding") != -1 || _nowCollTargetName.IndexOf("irongauze") != -1)
                        {
                            if (_nowCollTargetName.IndexOf("build") != -1)
                            {
                                _nowbuildname = _nowCollTargetName;
                                _nowscenename = trans.parent.parent.name;
                            }
                            // irongauze objects are looked up with the great-grandparent as scene
                            // and the parent as key, and the method returns before the general
                            // lookup.
                            if (_nowCollTargetName.IndexOf("irongauze") != -1)
                            {//铁艺框
                                _nowselectVec = MapManager.getMe().getPosVecbyScene(trans.parent.parent.parent.name, trans.parent.name);
                                return;
                            }
                            _nowselectVec = MapManager.getMe().getPosVecbyScene(trans.parent.parent.name, _nowCollTargetName);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same early returns and state choice as checkendColl, but without the same-name check and
    /// with xshunyi choosing its side from m_CurMoveDir.x.
    /// </summary>
    void CollisionExit(Vector3 normal, Transform target, Vector3 collpoint)
    {
        Debug.Log("结束碰撞" + target.name);
        if (target.name == "SliderBoost" || target.name.IndexOf("npc") != -1)
        {
            return;
        }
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
        if (target.name.IndexOf("panel_jump") != -1)
        {//不计算加速跳板的碰撞
            return;
        }

        Debug.Log("计算碰撞完成状态");
        switch (NowRoleActions)
        {
            case RoleActions.run:
                setJumpState(m_changeMoveX);
                break;
            case RoleActions.Climb:
            case RoleActions.lockclimb:
                if (_nowCollTargetName.IndexOf("box_Board") != -1)
                {
                    setJumpState(m_changeMoveX);
                }
                else if (m_changeMoveX < 0)
                {
                    NowRoleActions = RoleActions.right_jump;
                }
                else if (m_changeMoveX > 0)
                {
                    NowRoleActions = RoleActions.left_jump;
                }
                break;
            case RoleActions.left_climb:
            case RoleActions.right_climb:
                setJumpState(m_changeMoveX);
                break;
            case RoleActions.xshunyi:
                setJumpState(m_CurMoveDir.x);
                break;
            default:
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
    }

    private void OnTriggerStay(Collider other)
    {
    }

    void TriggerEnter(Vector3 normal, Transform target)
    {

    }

    /// <summary>
    /// Lets other code replace the reference position; the next build, Scaffolding or irongauze
    /// contact or stay overwrites it.
    /// </summary>
    public void setnowSelectVec(Vector3 pos)
    {
        _nowselectVec = pos;
    }

    /// <summary>
    /// Chooses the next state on first contact. Building-like names (build, Scaffolding, irongauze)
    /// are judged by the contact normal against the position MapManager gives; other names are
    /// judged by which substring they contain.
    /// </summary>
    private void jisuanCollision(Vector3 normal, Transform target, Vector3 collpoint)
    {
        if (target.name == "SliderBoost" || target.name.IndexOf("npc") != -1)
        {
            return;
        }
        _nowCollTargetName = target.name;
        Vector3 _dir = Vector3.zero;

        _normalizeVec = normal.normalized;
        Debug.Log("开始碰撞" + _normalizeVec + target.name);
        if (_nowCollTargetName.IndexOf("build") != -1 || _nowCollTargetName.IndexOf("Scaffolding") != -1 || _nowCollTargetName.IndexOf("irongauze") != -1)
        {
            if (_nowCollTargetName.IndexOf("build") != -1)
            {
                _nowbuildname = _nowCollTargetName;
                _nowscenename = target.parent.parent.name;
            }
            // irongauze positions are looked up by great-grandparent and parent names, and all
            // others by grandparent name and the object's own name.
            if (_nowCollTargetName.IndexOf("irongauze") != -1)
            {//铁艺框
                _nowselectVec = MapManager.getMe().getPosVecbyScene(target.parent.parent.parent.name, target.parent.name);
            }
            else
            {
                _nowselectVec = MapManager.getMe().getPosVecbyScene(target.parent.parent.name, _nowCollTargetName);
            }
            // Normal +z: above the reference top minus 0.2 the body snaps to that height and runs,
            // otherwise it climbs. With a top y of 12, y 11.9 snaps to 12 and y 11.5 climbs.
            if (_normalizeVec.z == 1)
            {

                if (transform.position.y > _nowselectVec.y - 0.2f)
                {
                    transform.position = new Vector3(transform.position.x, _nowselectVec.y, transform.position.z);
                    NowRoleActions = RoleActions.run;
                }
                else
                {//攀登
                    NowRoleActions = RoleActions.Climb;
                    _shangpaVec = _nowselectVec;
                }
            }
            else if (_normalizeVec.y == 1 || _normalizeVec.y == -1)
            {
                // Normals exactly up or down mean run. The tests are exact, so a tilted normal
                // such as (0.7,0.7,0) skips all the axis branches.
                NowRoleActions = RoleActions.run;
            }
            else if (_normalizeVec.x == -1)
            {
                
                // A side normal while running or climbing only sets _lockxstate and keeps the
                // state; from any other state it starts a side climb.
                if (NowRoleActions == RoleActions.run)
                {
                    _lockxstate = 1;
                    return;
                }
                else if (NowRoleActions == RoleActions.Climb)
                {
                    _lockxstate = 1;
                    return;
                }
                NowRoleActions = RoleActions.left_climb;

            }
            else if (_normalizeVec.x == 1)
            {
                if (NowRoleActions == RoleActions.run)
                {
                    _lockxstate = 2;
                    return;
                }
                else if (NowRoleActions == RoleActions.Climb)
                {
                    _lockxstate = 2;
                    return;
                }
                NowRoleActions = RoleActions.right_climb;
            }
            else if (_normalizeVec.z != 1)
            {
                // Reached only when no axis test matched, so every other normal, tilted ones
                // included, leads to lockclimb.
                NowRoleActions = RoleActions.lockclimb;
                _shangpaVec = _nowselectVec;
            }
        }
        else
        {//非屋子碰撞物
            // Substrings are tested in order, so a name that matches several takes the first
            // branch.
            if (_nowCollTargetName.IndexOf("panel_jump") != -1)
            {//加速跳跃
                NowRoleActions = RoleActions.jiasuJump;
            }
            else if (_nowCollTargetName.IndexOf("panel_downslip") != -1)
            {//水管
                NowRoleActions = RoleActions.downSlide;
            }
            else if (_nowCollTargetName.IndexOf("box_Board") != -1 && NowRoleActions != RoleActions.downSlide)
            {//横梁
                // box_Board leads to a climb only when hit with normal z -1 and not during
                // downSlide. _nowselectVec is not looked up for it, so _shangpaVec gets the last
                // stored reference.
                if (_normalizeVec.z == -1)
                {
                    NowRoleActions = RoleActions.Climb;
                    _shangpaVec = _nowselectVec;
                }
            }
            else if (_nowCollTargetName.IndexOf("box_sidejump") != -1)
            {//侧面跳 
                NowRoleActions = RoleActions.slidejiasu;
            }
            else if (_nowCollTargetName.IndexOf("box_Surmount") != -1)
            {//过障碍
                NowRoleActions = RoleActions.surmount;
            }
            else if (_nowCollTargetName.IndexOf("irongauze") != -1)
            {//铁艺框
                NowRoleActions = RoleActions.Climb;
                _shangpaVec = _nowselectVec;
            }
        }

    }

    /// <summary>
    /// Decides the state when contact ends. Each early return clears at most one flag, so with
    /// isforceJump and _lockxstate both set, two exits are skipped.
    /// </summary>
    void checkendColl(Vector3 normal, Transform target)
    {
        Debug.Log("结束碰撞" + target.name);
        if (target.name == "SliderBoost" || target.name.IndexOf("npc") != -1)
        {
            return;
        }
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
        // An exit from an object other than the latest one touched changes nothing, so leaving an
        // earlier surface after entering a new one does not trigger a jump.
        if(_nowCollTargetName != target.name)
        {//结束碰撞体不同
            return;
        }
        // panel_jump exits are skipped, so the jiasuJump state set on entry stays.
        if (target.name.IndexOf("panel_jump") != -1)
        {//不计算加速跳板的碰撞
            return;
        }
        
        Debug.Log("计算碰撞完成状态");
        switch (NowRoleActions)
        {
            case RoleActions.run:
                
                setJumpState(m_changeMoveX);
                break;
            case RoleActions.Climb:
            case RoleActions.lockclimb:
                // Climbing off a box_Board goes through setJumpState. Elsewhere the sign picks the
                // side, and a zero value leaves the climb state unchanged.
                if (_nowCollTargetName.IndexOf("box_Board") != -1)
                {
                    setJumpState(m_changeMoveX);
                }
                else if (m_changeMoveX < 0)
                {
                    NowRoleActions = RoleActions.right_jump;
                }
                else if (m_changeMoveX > 0)
                {
                    NowRoleActions = RoleActions.left_jump;
                }
                break;
            case RoleActions.left_climb:
            case RoleActions.right_climb:
                setJumpState(m_changeMoveX);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A negative value means right_jump, a positive one left_jump and zero plain jump; only plain
    /// jump gets the setter's impulse and RoleActionsJump's force. For example, a rightward drag in
    /// run gives -_huadongSpeedX, so the state becomes right_jump.
    /// </summary>
    private void setJumpState(float value)
    {
        Debug.Log("setJumpState   "+ value);
        if (value < 0)
        {
            NowRoleActions = RoleActions.right_jump;
        }
        else if (value > 0)
        {
            NowRoleActions = RoleActions.left_jump;
        }
        else
        {
            NowRoleActions = RoleActions.jump;
        }
    }

    /// <summary>
    /// Set when joyStickChange forces a side jump; the next exit that reaches the check clears it
    /// and returns.
    /// </summary>
    bool isforceJump = false;
}
