/*
 * Moves a pedestrian through its Animator from traffic-AI commands. Start hooks two callbacks on
 * the sibling TSTrafficAI, OnAIUpdate stores the speed and steering, and Update passes them to
 * Locomotion every frame.
 */
using UnityEngine;

public class PedestrianController : MonoBehaviour
{
	protected Animator animator;
	private float speed;
	public float direction;

	private Locomotion locomotion;

    Rigidbody body;

	void Start()
	{
        body = GetComponent<Rigidbody>();

		animator = GetComponent<Animator>();
		locomotion = new Locomotion(animator);

        var ai = GetComponent<TSTrafficAI>();
        ai.OnUpdateAI = OnAIUpdate;
        ai.UpdateCarSpeed = UpdateSpeed;
	}

    void UpdateSpeed(out float carSpeed)
    {
        // Reports velocity along the pedestrian's facing.
        carSpeed = Vector3.Dot(body.velocity, transform.forward);
    }

	void OnAIUpdate(float steering, float brake, float throttle, bool isUpSideDown)
	{
		// Throttle 0.8 with brake 0.3 gives 0.5; any brake above throttle clamps to 0.
		speed = Mathf.Clamp01(throttle - brake);
		direction = steering;
	}

	void Update()
	{
        if(animator)
        {
            // Rotation is frozen again every frame, so physics never tips the body over.
            if (body.constraints != RigidbodyConstraints.FreezeRotation)
            {
                body.constraints = RigidbodyConstraints.FreezeRotation;
            }
            // Steering is scaled by 45, so -0.5 passes -22.5.
            locomotion.Do(speed, 45f * direction);
        }
	}
}
