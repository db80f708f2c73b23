using System.Collections;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The car's body: a placeholder model under the car, named after the car def and sized like a car, and
	/// the fading of the whole car's renderers on death and respawn.
	/// </summary>
	public class BodyChanger : MonoBehaviour
	{
		const float DefaultFadeTime = 1f;
		static readonly Vector3 BodySize = new Vector3(2f, 1.5f, 4.5f);

		[Dependency] private Definitions _definitions;

		/// <summary>
		/// Where the weapon sits; the garage camera frames it when choosing weapons.
		/// </summary>
		[SerializeField] public Transform _weaponRight;

		private Transform _model;
		private Coroutine _fade;
		private bool _visible = true;

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
		}

		public void ApplyCarState(CarState carState)
		{
			LoadCarModel(_definitions.CarDefDict[carState.CarId]);
		}

		public void LoadCarModel(CarDef carDef)
		{
			if (_model != null)
				Destroy(_model.gameObject);
			var model = new GameObject(carDef.Id, typeof(MeshRenderer));
			_model = model.transform;
			_model.SetParent(transform, false);
			_model.localPosition = Vector3.up * (BodySize.y / 2f);
			_model.localScale = BodySize;
			model.layer = gameObject.layer;
			model.GetComponent<Renderer>().enabled = _visible;
		}

		/// <summary>
		/// The body model's box in world space.
		/// </summary>
		public Bounds GetBoundingBox()
		{
			return _model == null ? new Bounds(transform.position, Vector3.zero) : new Bounds(_model.position, _model.lossyScale);
		}

		public void FadeIn()
		{
			Fade(true, DefaultFadeTime);
		}

		/// <summary>
		/// Fades the car out over the time, then hides it; 0 hides it at once.
		/// </summary>
		public void FadeOut(float time = DefaultFadeTime)
		{
			Fade(false, time);
		}

		private void Fade(bool visible, float time)
		{
			if (_fade != null)
				StopCoroutine(_fade);
			_fade = null;
			_visible = visible;
			var renderers = GetComponentsInChildren<Renderer>(true);
			if (time <= 0f || !gameObject.activeInHierarchy)
				Finish(renderers, visible);
			else
				_fade = StartCoroutine(FadeRoutine(renderers, visible, time));
		}

		private IEnumerator FadeRoutine(Renderer[] renderers, bool visible, float time)
		{
			foreach (var r in renderers)
				r.enabled = true;
			for (float t = 0f; t < time; t += Time.deltaTime)
			{
				SetAlpha(renderers, visible ? t / time : 1f - t / time);
				yield return null;
			}
			Finish(renderers, visible);
			_fade = null;
		}

		private static void Finish(Renderer[] renderers, bool visible)
		{
			SetAlpha(renderers, 1f);
			foreach (var r in renderers)
				r.enabled = visible;
		}

		private static void SetAlpha(Renderer[] renderers, float alpha)
		{
			foreach (var r in renderers)
			{
				if (r == null || r.sharedMaterial == null)
					continue;
				var color = r.material.color;
				color.a = alpha;
				r.material.color = color;
			}
		}
	}
}
