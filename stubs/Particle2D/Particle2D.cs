// Stand-in for the 2D particle plug-in (world-space Particle2DSystem, UI Particle2DUGUI): Play emits
// for a short time; nothing is drawn, the plays are only counted.
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
	float _left;
	public bool isPlaying { get; private set; }
	public int playCount { get; private set; }

	public void Play() { isPlaying = true; playCount++; _left = 0.5f; }

	void Update() { if (isPlaying && (_left -= Time.deltaTime) <= 0) isPlaying = false; }
}

public class Particle2DUGUI : MonoBehaviour
{
	float _left;
	public bool isPlaying { get; private set; }
	public int playCount { get; private set; }

	public void Play() { isPlaying = true; playCount++; _left = 0.5f; }

	void Update() { if (isPlaying && (_left -= Time.deltaTime) <= 0) isPlaying = false; }
}
