using LordaraLib.SharedLogic.Modules;
using UnityEngine;

namespace LordaraLib.Chests
{
	/// <summary>
	/// Shows one chest reward; each game draws its reward kinds in a subclass.
	/// </summary>
	public class ChestsRewardDrawer : MonoBehaviour
	{
		public virtual void Draw(ChestsRewardDef chestsRewardDef)
		{
		}
	}
}
