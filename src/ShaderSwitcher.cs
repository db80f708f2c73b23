/*
 * While enabled, puts _targetShader on every listed renderer. On disable it restores the shader
 * found on the first child renderer's shared material at Awake. Reset fills the list with all
 * child renderers, including inactive ones.
 */
using UnityEngine;

public class ShaderSwitcher : MonoBehaviour
{
    [SerializeField]
    private Shader _targetShader;
    [SerializeField]
    private Renderer[] _renderers;

    private Shader _defaultShader;

    void Awake()
    {
        _defaultShader = GetComponentInChildren<Renderer>().sharedMaterial.shader;
    }

    void Reset()
    {
        _renderers = GetComponentsInChildren<Renderer>(true);
    }

    void OnEnable()
    {
        foreach (var rend in _renderers)
        {
            // Renderer.material creates a per-renderer material instance, so the shared material
            // asset keeps its shader.
            rend.material.shader = _targetShader;
        }
    }

    void OnDisable()
    {
        foreach (var rend in _renderers)
        {
            rend.material.shader = _defaultShader;
        }
    }
}
