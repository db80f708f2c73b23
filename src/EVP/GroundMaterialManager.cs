/*
 * Maps physic materials to per-surface vehicle settings. Each GroundMaterial pairs a
 * PhysicMaterial with tire mark and particle renderers, a surface type, grip and drag, and the
 * manager finds an entry by linear search.
 */
using UnityEngine;

namespace EVP
{

  [System.Serializable]
  public class GroundMaterial
  {
    public enum SurfaceType { Hard, Soft };
    public PhysicMaterial physicMaterial;
    public TireMarksRenderer marksRenderer;
    public TireParticleEmitter particleEmitter;
    public SurfaceType surfaceType = SurfaceType.Hard;
    public float grip = 1.0f;
    public float drag = 0.1f;
  }

  /// <summary>
  /// Keep ground materials for main physics controller.
  /// </summary>
  public class GroundMaterialManager : MonoBehaviour
  {
    public GroundMaterial[] groundMaterials = new GroundMaterial[0];

    // Return ground material if found in manager.
    public GroundMaterial GetGroundMaterial(PhysicMaterial physicMaterial)
    {
      for (int n = 0, count = groundMaterials.Length; n < count; n++)
      {
        // The first match wins, and null means the surface is not listed.
        if (groundMaterials[n].physicMaterial == physicMaterial)
          return groundMaterials[n];
      }
      return null;
    }
  }

}
