// Stand-in for UnityEngine.Gradient (Unity engine): a colour gradient value, held and passed on.
using System;

namespace UnityEngine
{
	[Serializable]
	public class Gradient
	{
	}
}
