/*
 * In Start, activates or deactivates its whole GameObject once. Any active scene other than the
 * menu counts as battle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DesertWars
{
	public class SceneDependentObject : MonoBehaviour
	{
		[SerializeField] private bool ActiveInMenu = true;
		[SerializeField] private bool ActiveInBattle = true;

		private void Start()
		{
			var currentScene = SceneManager.GetActiveScene().name;
			bool inMenu = currentScene == SceneNames.Menu;
			gameObject.SetActive((inMenu && ActiveInMenu) || (!inMenu && ActiveInBattle));
		}
	}
}
