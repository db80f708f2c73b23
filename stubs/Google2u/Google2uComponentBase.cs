// Stand-in for Google2u.Google2uComponentBase (Google2u); the files only import the namespace.
using UnityEngine;

namespace Google2u
{
	public abstract class Google2uComponentBase : MonoBehaviour
	{
	}
}
