// Stand-in for SceneManagerHelper (Photon PUN classic).
using UnityEngine.SceneManagement;

public class SceneManagerHelper
{
	public static int ActiveSceneBuildIndex { get { return SceneManager.GetActiveScene().buildIndex; } }
}
