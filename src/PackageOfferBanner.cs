/*
 * Displays one timed package offer as a banner. SetOffer binds an offer state, shows only the
 * offer image whose sprite matches the definition's icon, copies that image into the shadow, and
 * writes the banner name. Every frame, Update hides the timer and its background once the
 * remaining time is negative, otherwise writes the formatted countdown, and pulses the glow
 * images. A click opens the offer popup with the same offer and records a shop click statistic.
 */
using DesertWars;
using LordaraLib.UI;
using System.Text;
using UnityDI;
using LordaraLib.Localization;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

public class PackageOfferBanner : MonoBehaviour
{
    [Dependency] private DesertWarsOffersModule _offersModule;
    [Dependency] private Definitions _defs;
    [Dependency] private LocalizationData _loc;
    [Dependency] private SharedTime _sharedTime;
    [Dependency] private Gui _gui;
    [Dependency] private DesertWarsPurchaser _purchaser;
    [Dependency] private GameStatisticsModule _gameStatisticsModule;
    
    [SerializeField] private OfferType _offerType;
    
    [SerializeField] TextMeshProUGUI[] _packageName;
    [SerializeField] TextMeshProUGUI[] _timer;
    [SerializeField] Image[] _offerImages;
    [SerializeField] Image[] _glows;
    [SerializeField] Image _shadow;
    [SerializeField] Image _bg;
    [SerializeField] Button _button;

    private OfferState _offer;
    private OfferDef _offerDef;

    private const string NameFormat = "<b>{0}</b><br><size=25>{1}";


    /// <summary>
    /// Capacity and maximum capacity are both 64, so the formatted timer text must fit in 64
    /// characters; a StringBuilder throws when asked to grow past its maximum capacity.
    /// </summary>
    private StringBuilder _stringBuilder = new StringBuilder(64, 64);
    
    private void Awake()
    {
        _button.onClick.AddListener(OnClick);
        ContainerHolder.Container.BuildUp(this);
    }
    

    public void SetOffer(OfferState offer)
    {
        // Injection also runs here because SetOffer can be called before the object has been
        // activated and awakened.
        ContainerHolder.Container.BuildUp(this);
        gameObject.SetActive(true);
        _offer = offer;
        _offerDef = _defs.OfferDefDict[offer.OfferId];
        
        for (var i = 0; i < _offerImages.Length; i++) {
            // If several images match the icon, the shadow copies the last one; if none match, the
            // shadow keeps its previous sprite and layout.
            _offerImages[i].gameObject.SetActive(_offerDef.Icon == _offerImages[i].sprite.name);

            if (_offerImages[i].gameObject.activeSelf) {
                _shadow.sprite = _offerImages[i].sprite;
                _shadow.rectTransform.sizeDelta = _offerImages[i].rectTransform.sizeDelta;
                _shadow.rectTransform.anchoredPosition = _offerImages[i].rectTransform.anchoredPosition;
            }
        }

        for (var i = 0; i < _packageName.Length; i++) {
            _packageName[i].SetText(_loc.Get(_offerDef.BannerName));
        }
    }

    private void OnClick()
    {
        // Clicks are ignored until the purchaser is initialized.
        if(!_purchaser.IsInitialized()) return;
        var screen = _gui.Show<PackageOfferPopup>(GuiScreenType.Dialog);
        screen.SetOffer(_offer);
        GameStatistics.OnShopItemClick(_offerDef.Id, _gui.TopScreen.name, _gameStatisticsModule.GetTotalSessions());
    }



    private void Update()
    {
        var remainTime = _offersModule.RemainTime(_offer, _sharedTime.Now);
        
        // Exactly zero remaining time is not negative, so the timer still shows until the time
        // drops below zero.
        if (remainTime.Ticks < 0)
        {
            _bg.enabled = false;
            for ( int i = 0; i < _timer.Length; i++){
                _timer[i].enabled = false;
            }
        }
        else
        {            
            _bg.enabled = true;
            for ( int i = 0; i < _timer.Length; i++){
                _timer[i].enabled = true;
                _stringBuilder.Length = 0;
                _stringBuilder.ConcatFormat(_loc.Get("Package_TimeTillEnd"), StringCache.FormatTime(remainTime, _loc).ToString());
                _timer[i].SetText(_stringBuilder);
            }
        }
        
        //pulse
        float pulse = Mathf.PingPong(Time.unscaledTime, 2f);
        // The PingPong value runs from 0 to 2 over unscaled time. Halving gives p from 0 to 1, and
        // 1 - p² makes alpha 0.3*(1-p²): p=0 gives 0.3, p=0.5 gives 0.225 and p=1 gives 0. Using
        // unscaled time keeps the pulse running when the time scale is zero.
        pulse = pulse / 2f;
        pulse = 1 - pulse * pulse;

        for (int i = 0; i < _glows.Length; i++)
        {
            var color = _glows[i].color;
            color.a = 0.3f * pulse;
            _glows[i].color = color;
        }
    }
}
