using System.Collections.Generic;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Updates the targets of every car's selector but the main player's, which updates itself.
	/// </summary>
	public class TargetSelectionDispatcher : MonoBehaviour
	{
		private readonly List<TargetSelector> _selectors = new List<TargetSelector>();

		public void AddTargetSelector(TargetSelector selector)
		{
			if (!_selectors.Contains(selector))
				_selectors.Add(selector);
		}

		public void RemoveTargetSelector(TargetSelector selector)
		{
			_selectors.Remove(selector);
		}

		private void Update()
		{
			for (int i = _selectors.Count - 1; i >= 0; i--)
			{
				if (_selectors[i] == null)
					_selectors.RemoveAt(i);
				else
					_selectors[i].UpdateTargets();
			}
		}
	}
}
