using DG.Tweening;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// A pop: each time it is enabled the object starts at Scale times its size and shrinks back over Duration.
	/// </summary>
	public class TweenAnimation : MonoBehaviour
	{
		[SerializeField] private float _scale = 1.5f;
		[SerializeField] private float _duration = 0.3f;

		private Vector3 _size;
		private Tween _tween;

		private void Awake()
		{
			_size = transform.localScale;
		}

		private void OnEnable()
		{
			transform.localScale = _size * _scale;
			_tween = transform.DOScale(_size.x, _duration);
		}

		private void OnDisable()
		{
			_tween.Kill();
			transform.localScale = _size;
		}
	}
}
