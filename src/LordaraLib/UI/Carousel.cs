using UnityEngine;
using UnityEngine.UI;

namespace LordaraLib.UI
{
	/// <summary>
	/// A horizontal row of items scrolled through scrollRect.
	/// </summary>
	public class Carousel : MonoBehaviour
	{
		public ScrollRect scrollRect;
	}
}
