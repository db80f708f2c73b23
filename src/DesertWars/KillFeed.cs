using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	/// <summary>
	/// The HUD's list of recent kills, newest on top: killer's and victim's car icons on a row coloured by the
	/// killer's side. A row goes after a few seconds, or when the list is full.
	/// </summary>
	public class KillFeed : MonoBehaviour
	{
		private const int MaxRows = 4;
		private const float RowSeconds = 5f;

		[SerializeField] private KillFeedRow _rowPrefab;
		[SerializeField] private Color _myTeamColor = new Color(0.2f, 0.6f, 1f, 0.8f);
		[SerializeField] private Color _enemyTeamColor = new Color(1f, 0.25f, 0.2f, 0.8f);

		private readonly List<KillFeedRow> _rows = new List<KillFeedRow>();

		public void ClearFeed()
		{
			foreach (var row in _rows)
				Destroy(row.gameObject);
			_rows.Clear();
		}

		public void OnKill(bool killerIsMyTeam, Sprite killer, Sprite victim)
		{
			if (_rows.Count == MaxRows)
				RemoveOldest();
			var row = Instantiate(_rowPrefab, transform, false);
			row.transform.SetSiblingIndex(0);
			row.Set(killerIsMyTeam ? _myTeamColor : _enemyTeamColor, killer, victim);
			_rows.Add(row);
		}

		private void Update()
		{
			while (_rows.Count > 0 && Time.time - _rows[0].ShownAt > RowSeconds)
				RemoveOldest();
		}

		private void RemoveOldest()
		{
			Destroy(_rows[0].gameObject);
			_rows.RemoveAt(0);
		}
	}

	public class KillFeedRow : MonoBehaviour
	{
		[SerializeField] private Image _background;
		[SerializeField] private Image _killer;
		[SerializeField] private Image _victim;

		public float ShownAt { get; private set; }

		public void Set(Color color, Sprite killer, Sprite victim)
		{
			_background.color = color;
			_killer.sprite = killer;
			_victim.sprite = victim;
			ShownAt = Time.time;
		}
	}
}
