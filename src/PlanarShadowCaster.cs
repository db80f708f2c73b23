/*
 * Registers this object's renderer with the active PlanarShadowRenderer while enabled, in edit
 * mode as well, and uses the object's own Renderer when none is assigned.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlanarShadowCaster : MonoBehaviour 
{	
	public Renderer _renderer;

	void OnEnable()
	{
		if(_renderer == null)
			Reset();
		if(PlanarShadowRenderer.Instance != null)
			PlanarShadowRenderer.Instance.AddRenderer(_renderer);
	}

	void OnDisable()
	{
		if(PlanarShadowRenderer.Instance != null)
			PlanarShadowRenderer.Instance.RemoveRenderer(_renderer);
	}

	void Reset()
	{
		_renderer = GetComponent<Renderer>();
	}
}
