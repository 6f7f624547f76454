/*
 * Drives the shop's three tabs (hints, gold bars, time stops). Each toggle's handler shows or
 * hides its matching section and plays a click when the toggle turns on. Static state lets other
 * code choose the starting tab before the shop is enabled: OpenWithSection stores the section and
 * marks the shop open, and OnEnable applies it through ChangeSection. The click plays only while
 * the open flag is set. Close clears that flag, hides the shop through the UI animator, restores
 * Mansion widgets and puts time scale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static ShopManager Instance { get; set; }

    #region Inspector
    [Header("Toggles")]
    [SerializeField]
    private Toggle _hintsToggle = null;
    [SerializeField]
    private Toggle _goldBarsToggle = null;
    [SerializeField]
    private Toggle _timeStopsToggle = null;

    [Header("Sections")]
    [SerializeField]
    private GameObject _hintsSection = null;
    [SerializeField]
    private GameObject _goldBarsSection = null;
    [SerializeField]
    private GameObject _timeStopsSection = null;

    [Header("Audio")]
    [SerializeField]
    private SceneSpecificReferencesProvider _referencesProvider = null;
    #endregion

    /// <summary>
    /// Static, so it is shared by every instance and outlives the component; PlaySmallButton checks
    /// it before making a sound.
    /// </summary>
    private static bool _isOpen = false;

    /// <summary>
    /// Remembers the section last passed to OpenWithSection, or GoldBars if it was never called;
    /// ChangeSection does not update it.
    /// </summary>
    private static ShopSection _activeSection = ShopSection.GoldBars;


    #region MonoBehaviour Callbacks
    private void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }

        // Registered in Awake, which runs before OnEnable, so the toggles switched by OnEnable's
        // ChangeSection already reach these handlers.
        _hintsToggle.onValueChanged.AddListener(OnHintsToggleValueChanged);
        _goldBarsToggle.onValueChanged.AddListener(OnGoldBarsToggleValueChanged);
        _timeStopsToggle.onValueChanged.AddListener(OnTimeStopsToggleValueChanged);
    }

    private void OnEnable()
    {
        ChangeSection(_activeSection);
    }

    private void OnHintsToggleValueChanged(bool value)
    {
        if (value)
        {
            PlaySmallButton();
        }
        _hintsSection.SetActive(value);
    }

    private void OnGoldBarsToggleValueChanged(bool value)
    {
        if (value)
        {
            PlaySmallButton();
        }
        _goldBarsSection.SetActive(value);
    }

    private void OnTimeStopsToggleValueChanged(bool value)
    {
        if (value)
        {
            PlaySmallButton();
        }
        _timeStopsSection.SetActive(value);
    }
    #endregion

    /// <summary>
    /// _isOpen is set only after the switch, so on a closed shop neither the toggle handler nor
    /// these calls make a sound. On an open shop the explicit call plays the click, and the handler
    /// plays it too if the toggle was off.
    /// </summary>
    public void OpenShop(ShopSection section)
    {
        switch (section)
        {
            case ShopSection.Hints:
                _hintsToggle.isOn = true;
                PlaySmallButton();
                break;
            case ShopSection.GoldBars:
                _goldBarsToggle.isOn = true;
                PlaySmallButton();
                break;
            case ShopSection.TimeStops:
                _timeStopsToggle.isOn = true;
                PlaySmallButton();
                break;
        }
        _isOpen = true;
    }

    /// <summary>
    /// Sets all three toggles so exactly one section stays visible, since turning a toggle off runs
    /// its handler with false and hides its section; a value not listed changes nothing.
    /// </summary>
    private void ChangeSection(ShopSection section)
    {
        switch (section)
        {
            case ShopSection.Hints:
                _hintsToggle.isOn = true;
                _goldBarsToggle.isOn = false;
                _timeStopsToggle.isOn = false;
                break;
            case ShopSection.GoldBars:
                _hintsToggle.isOn = false;
                _goldBarsToggle.isOn = true;
                _timeStopsToggle.isOn = false;
                break;
            case ShopSection.TimeStops:
                _hintsToggle.isOn = false;
                _goldBarsToggle.isOn = false;
                _timeStopsToggle.isOn = true;
                break;
        }
    }

    /// <summary>
    /// Static and state-only, so it works while the shop object is disabled; the stored section
    /// takes effect at the next OnEnable.
    /// </summary>
    public static void OpenWithSection(ShopSection section)
    {
        _activeSection = section;
        _isOpen = true;
    }

    #region UI
    public void Close()
    {
        _isOpen = false;
        _referencesProvider.UIAnimator.SetBool(Strings.AnimatorParameters.Shop, false);
        // In the Mansion scene, shows the gold bars display again and re-enables pet room swiping.
        if (_referencesProvider.CurrentSceneName.Equals("Mansion"))
        {
            MansionReferences.Instance.goldBarsAnimator.SetTrigger(Strings.AnimatorParameters.Show);
            MansionReferences.Instance.petRoomSwipeManager.isEnabled = true;
        }
        // Any time scale other than 1 is put back to normal speed on close.
        if (Time.timeScale != 1F)
        {
            Time.timeScale = 1f;
        } 
    }
    #endregion

    /// <summary>
    /// Switches tabs immediately but leaves the remembered section unchanged.
    /// </summary>
    public void OpenGoldBarsSection()
    {
        ChangeSection(ShopSection.GoldBars);
    }

    private void PlaySmallButton()
    { 
        if (_isOpen)
        {
            _referencesProvider.PlaySmallButton();
        }
    }
}
