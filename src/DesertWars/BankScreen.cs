/*
 * Builds the bank list on start. It makes one item per bank card definition, places it under the
 * in-game or real-money container by its money type, and hands it the definition so it fills
 * itself.
 */
using LordaraLib.SharedLogic;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using LordaraLib.PremiumShop;
using LordaraLib.SharedLogic.Modules;

namespace DesertWars {
	public class BankScreen : MonoBehaviour {

        [Dependency] private Definitions _definitions;
       	[Dependency] private Purchaser _purchaser;
       	[Dependency] private Gui _gui;

        
        [SerializeField]
        private BankScreenItem _bankScreenItemPrefab;

        [SerializeField]
        private RectTransform _ingameContainer;

        [SerializeField]
        private RectTransform _realContainer;

        void Start()
        {
            ContainerHolder.Container.BuildUp(this);

            foreach (var item in _definitions.BankCardsDefs)
            {
                var container = item.MoneyType == MoneyType.Ingame ? _ingameContainer : _realContainer;

                var newItem = Instantiate(_bankScreenItemPrefab);
                var rt = newItem.GetComponent<RectTransform>();
                // Passing false keeps the clone's local layout values instead of its world
                // position under the new parent.
                rt.SetParent(container, false);

                newItem.Def = item;
            }

            // This runs after the loop, so each clone is copied while the template is still
            // active.
            _bankScreenItemPrefab.gameObject.SetActive(false);
        }

        public void Close() {
            _gui.Hide(this.gameObject);
        }
	}
}
