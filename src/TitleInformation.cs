/*
 * Holds two scene-wired icon helpers. OrbController shows at most one of ten orb icons, picked by
 * item id, after hiding all of them; the tenth icon is optional, and every access to it is
 * null-checked. ParticleController sets emitter values: Init collects the assigned particle fields
 * into a list once, and the Vector2 setters apply a min/max pair to one list entry or to all of
 * them.
 */
using UnityEngine;


/// <summary>
/// Icons 1 to 9 must be assigned, since they are used without a null check; only IconOrb10 may be
/// left empty.
/// </summary>
public class OrbController : MonoBehaviour
{
	public GameObject IconOrb1;
	public GameObject IconOrb2;
	public GameObject IconOrb3;
	public GameObject IconOrb4;
	public GameObject IconOrb5;
	public GameObject IconOrb6;
	public GameObject IconOrb7;
	public GameObject IconOrb8;
	public GameObject IconOrb9;
	public GameObject IconOrb10;

	public void Clear()
	{
		IconOrb1.SetActive(false);
		IconOrb2.SetActive(false);
		IconOrb3.SetActive(false);
		IconOrb4.SetActive(false);
		IconOrb5.SetActive(false);
		IconOrb6.SetActive(false);
		IconOrb7.SetActive(false);
		IconOrb8.SetActive(false);
		IconOrb9.SetActive(false);
		if (IconOrb10) IconOrb10.SetActive(false);

	}
	public void Set(int item_id)
	{
		SetOrb(item_id);
	}
	// Update is called once per frame
	private void Update()
	{
	}

	private void SetOrb(int item_id)
	{
		IconOrb1.SetActive(false);
		IconOrb2.SetActive(false);
		IconOrb3.SetActive(false);
		IconOrb4.SetActive(false);
		IconOrb5.SetActive(false);
		IconOrb6.SetActive(false);
		IconOrb7.SetActive(false);
		IconOrb8.SetActive(false);
		IconOrb9.SetActive(false);
		if (IconOrb10) IconOrb10.SetActive(false);
		// Ids outside 100100–100109 leave every icon hidden. Icon numbers do not follow id order:
		// 100100 lights IconOrb5 and 100105 lights IconOrb10.
		switch (item_id)
		{
			case 100100:
				IconOrb5.SetActive(true);
				break;
			case 100101:
				IconOrb1.SetActive(true);
				break;
			case 100102:
				IconOrb2.SetActive(true);
				break;
			case 100103:
				IconOrb3.SetActive(true);
				break;
			case 100104:
				IconOrb4.SetActive(true);
				break;
			case 100105:
				if (IconOrb10) IconOrb10.SetActive(true);
				break;
			case 100106:
				IconOrb6.SetActive(true);
				break;
			case 100107:
				IconOrb7.SetActive(true);
				break;
			case 100108:
				IconOrb8.SetActive(true);
				break;
			case 100109:
				IconOrb9.SetActive(true);
				break;
    
		}

	}

}
public class ParticleController : MonoBehaviour
{

	public GameObject particle1;
	public GameObject particle2;
	public GameObject particle3;
	public GameObject particle4;
	public GameObject particle5;
	public GameObject particle6;
	public GameObject particle7;
	public GameObject particle8;
	public GameObject particle9;
	public GameObject particle10;

	private System.Collections.Generic.List<GameObject> particleArray = new System.Collections.Generic.List<GameObject>();

