/*
 * Renders this object's camera into a private square render texture and hands that texture to the
 * projector through a fresh copy of the material. The texture and material are created on enable
 * and destroyed on disable, in edit mode too.
 */
using UnityEngine;
[ExecuteInEditMode]
public class ProjectorShadowController : MonoBehaviour
{
    [SerializeField]
    private Material _materialPrefab;
    private Material _materialInstance;
    private RenderTexture _shadowTexture;

    [SerializeField]
    private int _shadowResolution = 1024;
    
    void OnEnable()
    {
        _materialInstance = Instantiate(_materialPrefab);
        // A resolution of 1024 gives a 1024x1024 texture with a 16-bit depth buffer.
        _shadowTexture = new RenderTexture(_shadowResolution, _shadowResolution, 16);
        var projector = GetComponent<Projector>();
        projector.material = _materialInstance;
        GetComponent<Camera>().targetTexture = _shadowTexture;
        _materialInstance.SetTexture("_ShadowTex", _shadowTexture);
    }

    void OnDisable()
    {
        GetComponent<Camera>().targetTexture = null;
        // DestroyImmediate is needed because Destroy cannot run in edit mode.
        DestroyImmediate(_materialInstance);
        DestroyImmediate(_shadowTexture);
    }
}
