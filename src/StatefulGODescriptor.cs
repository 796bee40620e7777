using UnityEngine;

/// <summary>
/// This component allows a GO to keep its state even if it is maked inactive. This is usefull for physically 
/// delayed objects. If a Rigidbody is present, then it is considered that there are no child objects and only 
/// the root gameobject is taken into account.
/// </summary>
public class StatefulGODescriptor : MonoBehaviour
{
    /// <summary>
    /// State saved at Awake: one entry for a rigidbody root, or one per child otherwise.
    /// </summary>
    private struct GOState
    {
        public Vector3 position;
        public Quaternion rotarion;
        public bool hasJoint;
        public Rigidbody connectedBody;
        public Rigidbody ownRigidbody;
        public float breakforce;
        public bool composedGO;
    }

    private GOState[] goStates;

    private Vector3 m_initialPosition;
    private Quaternion m_initialRotation;

    void Awake()
    {
        m_initialPosition = transform.position;
        m_initialRotation = transform.rotation;

        // The GO could be a whole single object, like a column present in two colliding objects 
        // or just a composition of gameobjects, like in the case of a colliding bike.
        var ownRigidbody = GetComponent<Rigidbody>();
        if (ownRigidbody != null)
        {      
            goStates = new GOState[] { new GOState()
            {
                ownRigidbody = ownRigidbody,
                composedGO = false,
                position = m_initialPosition,
                rotarion = m_initialRotation
            }};
        }
        else
        {
            // Iterate through all childs and store their initial state
            goStates = new GOState[transform.childCount];

            for (int i = 0; i < transform.childCount; i++)
            {
                var goChild = transform.GetChild(i);
                var goState = new GOState()
                {
                    ownRigidbody = goChild.GetComponent<Rigidbody>(),
                    position = goChild.localPosition,
                    rotarion = goChild.localRotation
                };

                // Joint settings are kept so a joint that broke apart can be rebuilt on respawn.
                var goJointComponent = goChild.GetComponent<FixedJoint>();
                if (goJointComponent != null)
                {  
                    goState.hasJoint = true;
                    goState.connectedBody = goJointComponent.connectedBody;
                    goState.breakforce = goJointComponent.breakForce;
                }

                goStates[i] = goState;
            }  
        }
    }

    void OnDestroy()
    {
        goStates = null;
    }

    /// <summary>
    /// Puts the object back where it was at Awake and clears its motion.
    /// </summary>
    public void Respawn()
    {
        transform.position = m_initialPosition;
        transform.rotation = m_initialRotation;

        var ownRigidbody = GetComponent<Rigidbody>();
        if (ownRigidbody != null)
        {
            // Deactivating and turning kinematic lets the transform be moved without physics
            // pulling it back.
            gameObject.SetActive(false);
            ownRigidbody.isKinematic = true;

            var goState = goStates[0];  
            transform.position = goState.position;
            transform.rotation = goState.rotarion;

            ownRigidbody.velocity = Vector3.zero;
            ownRigidbody.Sleep();
            ownRigidbody.isKinematic = false;
            gameObject.SetActive(true);
        }
        else
        {
            // a series of recognized components
            for (int i = 0; i < transform.childCount; i++)
            {
                var goChild = transform.GetChild(i);
                var goState = goStates[i];

                // Disable and make the rigidbody kinematic, otherwise,
                // the component wont move in world space  
                goChild.gameObject.SetActive(false);
                // Every child must carry a Rigidbody when the root has none, or this line throws.
                var rigidbpody = goChild.GetComponent<Rigidbody>();
                rigidbpody.isKinematic = true;

                goChild.localPosition = goState.position;
                goChild.localRotation = goState.rotarion;
                if (goState.hasJoint)
                {
                    var fj = goChild.gameObject.GetComponent<FixedJoint>();
                    // A FixedJoint is destroyed when it breaks, so a new one is added when it is
                    // missing.
                    if (fj == null)
                    {
                        fj = goChild.gameObject.AddComponent<FixedJoint>();
                    }
                    fj.connectedBody = goState.connectedBody;
                    fj.breakForce = goState.breakforce;
                }

                // Clean all forces and kinematic state.
                rigidbpody.velocity = Vector3.zero;
                rigidbpody.Sleep();
                rigidbpody.isKinematic = false;
                goChild.gameObject.SetActive(true);
            }
        }
    }
}