	/// <summary>
	/// Sets zero energy on every assigned emitter and skips unassigned fields. It reads the fields
	/// directly rather than the list that the overloads use.
	/// </summary>
	public void SetEnergy()
	{
		if (particle1)
		{
			particle1.particleEmitter.minEnergy = 0.0f;
			particle1.particleEmitter.maxEnergy = 0.0f;
		}
		if (particle2)
		{
			particle2.particleEmitter.minEnergy = 0.0f;
			particle2.particleEmitter.maxEnergy = 0.0f;
		}
		if (particle3)
		{
			particle3.particleEmitter.minEnergy = 0.0f;
			particle3.particleEmitter.maxEnergy = 0.0f;
		}
		if (particle4)
		{
			particle4.particleEmitter.minEnergy = 0.0f;
			particle4.particleEmitter.maxEnergy = 0.0f;
		}
		if (particle5)
		{
			particle5.particleEmitter.minEnergy = 0.0f;
			particle5.particleEmitter.maxEnergy = 0.0f;
		}
		if (particle6)
		{
			particle6.particleEmitter.minEnergy = 0.0f;
			particle6.particleEmitter.maxEnergy = 0.0f;
		}
		if (particle7)
		{
			particle7.particleEmitter.minEnergy = 0.0f;
			particle7.particleEmitter.maxEnergy = 0.0f;
		}
		if (particle8)
		{
			particle8.particleEmitter.minEnergy = 0.0f;
			particle8.particleEmitter.maxEnergy = 0.0f;
		}
		if (particle9)
		{
			particle9.particleEmitter.minEnergy = 0.0f;
			particle9.particleEmitter.maxEnergy = 0.0f;
		}
		if (particle10)
		{
			particle10.particleEmitter.minEnergy = 0.0f;
			particle10.particleEmitter.maxEnergy = 0.0f;
		}
	}
	
	public void SetSize(Vector2 _size, int pIndex)
	{
		Init();
		// pIndex counts only assigned particles, so if particle2 is empty, index 1 addresses
		// particle3. -1 targets all entries, indices at or past the count return early, and other
		// negative values match nothing.
		if (pIndex >= particleArray.Count)
			return;
		for (int num= 0; num<particleArray.Count; num++)
		{
			if (pIndex == num || pIndex == -1)
			{
				GameObject obj = particleArray[num];
				ParticleEmitter emit = obj.GetComponent<ParticleEmitter>();
				// x becomes the minimum and y the maximum; the energy and emission setters pair
				// the values the same way.
				emit.minSize = _size.x;
				emit.maxSize = _size.y;
			}
		}
	}

	public void SetEnergy(Vector2 _size, int pIndex)
	{
		Init();
		if (pIndex >= particleArray.Count)
			return;
		for (int num = 0; num < particleArray.Count; num++)
		{
			if (pIndex == num || pIndex == -1)

			{
				GameObject obj = particleArray[num];
				ParticleEmitter emit = obj.GetComponent<ParticleEmitter>();
				emit.minEnergy = _size.x;
				emit.maxEnergy = _size.y;
			}
		}
	}
	/// <summary>
	/// Emission uses the same index rule as SetSize and SetEnergy.
	/// </summary>
	public void SetEmission(Vector2 _size, int pIndex)
	{
		Init();
		if (pIndex >= particleArray.Count)
			return;
		for (int num = 0; num < particleArray.Count; num++)
		{
			if (pIndex == num || pIndex == -1)
			{
				GameObject obj = particleArray[num];
				ParticleEmitter emit = obj.GetComponent<ParticleEmitter>();
				emit.minEmission = _size.x;
				emit.maxEmission = _size.y;
			}
		}
	}
	public void Init()
	{
		// The list is filled only while it is empty, so repeated setter calls add no duplicates.
		// Fields assigned after the first fill are not picked up, and if no field was assigned,
		// the fill is tried again on each call.
		if (particleArray.Count == 0)
		{
			if (particle1)
				particleArray.Add(particle1);
			if (particle2)
				particleArray.Add(particle2);
			if (particle3)
				particleArray.Add(particle3);
			if (particle4)
				particleArray.Add(particle4);
			if (particle5)
				particleArray.Add(particle5);
			if (particle6)
				particleArray.Add(particle6);
			if (particle7)
				particleArray.Add(particle7);
			if (particle8)
				particleArray.Add(particle8);
			if (particle9)
				particleArray.Add(particle9);
			if (particle10)
				particleArray.Add(particle10);
		}
	}
}
