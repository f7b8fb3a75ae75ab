using UnityEngine;

/// <summary>
/// Drives the car along +x while the pedal is held. Turbo drives it at turboSpeed while it is held
/// and t lasts, spending turboPerSecond of t each second.
/// </summary>
public class CarMotor : MonoBehaviour
{
	/// <summary>
	/// Distance driven this run; Start sets it back to 0.
	/// </summary>
	public static float distanceTraveled;

	public float t;
	public float maxTurbo = 100f;

	public float speed = 10f;
	public float turboSpeed = 20f;
	public float turboPerSecond = 20f;

	bool _riding;
	bool _turbo;

	void Start()
	{
		distanceTraveled = 0f;
	}

	void Update()
	{
		float curSpeed = 0f;

		if (_riding)
		{
			curSpeed = speed;
		}

		if (_turbo && t > 0f)
		{
			curSpeed = turboSpeed;
			t -= turboPerSecond * Time.deltaTime;
			if (t < 0f)
			{
				t = 0f;
			}
		}

		if (curSpeed > 0f)
		{
			float distance = curSpeed * Time.deltaTime;
			Vector3 pos = transform.position;
			pos.x += distance;
			transform.position = pos;
			distanceTraveled += distance;
		}
	}

	// HUD calls OnRideRelease and OnTurboPress every frame, so only changes are logged.

	public void OnRidePress()
	{
		if (!_riding)
		{
			_riding = true;
			Debug.Log("CarMotor: pedal pressed");
		}
	}

	public void OnRideRelease()
	{
		if (_riding)
		{
			_riding = false;
			Debug.Log("CarMotor: pedal released");
		}
	}

	public void OnTurboPress()
	{
		if (!_turbo)
		{
			_turbo = true;
			Debug.Log("CarMotor: turbo pressed, t " + t);
		}
	}

	public void OnTurboRelease()
	{
		if (_turbo)
		{
			_turbo = false;
			Debug.Log("CarMotor: turbo released, t " + t);
		}
	}
}
