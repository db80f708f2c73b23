/*
 * While enabled, overrides the renderer's reflection probe usage. On disable, it restores the
 * value captured in Awake.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class SetMeshRendererSettings : MonoBehaviour
{
	[SerializeField] private ReflectionProbeUsage _reflectionProbeUsage;
	[SerializeField] private Renderer _renderer;
	
	private ReflectionProbeUsage _defaultReflectionProbeUsage;

	private void Awake()
	{
		// Awake runs before the first OnEnable, so this captures the original value before it is
		// overridden.
		_defaultReflectionProbeUsage = _renderer.reflectionProbeUsage;
	}

	private void OnEnable()
	{
		_renderer.reflectionProbeUsage = _reflectionProbeUsage;
	}

	private void OnDisable()
	{
		_renderer.reflectionProbeUsage = _defaultReflectionProbeUsage;
	}

	private void Reset()
	{
		_renderer = GetComponent<Renderer>();
	}
}
