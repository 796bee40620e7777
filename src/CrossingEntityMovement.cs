using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using TellaDor.Services;
using System.Linq;
using TellaDor.SimulatorModes;
using Zenject;


/// <summary>
/// Moves a crossing pedestrian or vehicle forward at a set speed, keeps it on the ground and
/// handles a hit by the user vehicle.
/// </summary>
public class CrossingEntityMovement : MonoBehaviour
{

    private const float COLLISION_DESTROY_TIME = 3f;

    public float acceleration;
    public float kmhSpeed;
    public TCrossingEntityType Type;

    [Inject]
    private ISimulatorModes _simMode;

    [Inject]
    private ISpawnService _spawnService;

    [Inject]
    private ISceneryService _sceneryService;

    private bool _stop;

    public bool AutoDestroy { get { return autoDestroy; } set { autoDestroy = value; } }
    public Animator Animator { get; private set; }

    public static float Autodestroy_time
    {
        get { return autodestroy_time; }
        set { autodestroy_time = value; }
    }

    private static float autodestroy_time = 15.0f;

    public bool autoDestroy = true;

    [SerializeField, Range(0f, 360f)]
    private float _angleTolerance = 40f;

    #region Action system

    protected static Dictionary<string, MethodInfo> actionDictionary = InitActionDict<CrossingEntityMovement>();

    protected virtual Dictionary<string, MethodInfo> ActionDictionary { get { return actionDictionary; } }

    public bool Stop
    {
        get { return _stop; }
        set { _stop = value; }
    }

    public void StopAnimation()
    {
        if (Animator != null)
        {
            Animator.StopPlayback();
        }
    }

    public bool PerformAction(String action, string param)
    {
        float paramValue = 0.0f;
        // An unparsable param becomes 0.
        float.TryParse(param, out paramValue);
        return this.PerformAction(action, paramValue);
    }

    public bool PerformAction(String action, object param)
    {
        MethodInfo methodInfo = GetMethodInfo(action);
        bool res = (methodInfo != null);
        if (res)
        {
            var parms = methodInfo.GetParameters();

            // Methods with two or more parameters are found but not invoked, yet the call still
            // returns true.
            if (parms.Length == 0)
            { //llamar a la funcion sin dar parametros
                methodInfo.Invoke(this, null);
            }
            else if (parms.Length == 1)
            { //llamar a la funcion pasandole el parametro en la posición 0

                var p = new object[] { param };
                methodInfo.Invoke(this, p);
            }
        }
        else
        {
            LogActionNotFoundError(action);
        }
        return res;
    }

    public String[] GetActions()
    {
        return ActionDictionary.Keys.ToArray();
    }

    public int GetActionNumParams(String action)
    {
        MethodInfo methodInfo = GetMethodInfo(action);
        if (methodInfo != null)
        {
            return methodInfo.GetParameters().Length;
        }
        return 0;
    }

    protected MethodInfo GetMethodInfo(String key)
    {
        MethodInfo methodInfo;
        return ActionDictionary.TryGetValue(key, out methodInfo) ? methodInfo : null;

    }

    private void LogActionNotFoundError(String action)
    {
        string errorMessage = string.Format("Action: {0} not found, please try [{1}]", action, GetActionsInOneString());
        Debug.Log(errorMessage, gameObject);
    }

    private string GetActionsInOneString()
    {
        string[] actions = GetActions();
        return (actions.Length > 0) ? String.Join(" | ", actions) : "(Action Dictionary Empty)";
    }

    protected static Dictionary<string, MethodInfo> InitActionDict<T>() where T : CrossingEntityMovement
    {
        var actionDictionary = new Dictionary<string, MethodInfo>();
        Type myType = typeof(T);
        return actionDictionary;
    }

    #endregion

    #region Monobehaviour Callbacks

    protected void Awake()
    {
        Animator = GetComponentInChildren<Animator>();
    }

    [Inject]
    private void PostInjetc()
    {
        if (IsProductWithTraffic())
        {
            // The entity goes to the unused position after the static lifetime, 15 s by default.
            if (autoDestroy)
                Invoke("DestroyEntity", autodestroy_time);

            StartCoroutine(UpdateYPosition());
            UpdateAnimatorParameter();
        }
        else
        {
            // Outside simulation mode Update stops and no ground coroutine starts.
            enabled = false;
        }
    }


    private bool IsProductWithTraffic()
    {
        return _simMode.IsSimulationMode();
    }

    public virtual void Cross(Vector3 startPosition, Vector3 endPosition, float newKmhSpeed)
    {
        transform.position = startPosition;

        Vector3 aux = endPosition - startPosition;
        // Start and end must differ; a zero direction gives no valid look rotation.
        transform.rotation = Quaternion.LookRotation(aux);

        SetKmHSpeed(newKmhSpeed);
    }

    public void Cross(Vector3 startPosition, Vector3 endPosition)
    {
        Cross(startPosition, endPosition, kmhSpeed);
    }

