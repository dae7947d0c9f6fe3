/*
 * Raises each particle system's emission rate in proportion to how far along x this object is, on
 * top of the rate each system started with.
 */
using UnityEngine;

public class EmissionByPosition : MonoBehaviour
{
	public float distanceToEmissionRatio;
	public ParticleSystem[] particleEffects;
	float[] defaultEmission;
	float startPos;
	float timer;
	public float updateDelay;

	private void Start()
	{
		defaultEmission = new float[particleEffects.Length];
		if (GameController.CheckpointSystem)
		{
			startPos = PlayerPrefs.GetInt("CheckPoint") * 100;
		}

		for (int i = 0; i < particleEffects.Length; i++)
		{
			defaultEmission[i] = particleEffects[i].emission.rate.constant;
		}
	}

	// Update is called once per frame
	void Update()
	{
		timer += Time.deltaTime;
		if (timer > updateDelay)
		{
			for (int i = 0; i < particleEffects.Length; i++)
			{
				ParticleSystem.EmissionModule emission = particleEffects[i].emission;
				ParticleSystem.MinMaxCurve rate = emission.rate;
				// Example: a starting rate of 5, an x of 20, a checkpoint offset of 100 and a
				// ratio of 0.1 give 5 + 120 × 0.1 = 17.
				rate.constant = defaultEmission[i] + (transform.position.x + startPos) * distanceToEmissionRatio;
				emission.rate = rate;
			}
		}
	}
}
