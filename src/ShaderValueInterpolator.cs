using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Animates a float property of a graphic's material from one value to another and back.
/// </summary>
public class ShaderValueInterpolator : MonoBehaviour
{
	[SerializeField] private Graphic _graphic;
	[SerializeField] private string _propertyName;
	[SerializeField] private float _from;
	[SerializeField] private float _to = 1f;
	[SerializeField] private float _duration = 0.5f;

	public void DoAnimations()
	{
		StopAllCoroutines();
		StartCoroutine(Animate());
	}

	private IEnumerator Animate()
	{
		var material = _graphic.material;
		for (float t = 0; t < _duration * 2; t += Time.deltaTime)
		{
			float k = Mathf.PingPong(t / _duration, 1f);
			material.SetFloat(_propertyName, Mathf.Lerp(_from, _to, k));
			yield return null;
		}
		material.SetFloat(_propertyName, _from);
	}
}
