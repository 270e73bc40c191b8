// Stand-in replacement for the third-party waypoint mover (not its code): written from what
// TransportController and RotateTyres call. Moves its object along the waypoints at speed, round and round.
using UnityEngine;

public class hoMove : MonoBehaviour
{
	public Transform[] waypoints;
	public float speed = 5f;
	public bool onStart;

	int nextPoint;
	bool moving;
	bool paused;

	void Start()
	{
		if (onStart)
			StartMove();
	}

	/// <summary>Sets off from the first point towards the next.</summary>
	public void StartMove()
	{
		transform.position = waypoints[0].position;
		nextPoint = 1 % waypoints.Length;
		moving = true;
	}

	/// <summary>Puts the object on the first point and stops it.</summary>
	public void ResetToFirstPosition()
	{
		transform.position = waypoints[0].position;
		nextPoint = 0;
		moving = false;
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}

	void Update()
	{
		if (!moving || paused)
			return;
		Vector3 target = waypoints[nextPoint].position, offset = target - transform.position;
		float step = speed * Time.deltaTime;
		if (offset.magnitude <= step)
		{
			transform.position = target;
			nextPoint = (nextPoint + 1) % waypoints.Length;
		}
		else
		{
			transform.position += offset.normalized * step;
		}
	}
}
