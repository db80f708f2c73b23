using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	/// <summary>
	/// One effect on the car, shown on the HUD: its icon, the part of it still to run and whether it is cooling
	/// down. An icon with no effect stays hidden until the HUD gives it one.
	/// </summary>
	public class EffectIcon : MonoBehaviour
	{
		[Dependency] private SpritesDatabase _spritesDatabase;

		[SerializeField] private Image _icon;
		[SerializeField] private Image _remaining;
		[SerializeField] private GameObject _cooldown;

		public Effect effect;

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			if (effect == null)
				gameObject.SetActive(false);
		}

		public void SetEffect(Effect e)
		{
			effect = e;
			// A new icon hides itself as it wakes; its effect shows it again.
			gameObject.SetActive(true);
			// An icon first shown while the HUD is hidden has not woken yet.
			if (_spritesDatabase == null)
				ContainerHolder.Container.BuildUp(this);
			_icon.sprite = _spritesDatabase.GetSprite("effect_" + e.type.ToString().ToLower());
			Update();
		}

		private void Update()
		{
			if (effect == null)
				return;
			_remaining.fillAmount = 1f - effect.progress;
			_cooldown.SetActive(effect.isCooldown);
		}
	}
}
