/*
 * In Start, enables or disables the listed behaviours once. Any scene not named as the menu counts
 * as battle, so each flag covers one side.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DesertWars
{
	public class SceneDependentComponent : MonoBehaviour
	{
		[SerializeField] private Behaviour[] _components;
		[SerializeField] private bool _activeInMenu = true;
		[SerializeField] private bool _activeInBattle = true;

		private void Start()
		{
			var currentScene = SceneManager.GetActiveScene().name;
			bool inMenu = currentScene == SceneNames.Menu;
			bool active = (inMenu && _activeInMenu) || (!inMenu && _activeInBattle);
			foreach (var c in _components)
			{
				c.enabled = active;
			}
		}
	}
}
