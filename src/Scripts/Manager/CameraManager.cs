/*
 * Drives a chase camera. SetFollow places it behind a target at an offset read from GameCFG id 1,
 * and Update then eases toward that offset each frame and looks at the target. SetCameraRotate
 * swaps following for an orbit that ends itself.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    
    private bool m_IsCanFollow;
    private Vector3 m_disVector = Vector3.zero;
    private Vector3 m_toVec = Vector3.zero;
    private float _slerpValue = 8;
    private Vector3 _lookatVec = Vector3.zero;
    private Camera m_camera;
    private GameObject m_FollowObject;
    private bool m_CameraIsRotate;
    private float m_CameraRotateSpeed = 120; 

    public void Awake()
    {
        m_camera = GetComponent<Camera>();
        m_camera.fieldOfView = 90;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }


    /**
     * 设置要跟随的物体
     */
    public void SetFollow(GameObject obj) {
        m_FollowObject = obj;

        Vector3 endPos = m_FollowObject.transform.position;
        m_disVector = ToolManager.StringToVector(GameCFG.dict[1].value);
        // The configured offset is scaled to two thirds, so (0, 6, -9) becomes (0, 4, -6).
        m_disVector = new Vector3(m_disVector.x/3 *2, m_disVector.y/3*2, m_disVector.z/3*2);

        m_toVec = endPos + m_disVector;
        // Only this opening placement drops the offset's x; Update adds the full offset each
        // frame.
        m_toVec.x = endPos.x;
        transform.position = m_toVec;

        m_IsCanFollow = true;

        m_CameraIsRotate = false;
    }

    public void RemoveFollow() {
        m_FollowObject = null;
        m_IsCanFollow = false;
        m_CameraIsRotate = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_IsCanFollow) {
            m_toVec = m_FollowObject.transform.position + m_disVector;
            // The lerp factor is deltaTime × 8, so at 60 fps each frame closes about 8/60 of the
            // gap and the camera trails the target smoothly.
            m_toVec = Vector3.Lerp(transform.position, m_toVec, Time.deltaTime * _slerpValue);
            transform.position = m_toVec;

            _lookatVec.x = m_toVec.x;
            _lookatVec.y = m_FollowObject.transform.position.y;
            _lookatVec.z = m_FollowObject.transform.position.z;

            transform.LookAt(_lookatVec);
        }

        CameraRotate();
    }

    public void SetCameraRotate()
    {
        m_IsCanFollow = false;
        m_CameraIsRotate = true;
    }

    private void CameraRotate() {
        if (m_CameraIsRotate)
        {
            // The orbit turns 120 degrees per second around the target, which must still be set;
            // once eulerAngles.y falls under 45, RemoveFollow stops both rotation and following.
            float _RotateValue = Time.deltaTime * m_CameraRotateSpeed;
            transform.RotateAround(m_FollowObject.transform.position, Vector3.down, _RotateValue);

            if (transform.eulerAngles.y< 45)
            {
                RemoveFollow();
            }
        }
    }
}