    // Es importante declarar en las clases herederas este metodo como "protected override void Update()"
    // En caso contrario, se usará esta implementación que calcula la posición del paso de peatones!!
    protected virtual void Update()
    {
        if (!_stop)
        {
            // Divides by 3.6 to turn km/h into m/s; 36 km/h moves 10 m per second.
            float newSpeed = kmhSpeed / 3.6f;


            newSpeed *= GetCorrectiveSpeedValue();

            this.transform.Translate(Vector3.forward * Time.deltaTime * newSpeed);
        }
    }
    public void SetKmHSpeed(float newSpeed)
    {
        StartCoroutine(Accelerate(newSpeed));
    }

    private IEnumerator Accelerate(float toSpeed)
    {
        if (acceleration <= 0f)
        {
            kmhSpeed = toSpeed;
            UpdateAnimatorParameter();
            yield break;
        }

        // The speed ramps up or down towards the target at the acceleration rate and stops
        // exactly on the target.
        acceleration = Math.Abs(acceleration);

        while (kmhSpeed != toSpeed)
        {
            kmhSpeed = Mathf.MoveTowards(kmhSpeed, toSpeed, acceleration * Time.deltaTime);
            UpdateAnimatorParameter();
            yield return null;
        }

    }

    private IEnumerator UpdateYPosition()
    {
        // Creamos aqui los valores para no hacerlo en el bucle infinito y evitar que se construyan valores y se destruyan en bucle
        WaitForSeconds waitTime = new WaitForSeconds(0.1f);
        // The ground is sampled every 0.1 s from 5 units above, reaching 10 units down, on the
        // P_Ground layer only.
        float verticalError = 0.3f;
        float verticalOffset = 5f;
        float raycastMaxDistance = 10f;
        float hotizontalOffset = 0.7f;
        LayerMask raycastLayerMask = (1 << LayerMask.NameToLayer("P_Ground"));


        while (true)
        {
            RaycastHit hit1;

            // Evaluamos uncamente el punto que es
            if (Physics.Raycast(transform.position + Vector3.up * verticalOffset, transform.up * -1f, out hit1, raycastMaxDistance, raycastLayerMask))
            {
                bool isFlat = true;
                RaycastHit hit0, hit2;

                // En caso de que toquemos algo, evaluamos a su vez los de delante y atras
                if (Physics.Raycast(transform.position + Vector3.up * verticalOffset + transform.forward * hotizontalOffset, transform.up * -1f, out hit0, raycastMaxDistance, raycastLayerMask) &&
                    Physics.Raycast(transform.position + Vector3.up * verticalOffset - transform.forward * hotizontalOffset, transform.up * -1f, out hit2, raycastMaxDistance, raycastLayerMask))
                {
                    // El terreno es plano cuando los dos puntos delantero y trasero estan a una altura similar y todos los puntos son ascendentes o descendentes
                    float aLargo = hit2.point.y - hit1.point.y;
                    float bLargo = hit1.point.y - hit0.point.y;

                    // Counts as flat when either height step is under 0.3, or both steps have the
                    // same sign, meaning a steady slope.
                    isFlat = (Mathf.Abs(aLargo) < verticalError) || (Mathf.Abs(bLargo) < verticalError) || ((bLargo * aLargo) > 0f);
                }

                // En caso de que sea plano alineamos hacia al frente
                if (isFlat)
                {
                    // The entity tilts to the ground normal only within the angle tolerance;
                    // steeper surfaces reset it to world up.
                    if (Vector3.Angle(transform.up, hit1.normal) <= _angleTolerance)
                    {
                        transform.rotation = Quaternion.FromToRotation(transform.up, hit1.normal) * transform.rotation;
                    }
                    else
                    {
                        transform.rotation = Quaternion.FromToRotation(transform.up, Vector3.up) * transform.rotation;
                    }
                    // Sits 0.02 above the hit point.
                    transform.position = new Vector3(transform.position.x, hit1.point.y + 0.02f, transform.position.z);
                }
            }

            yield return waitTime;
        }
    }
    #endregion

    public void DestroyEntity()
    {
        transform.position = _sceneryService.SceneryData.unusedAssetsPosition;
        _spawnService.Destroy(gameObject, 5f);
    }

    private void UpdateAnimatorParameter()
    {
        if (Animator != null)
        {
        }
    }

    protected virtual float GetCorrectiveSpeedValue()
    {
        // Factor para cambiar la velocidad que suena y que las ruedas se muevan en la misma medida.
        // Si el vehiculo va en contra del vehiculo de VR, puede sonar mas rapido
        return 1.0F;
    }

    private void OnCollisionEnter(Collision collision)
    {
        Collider c = collision.collider;
        // Only the first hit by the user vehicle counts; after it the body falls under physics and
        // removal is brought forward to 3 s.
        if (!_stop && c.gameObject.layer == LayerMask.NameToLayer("P_UserVehicle"))
        {
            _stop = true;
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().useGravity = true;
            StopAnimation();

            if (autoDestroy)
            {
                CancelInvoke("DestroyEntity");
                Invoke("DestroyEntity", COLLISION_DESTROY_TIME);
            }
        }
    }

    public void OnDestroy()
    {
        StopAllCoroutines();
    }
}
