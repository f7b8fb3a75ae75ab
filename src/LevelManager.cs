using UnityEngine;

/// <summary>
/// Keeps the chunk the car is in; CheckForColliding sets it.
/// </summary>
public class LevelManager : MonoBehaviour
{
	private Chunk _currentChunk;

	public Chunk CurrentChunk
	{
		get { return _currentChunk; }
		set
		{
			if (_currentChunk != value)
			{
				_currentChunk = value;
				Debug.Log("LevelManager: current chunk " + value.gameObject.name);
			}
		}
	}
}
