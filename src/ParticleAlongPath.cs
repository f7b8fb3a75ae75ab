using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The end screen's coin effect: _particle flies once along the _path points at _speed units per
/// second, then hides.
/// </summary>
public class ParticleAlongPath : MonoBehaviour
{
	private static ParticleAlongPath _instance;

	public List<Transform> _path = new List<Transform>();
	public GameObject _particle;
	public float _speed = 10f;

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Does nothing when the scene has no effect.
	/// </summary>
	public static void StartEffect()
	{
		if (_instance == null)
		{
			return;
		}
		_instance.StartCoroutine(_instance.MoveAlongPath());
	}

	IEnumerator MoveAlongPath()
	{
		Debug.Log("ParticleAlongPath: effect started");
		_particle.SetActive(true);

		if (_path.Count > 0)
		{
			_particle.transform.position = _path[0].position;
		}

		for (int i = 1; i < _path.Count; i++)
		{
			Vector3 from = _path[i - 1].position;
			Vector3 to = _path[i].position;
			float duration = Vector3.Distance(from, to) / _speed;
			float time = 0f;

			while (time < duration)
			{
				time += Time.deltaTime;
				_particle.transform.position = Vector3.Lerp(from, to, time / duration);
				yield return null;
			}
			_particle.transform.position = to;
		}

		_particle.SetActive(false);
		Debug.Log("ParticleAlongPath: effect ended");
	}
}
