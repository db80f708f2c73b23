using System.Collections.Generic;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	/// <summary>
	/// Where to buy an item's tokens: the token shop's slots (three, as in the premium shop) that sell them,
	/// each bought through its TokenShopItem; a note when none does. Close hides it.
	/// </summary>
	public class TokenPacksScreen : MonoBehaviour
	{
		private const int SlotCount = 3;

		[Dependency] private Gui _gui;
		[Dependency] private Definitions _definitions;
		[Dependency] private TokenShopModule _tokenShopModule;

		[SerializeField] private TokenShopItem _packPrefab;
		[SerializeField] private Transform _container;
		[SerializeField] private GameObject _noPacks;
		[SerializeField] private Button _closeButton;

		private readonly List<TokenShopItem> _packs = new List<TokenShopItem>();

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			_closeButton.onClick.AddListener(() => _gui.Hide(gameObject));
		}

		public void ShowPacksForItemId(string itemId)
		{
			foreach (var pack in _packs)
				Destroy(pack.gameObject);
			_packs.Clear();

			for (var slot = 0; slot < SlotCount; slot++)
			{
				var def = _definitions.TokenShopItemDefDict[_tokenShopModule.GetItemInSlot(slot).ItemDefId];
				if (def.ItemId != itemId)
					continue;
				var pack = Instantiate(_packPrefab, _container, false);
				pack.slotId = slot;
				pack.Refresh();
				_packs.Add(pack);
			}
			_noPacks.SetActive(_packs.Count == 0);
		}
	}
}
