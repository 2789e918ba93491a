using UnityEngine;

/// <summary>
/// The ball the player kicks.
/// </summary>
public class Ball : MonoBehaviour
{
	public float velocity()
	{
		return GetComponent<Rigidbody>().velocity.magnitude;
	}
}
