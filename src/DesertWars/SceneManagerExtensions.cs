/*
 * Caches the active scene's name and whether it is the menu. The static constructor seeds both
 * values, and an activeSceneChanged handler keeps them current.
 */
using UnityEngine.SceneManagement;

namespace DesertWars
{
	public static class SceneManagerExtensions
	{
		public static string CurrentSceneName { get; private set; }
		public static bool IsInMainMenu { get; private set;}

		static SceneManagerExtensions()
		{
			var scene = SceneManager.GetActiveScene().name;
			CurrentSceneName = scene;
			IsInMainMenu = scene == SceneNames.Menu;

			SceneManager.activeSceneChanged += (sceneFrom, sceneTo) =>
			{
				IsInMainMenu = sceneTo.name == SceneNames.Menu;
				CurrentSceneName = sceneTo.name;
			};
		}

	}
}
