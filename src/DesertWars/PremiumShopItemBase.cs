/*
 * Common base for premium shop cards, holding the injected store, localization and sprite services
 * and the shared Name, Price and Icon fields. Awake subscribes the virtual UpdatePrice and
 * UpdateView to the products-loaded and locale events, and OnDestroy removes both; subclasses
 * override these methods to fill the card. It also toggles the best-offer and popular badges and
 * the particle highlight, and gives subclasses helpers that start and stop countdowns on an
 * UpdateProvider by handle.
 */
using System.Collections;
using DesertWars;
using LordaraLib.Localization;
using LordaraLib.PremiumShop;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using LordaraLib.Utils;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

namespace DesertWars
{
    public class PremiumShopItemBase : MonoBehaviour
    {
        [Dependency]
        protected DesertWarsPurchaser _purchaser;

        [Dependency]
        protected PremiumModule _premiumModule;

        [Dependency]
        protected SpritesDatabase _spritesDatabase;

        [Dependency]
        protected LocalizationData _loc;

        [Dependency]
        protected Rarity _rarity;

        [SerializeField]
        protected TextMeshProUGUI Name;

        [SerializeField]
        protected TextMeshProUGUI Price;

        [SerializeField]
        protected Image Icon;

        /// <summary>
        /// Inspector switch; subclasses ignore clicks while it is false.
        /// </summary>
        [SerializeField]
        protected bool _clickable = true;

        [SerializeField]
        protected GameObject _bestOffer;

        [SerializeField]
        protected GameObject _popular;

        [SerializeField]
        private ParticleSystem[] _particles;

        [SerializeField]
        protected GameObject _freeStuffFrame;

        /// <summary>
        /// Set by subclasses to mark a card that offers something free rather than a price.
        /// </summary>
        public bool IsFree;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _purchaser.OnProductsLoaded += UpdatePrice;
            _loc.OnChangeLocale += UpdateView;

            // The best-offer badge starts hidden; SetAsBestOffer shows it later.
            _bestOffer.SetActive(false);
            foreach (var btn in GetComponentsInChildren<Button>(true))
            {
                btn.onClick.AddListener(() =>
                {
                    MasterAudio.PlaySound("UiClick");
                });
            }
        }

        private void OnDestroy()
        {
            _purchaser.OnProductsLoaded -= UpdatePrice;
            _loc.OnChangeLocale -= UpdateView;
        }

        /// <summary>
        /// Starts a countdown on the provider in place of the running one, so a card keeps one
        /// countdown of each kind.
        /// </summary>
        protected static Coroutine RestartCooldown(UpdateProvider provider, Coroutine running, IEnumerator countdown)
        {
            StopCooldown(provider, running);
            return provider.StartCoroutine(countdown);
        }

        protected static void StopCooldown(UpdateProvider provider, Coroutine running)
        {
            // A null handle means no countdown was started, so there is nothing to stop.
            if (running != null)
            {
                provider.StopCoroutine(running);
            }
        }

        /// <summary>
        /// Empty here; subclasses override it, and it runs on every products-loaded event.
        /// </summary>
        protected virtual void UpdatePrice()
        {}

        protected virtual void UpdateView()
        {}

        public virtual void OnClickBuy()
        {}

        public void SetAsBestOffer()
        {
            _bestOffer.SetActiveFast(true);
        }

        public void SetAsPopular()
        {
            // The popular badge is optional; cards without one ignore the call.
            if (_popular == null)
            {
                return;
            }

            _popular.SetActiveFast(true);
        }

        public void ShowParticles()
        {
            if (_freeStuffFrame != null)
            {
                _freeStuffFrame.SetActiveFast(true);
            }

            // Each particle object is activated before Play, and HideParticles stops each one
            // before deactivating it.
            foreach (var particle in _particles)
            {
                particle.gameObject.SetActiveFast(true);
                particle.Play();
            }
        }

        public void HideParticles()
        {
            if (_freeStuffFrame != null)
            {
                _freeStuffFrame.SetActiveFast(false);
            }

            foreach (var particle in _particles)
            {
                particle.Stop();
                particle.gameObject.SetActiveFast(false);
            }
        }
    }
}
