/*
 * Draws one reward tile for a chest or rewards list: it picks the icon, tint and amount text from
 * the reward's item type, and marks upgradeable items. UpdateReward does all the drawing and may
 * be called again to show a different reward; it resets icons and the text buffer first. Token
 * rewards look up the item among car definitions, then weapon definitions, and take their tint
 * from that item's rarity. Update pulses the glow alpha every frame, and the garage button passes
 * the current reward to the parent RewardsPopupScreen.
 */
using LordaraLib.Localization;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Text;

namespace DesertWars
{
    public class ChestRewardItem : MonoBehaviour
    {
        [Dependency]
        private Gui _gui;
        [Dependency]
        private LocalizationData _localizationData;
        [Dependency]
        private SpritesDatabase _spritesDatabase;
        [Dependency]
        private Definitions _definitions;
        [Dependency]
        private Definitions _defs;
        [Dependency]
        private Rarity _rarity;

        [SerializeField]
        private Image _blur;
        [SerializeField]
        private Image _overlay;
        [SerializeField]
        private Image _glow;
        [SerializeField]
        private GameObject _upgrade;
        [SerializeField]
        private Button _goToGarageButton;
        [SerializeField]
        private Image _carTokenIcon;
        [SerializeField]
        private Image _weaponTokenIcon;
        [SerializeField]
        private Image _softIcon;
        [SerializeField]
        private Image _hardIcon;
        [SerializeField]
        private Image _border;
        [SerializeField]
        private TextMeshProUGUI _amount;

        public GameObject content;
        /// <summary>
        /// ChestReward picks the amount style: "+N" for chest rewards, or a currency sprite or "xN"
        /// otherwise.
        /// </summary>
        [SerializeField]
        private bool _showHint = true;
        public bool ChestReward = true;

        private ChestsRewardDef _def;
        /// <summary>
        /// Capacity and maximum are both 64 characters; appending past that throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder(64, 64);

        private Animator animator;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);

            animator = GetComponent<Animator>();

            // The parent popup is found once here, but _def is read at click time, so the button
            // always forwards the most recently drawn reward.
            if (_goToGarageButton != null)
            {
                var parent = GetComponentInParent<RewardsPopupScreen>();
                _goToGarageButton.onClick.AddListener(() => parent.GoToGarage(_def));
            }
        }

        public void UpdateReward(ChestsRewardDef def, bool upgradeble)
        {
            _def = def;

            // All icons are hidden first, so each call shows exactly the one matching the new
            // type; the hard icon and the upgrade objects are optional.
            _stringBuilder.Length = 0;

            _carTokenIcon.gameObject.SetActive(false);
            _weaponTokenIcon.gameObject.SetActive(false);
            _softIcon.gameObject.SetActive(false);
            if (_hardIcon != null)
            {
                _hardIcon.gameObject.SetActive(false);
            }

            if (_goToGarageButton != null)
            {
                _goToGarageButton.enabled = upgradeble;
            }

            if (_upgrade != null)
            {
                _upgrade.SetActiveFast(upgradeble);
            }
                
            switch (def.ItemType)
            {
                case "ingame":
                    _softIcon.gameObject.SetActive(true);
                    // Currency tiles use a fixed rarity color lightened by adding white: 0.85 for
                    // soft currency and 0.6 for hard, giving a paler tint for soft.
                    var editColor = _rarity.GetRarity(1).Color + 0.85f * Color.white;
                    _border.color = editColor;
                    _blur.color = editColor;
                    _overlay.color = editColor;
                    if (ChestReward)
                    {
                        // Example: Amount 50 shows "+50" as a chest reward, or the soft money
                        // sprite followed by "50" otherwise.
                        _stringBuilder.ConcatFormat("+{0}", def.Amount);
                    }
                    else
                    {
                        _stringBuilder.ConcatFormat("<sprite name=money_soft> {0}", def.Amount);
                    }
                    _amount.SetText(_stringBuilder);
                    _glow.enabled = false;
                    break;
                case "real":
                    _hardIcon.gameObject.SetActive(true);
                    editColor = _rarity.GetRarity(2).Color + 0.6f * Color.white;
                    _border.color = editColor;
                    _blur.color = editColor;
                    _overlay.color = editColor;
                    if (ChestReward)
                    {
                        _stringBuilder.ConcatFormat("+{0}", def.Amount);
                    }
                    else
                    {
                        _stringBuilder.ConcatFormat("<sprite name=money_hard> {0}", def.Amount);
                    }
                    _amount.SetText(_stringBuilder);
                    _glow.enabled = false;
                    break;
                case "tokens":
                    _glow.enabled = upgradeble;
                    // Ids not found among car definitions are looked up among weapon definitions,
                    // and the matching token icon slot is used.
                    var item = _defs.CarDefs.FirstOrDefault(c => c.Id == def.ItemId) as BaseItem;
                    if (item == null)
                    {
                        item = _defs.WeaponDefs.FirstOrDefault(w => w.Id == def.ItemId);
                        var weaponIcon = _spritesDatabase.GetSprite(item.Icon);
                        _weaponTokenIcon.gameObject.SetActive(true);
                        _weaponTokenIcon.sprite = weaponIcon;
                    }
                    else
                    {
                        var icon = _spritesDatabase.GetSprite(item.Icon);
                        _carTokenIcon.gameObject.SetActive(true);
                        _carTokenIcon.sprite = icon;
                    }
                    var rarityColor = _rarity.GetRarity(item.Rarity).Color;
                    _border.color = rarityColor;
                    _overlay.color = rarityColor;
                    _carTokenIcon.color = rarityColor;
                    // Border and overlay use the full rarity color; the blur reuses it at 0.6
                    // alpha.
                    rarityColor.a = 0.6f;
                    _blur.color = rarityColor;
                    if (ChestReward)
                    {
                        _stringBuilder.ConcatFormat("+{0}", def.Amount);
                    }
                    else
                    {
                        _stringBuilder.ConcatFormat("x{0}", def.Amount);
                    }
                    _amount.SetText(_stringBuilder);
                    break;
            }

            // With an Animator, the reward animation restarts from time 0 on layer 0 each update;
            // without one, the overlay is simply hidden.
            if (animator != null)
            {
                animator.Play("small_reward_anim", 0, 0f);
            }
            else
            {
                _overlay.enabled = false;
            }
        }

        private void Update()
        {
            var c = _glow.color;
            // PingPong over 0.5 s divided by 0.5 gives an alpha from 0 to 1 and back each second;
            // for example, at t = 0.5 the alpha is 1 and at t = 0.75 it is 0.5.
            c.a = Mathf.PingPong(Time.time, 0.5f) / 0.5f;
            _glow.color = c;
        }
    }
}
