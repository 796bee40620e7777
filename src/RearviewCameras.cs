/*
 * Rotates a rearview camera from directional input. It runs only while the camera is the active
 * rearview and after Zenject injection has run. Each frame, Update adds the input, scaled by time
 * and speed, to the stored rotation. It then clamps pitch and yaw to plus or minus the allowed
 * angle and applies the result as the local Euler angles. Activate and DeActivate switch this
 * behaviour on and off, and each logs the parent object's name, so the camera needs a parent.
 */
using TellaDor.Log;
using UnityEngine;
using Zenject;

public class RearviewCameras : MonoBehaviour {
    public float m_AllowedRotationAngle = 20;
    public float m_DegreesPerSecond = 1.5f;
    public bool InvertHAxis;
    public bool InvertVAxis;

    protected IExtendedLogger logger = LogManager.Instance.GetLogger();
    private readonly string logTag = "RearviewCamera";

    private Vector3 m_Rotation;
    private Vector3 m_Input;

    /// <summary>
    /// The setter clamps in the same way as Update. Its z component is left unclamped.
    /// </summary>
    public Vector3 Rotation {
        get { return m_Rotation; }
        set {
            m_Rotation = value;
            m_Rotation.x = Mathf.Clamp(m_Rotation.x, -m_AllowedRotationAngle, m_AllowedRotationAngle);
            m_Rotation.y = Mathf.Clamp(m_Rotation.y, -m_AllowedRotationAngle, m_AllowedRotationAngle);
            transform.localEulerAngles = m_Rotation;
        }
    }

    private bool _IsReady;
    private bool m_IsCurrentRearview;


    [Inject]
    void PostInject() {
        _IsReady = true;
    }

    void Awake() {
        m_Rotation = transform.localEulerAngles;
        m_Rotation.x = Mathf.DeltaAngle(0f, m_Rotation.x);
        m_Rotation.y = Mathf.DeltaAngle(0f, m_Rotation.y);
    }

    void Update() {
        if(!m_IsCurrentRearview || !_IsReady) {
            return;
        }
        Vector3 v = m_Rotation;
        // With m_Input.y = 1, deltaTime = 0.02 and 1.5 degrees per second, yaw grows by 0.03
        // degrees this frame.
        v += m_Input * Time.deltaTime * m_DegreesPerSecond;
        // Euler angles read in Awake are mapped to -180..180, so a value such as 350 is treated
        // as -10.
        v.x = Mathf.Clamp(v.x, -m_AllowedRotationAngle, m_AllowedRotationAngle);
        v.y = Mathf.Clamp(v.y, -m_AllowedRotationAngle, m_AllowedRotationAngle);
        m_Rotation = v;
        transform.localEulerAngles = m_Rotation;
    }

    public void SetInput(float horizontal, float vertical) {
        // Horizontal input drives the y (yaw) angle and vertical input drives the x (pitch) angle,
        // each optionally inverted.
        this.m_Input.y = this.InvertHAxis ? -horizontal : horizontal;
        this.m_Input.x = this.InvertVAxis ? -vertical : vertical;
    }

    public void Activate() {
        logger.Log(logTag, string.Format("Activating rearview[{0}]", transform.parent.name));
        this.m_IsCurrentRearview = true;
    }

    public void DeActivate() {
        logger.Log(logTag, string.Format("DeActivating rearview[{0}]", transform.parent.name));
        this.m_IsCurrentRearview = false;
    }
}
