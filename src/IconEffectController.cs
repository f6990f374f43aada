/*
 * Resets a particle emitter's energy to 3 and, 120 Update frames later, sets it to 0.
 */
using UnityEngine;

public class IconEffectController : MonoBehaviour
{
	private int Counter;

	public void Reset()
	{
		this.particleEmitter.minEnergy = 3f;
		this.particleEmitter.maxEnergy = 3f;
		Counter = 0;
	}
	
	void Update ()
	{
		this.Counter++;
		if(this.Counter == 120)
		{
			this.particleEmitter.minEnergy = 0;
			this.particleEmitter.maxEnergy = 0;
		}
	}
}
