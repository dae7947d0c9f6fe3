/*
 * Every frame, sets each listed particle system's start size to its cached startSize times half
 * the parent's world x scale. Under a PlayerObject the component removes itself instead.
 */
using UnityEngine;

public class PFXStartLifeTimeModifiier : MonoBehaviour {

	[SerializeField] 
	private PFXModification[] myPFX;

	

	// Use this for initialization
	void Start () {
		
		// Destroying here means no sizes are cached and Update never rescales.
		if(GetComponentInParent<PlayerObject>() != null)
		{
			Destroy(this);
			return;
		}

		//cache the starting sizes
		for (int i = 0; i < myPFX.Length; i++)
		{
			myPFX[i].defaultSize = myPFX[i].startSize;
		}
	}

	// Update is called once per frame
	void Update () {

		// Checked again each frame, so the component stops rescaling once it sits under a
		// PlayerObject.
		if(GetComponentInParent<PlayerObject>() != null)
		{
			return;	
		}


		for (int i = 0; i < myPFX.Length; i++)
		{
			// Example: startSize 2 and parent lossyScale.x 3 give 2 * 3 / 2 = 3.
			myPFX[i].PFX.startSize = myPFX[i].defaultSize  * this.transform.parent.lossyScale.x / 2;
		}
	}


	[System.Serializable]
	public class PFXModification
	{
		public ParticleSystem PFX;
		public float startSize;
		[HideInInspector]
		public float defaultSize;
	}

}
