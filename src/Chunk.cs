using UnityEngine;

/// <summary>
/// A piece of track. CheckForColliding sits in its children and makes it the current chunk.
/// </summary>
public class Chunk : MonoBehaviour
{
}
