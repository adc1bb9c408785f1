/*
 * Steers a body toward random aim points around the player and breaks away sideways when it gets
 * too close. A state switches between approaching and a timed fly-away. Each frame the rotation
 * slerps toward the chosen heading, and a new aim point is picked every 1 to 10 seconds. Steering
 * stops while the EntityController reports the body falling.
 */
using UnityEngine;

public class EntityFollowAiTarget : MonoBehaviour
{
	private Transform player;
	public float speed = 1.0f;

	public float distanceTooClose = 30.0f;
	public float flyingAwayTime = 1.0f;

	private EntityController entityController;
	private Quaternion toRotation;
	private float prevRotY;

	enum State
	{
		FlyingTowardsTarget = 0,
		FlyingAwayTarget
	}

	private AiTargetSphere aiTarget;
	private int aiPointIdx;
	private float aiPointSwapTime;
	private State state;
	private float stateTime;

	private void Awake()
	{
		player = GameObject.FindWithTag("Player").transform;
		aiTarget = player.FindChild("AiTarget").GetComponent<AiTargetSphere>();	
		entityController = GetComponent<EntityController>();

		state = State.FlyingTowardsTarget;
		// Negative so the first Update picks an aim point.
		aiPointSwapTime = -1;
	}
	
	private void Update()
	{
		// No rotation effect by now when entity is falling
		if(entityController.isFalling())
			return;

		aiPointSwapTime -= Time.deltaTime;
		if(aiPointSwapTime < 0)
		{
			ChooseNewAiPoint();
		}

		if(state == State.FlyingTowardsTarget)
		{
			Vector3 target = aiTarget.GetAiPoint(aiPointIdx) - transform.position;
			float distanceTarget = target.magnitude;

			// If target is too close...
			if(distanceTarget <= distanceTooClose)
			{
				state = State.FlyingAwayTarget;
				stateTime = flyingAwayTime;

				// The cross product gives a heading perpendicular to the line from the player, so
				// the body veers aside for flyingAwayTime seconds.
				Vector3 dir = Vector3.Cross(transform.position - player.position, -transform.right);
				toRotation = Quaternion.LookRotation(dir);
			}
			else
			{
				toRotation = Quaternion.LookRotation(target);
			}
		}
		else if(state == State.FlyingAwayTarget)
		{
			stateTime = Mathf.Max(0, stateTime - Time.deltaTime);
			if(stateTime == 0)
				state = State.FlyingTowardsTarget;
		}
		
		transform.rotation = Quaternion.Slerp(transform.rotation, toRotation, Time.deltaTime * speed);

		// Look effect
		float deltaRot = Mathf.Clamp(prevRotY - transform.localEulerAngles.y, 0, 3.0f);
		transform.Rotate(0, 0, deltaRot, Space.Self);
		prevRotY = transform.localEulerAngles.y;
	}

	private void ChooseNewAiPoint()
	{
		aiPointIdx = Random.Range(0, aiTarget.pointCount);
		// Update counts the swap time down, and a new point is chosen when it runs out.
		aiPointSwapTime = Random.Range(1.0f, 10.0f);
	}
}
