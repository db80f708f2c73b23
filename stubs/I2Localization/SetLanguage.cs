// Stand-in for I2.Loc.SetLanguage (I2 Localization); the files only import the namespace.
using UnityEngine;

namespace I2.Loc
{
	public class SetLanguage : MonoBehaviour
	{
	}
}
