/*
 * Creates and parents the game's UI dialogs and drives shared screen effects, all from one
 * scene-persistent instance reached through Instance. Each Show or Create method instantiates a
 * prefab under the regular container, a topmost container for dialogs flagged Top, or a shop
 * container, and returns the component to the caller. Info dialogs are built from an
 * InfoDialogParam, while purchase and restore messages go through NativeUtilsPlugin.Alert instead.
 * Coin, hint and particle effects reuse single serialized instances that are reconfigured on every
 * call, and the coin counter is shown with a clear dialog and hidden when it is destroyed.
 */
using System;
using System.Runtime.InteropServices;
using Belravio;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class DialogManager : MonoBehaviour
{
    [SerializeField]
    Transform dialogContainer;
    [SerializeField]
    Transform dialogContainerTopMost;
    [SerializeField]
    Transform dialogContainerShop;
    [SerializeField]
    RectTransform effectLayer;
    [SerializeField]
    GameObject clearDialogPrefab;
    [SerializeField]
    InfoDialog infoDilaogHorizontalPrefab;
    [SerializeField]
    InfoDialog infoDilaogVerticalPrefab;
    [SerializeField]
    GameObject bonusCoinDialogPrefab;
    [SerializeField]
    GameObject shopDialogPrefab;
    [SerializeField]
    TreasureBoxController treasureBoxRewardPrefab;
    [SerializeField]
    RouletteController rouletteRewardPrefab;
    [SerializeField]
    UIParticleSystem uiParticleSystem;
    [SerializeField]
    CoinEffect coinEffect;
    [SerializeField]
    HintEffect hintEffect;
    [SerializeField]
    CoinCount coinCount;
    [SerializeField]
    ParticleController particleController;

    public static DialogManager Instance { get; private set; }

    /// <summary>
    /// Number of dialogs from ShowHintGetIconDialog whose hide event has not fired yet; for
    /// example, two shown and one hidden leaves 1.
    /// </summary>
    public int ResultDialogCount { get; private set; }

    public RectTransform EffectLayer { get { return effectLayer; } }

    /// <summary>
    /// World-space position of the coin counter's transform, usable as a destination for
    /// ShowCoinEffect.
    /// </summary>
    public Vector3 CoinIconPosition
    {
        get { return coinCount.transform.position; }
    }

    void Awake()
    {
        // Assigned in Awake so other components can reach Instance from their Start;
        // DontDestroyOnLoad is given a component, which keeps its whole GameObject alive across
        // scene loads.
        Instance = this;
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        // Runs after Awake and sets the particle system's Parent to the effect layer once.
        uiParticleSystem.Parent = effectLayer;
    }

    public ClearDialogController ShowClearDialog(ClearDialogController.DialogType dialogType, RewardBonusType rewardBonusType, bool pendingAds)
    {
        var go = Instantiate(clearDialogPrefab);
        // worldPositionStays is false, so the dialog keeps its prefab-local layout under the
        // container instead of being offset to preserve its world position.
        go.transform.SetParent(dialogContainer, false);
        var controller = go.GetComponent<ClearDialogController>();
        // PendingAds and the stage level and number from the GameManager singleton are assigned
        // before Show is called with the dialog and bonus types.
        controller.PendingAds = pendingAds;
        var gameManager = fill.GameManager.Instance;
        controller.SetStageInfo(gameManager.PlayStageLevel, gameManager.PlayStageNumber);
        controller.Show(dialogType, rewardBonusType);
        // The coin counter is turned on below and off when this dialog's GameObject is destroyed;
        // no count of open clear dialogs is kept, so destroying any one of them hides it.
        controller.OnDestroyAsObservable().Subscribe(_ =>
        {
            HideCoinCount();
        });
        ShowCoinCount();
        return controller;
    }

    public HintGetDialogController ShowHintGetIconDialog(int hint)
    {
        // Incremented before the dialog exists and decremented by the hide subscription, so
        // ResultDialogCount counts these dialogs shown but not yet hidden.
        ResultDialogCount++;
        var go = Instantiate(bonusCoinDialogPrefab);
        var controller = go.GetComponent<HintGetDialogController>();
        controller.OnHideAsObservable().Subscribe(_ =>
        {
            ResultDialogCount--;
        });
        // Builds the count label; a hint of 3 gives "×3".
        controller.SetCount(string.Format("×{0}", hint));
        // The count and hide subscription are set before parenting, and the dialog is parented
        // before Show.
        go.transform.SetParent(dialogContainer, false);
        controller.Show();
        return controller;
    }

    public ShopDialog ShowShopDialog()
    {
        var go = Instantiate(shopDialogPrefab);
        // Only instantiated and parented under the shop container; no Show call is made here, so
        // the caller decides what happens next.
        go.transform.SetParent(dialogContainerShop, false);
        return go.GetComponent<ShopDialog>();
    }

    public InfoDialog ShowInfoDialog(InfoDialogParam param)
    {
        // Horizontal picks the horizontal prefab; every other layout value picks the vertical one.
        var prefab = param.Layout == InfoDialog.DialogLayout.Horizontal ? infoDilaogHorizontalPrefab : infoDilaogVerticalPrefab;
        var go = Instantiate(prefab);
        var infoDialog = go.GetComponent<InfoDialog>();
        // Every property of param is passed on, so strings left unset arrive as null.
        infoDialog.SetDialogType(param.Type)
            .SetTitle(param.Title)
            .SetMessage(param.Message)
            .SetOkButtonLabel(param.OkLabel)
            .SetCancelButtonLabel(param.CancelLabel);
        // Top selects the topmost container, otherwise the regular one; the dialog is returned
        // without any Show call made here.
        var parent = param.Top ? dialogContainerTopMost : dialogContainer;
        go.transform.SetParent(parent, false);
        return infoDialog;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct InfoDialogParam
    {
        public InfoDialog.DialogType Type { get; set; }

        public InfoDialog.DialogLayout Layout { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public bool Top { get; set; }

        public string OkLabel { get; set; }

        public string CancelLabel { get; set; }

        public override string ToString()
        {
            // Renders all seven properties on one line in declaration order.
            return string.Format(
                "Type: {0}, Layout: {1}, Title: {2}, Message: {3}, Top: {4}, OkLabel: {5}, CancelLabel: {6}",
                Type, Layout, Title, Message, Top, OkLabel, CancelLabel);
        }
    }

    public InfoDialog ShowLevelLockDialog(int lockedlevel, int requireLevel)
    {
        var textManager = TextManager.Instance;
        // The indexer and GetText return the same text; GetFormat fills the locked level and the
        // required level into the message.
        return ShowInfoDialog(new InfoDialogParam
        {
            Title = textManager[TextData.level_locked_dialog_title],
            Message = textManager.GetFormat(TextData.level_locked_dialog_messsage, lockedlevel, requireLevel),
            Type = InfoDialog.DialogType.OKOnly
        });
    }

    public InfoDialog ShowIOSPushRegisterDialog()
    {
        var textManager = TextManager.Instance;
        return ShowInfoDialog(new InfoDialogParam
        {
            Title = textManager[TextData.ios_push_register_dialog_title],
            Message = textManager[TextData.ios_push_register_dialog_message],
            Type = InfoDialog.DialogType.OKCancel
        });
    }

    public InfoDialog ShowCoinAddDialog(int before, int after)
    {
        var textManager = TextManager.Instance;
        // Type and Layout are not set, so both keep the enum's zero value, and Top is false.
        return ShowInfoDialog(new InfoDialogParam
        {
            Title = textManager[TextData.coin_add_title],
            Message = textManager.GetFormat(TextData.coin_add_body, before, after),
        });
    }

    public InfoDialog ShowFailMovieRewardbySkipDialog()
    {
        var textManager = TextManager.Instance;
        // Top true places this dialog in the topmost container above regular dialogs.
        return ShowInfoDialog(new InfoDialogParam
        {
            Title = textManager[TextData.sorry_title],
            Message = textManager.GetText(TextData.fail_movie_hint_by_skip),
            Type = InfoDialog.DialogType.OKOnly,
            Top = true
        });
    }

    public InfoDialog ShowInfoFailMovieRewardByNoStockDialog()
    {
        var textManager = TextManager.Instance;
        return ShowInfoDialog(new InfoDialogParam
        {
            Title = textManager[TextData.sorry_title],
            Message = textManager.GetText(TextData.fail_movie_hint_by_no_stock),
            Type = InfoDialog.DialogType.OKOnly,
            Top = true
        });
    }

    public InfoDialog ShowNoCoinDialog()
    {
        var textManager = TextManager.Instance;
        // No Message is given, so this vertical dialog gets a null message along with its own OK
        // and Cancel labels.
        return ShowInfoDialog(new InfoDialogParam
        {
            Title = textManager[TextData.no_coin_dialog_title],
            Type = InfoDialog.DialogType.OKCancel,
            Layout = InfoDialog.DialogLayout.Vertical,
            OkLabel = textManager[TextData.no_coin_dialog_button_ok],
            CancelLabel = textManager[TextData.no_coin_dialog_button_cancel]
        });
    }


    public void ShowNetworkErrorDialog()
    {
        var textManager = TextManager.Instance;
        var title = textManager[TextData.purchase_fail_title];
        var message = textManager[TextData.purchase_network_error_message];
        // Purchase errors use NativeUtilsPlugin.Alert rather than a prefab dialog; all three
        // purchase alerts share the purchase_fail_title title.
        NativeUtilsPlugin.Alert(title, message);
    }
    
    public void ShowIAPErrorDialog()
    {
        var textManager = TextManager.Instance;
        var title = textManager[TextData.purchase_fail_title];
        var message = textManager[TextData.purchase_fail_message];
        NativeUtilsPlugin.Alert(title, message);
    }

    public void ShowUserCancelDialog()
    {
        var textManager = TextManager.Instance;
        var title = textManager[TextData.purchase_fail_title];
        var message = textManager[TextData.purchase_user_cancel_message];
        NativeUtilsPlugin.Alert(title, message);
    }

    /// <summary>
    /// Calls to this method and the next are dropped unless the UNITY_IOS symbol is defined where
    /// the call is written, so other platforms never show restore alerts.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_IOS")]
    public void ShowRestoreSuccessDialog()
    {
        var textManager = TextManager.Instance;
        var title = textManager[TextData.restore_success_title];
        var message = textManager[TextData.restore_success_message];
        NativeUtilsPlugin.Alert(title, message);
    }

    [System.Diagnostics.Conditional("UNITY_IOS")]
    public void ShowRestoreFailDialog()
    {
        var textManager = TextManager.Instance;
        var title = textManager[TextData.restore_fail_title];
        var message = textManager[TextData.restore_fail_message];
        NativeUtilsPlugin.Alert(title, message);
    }

    public TreasureBoxController CreateTreasureBoxReward()
    {
        // This Instantiate overload parents the clone under the regular container as it is
        // created, with the same local placement as SetParent with false.
        return Instantiate(treasureBoxRewardPrefab, dialogContainer, false);
    }

    public RouletteController CreateRouletteReward()
    {
        return Instantiate(rouletteRewardPrefab, dialogContainer, false);
    }

    public void ShowParticle(Vector2 screenSpaceStartPoint)
    {
        // The single particle system is moved to the new screen start point before each Play.
        uiParticleSystem.ScreenSpaceStartPoint = screenSpaceStartPoint;
        uiParticleSystem.Play();
    }

    public void ShowCoinEffect(int countOfcoin, Vector3 startPosition, Vector3 destPosition, Action onComplete = null)
    {
        // The one coinEffect instance is reconfigured on each call, so its count and positions are
        // whatever the latest call assigned; onComplete is handed to Play.
        coinEffect.CountOfParticles = countOfcoin;
        coinEffect.StartLocatorPosition = startPosition;
        coinEffect.DestLocatorPosition = destPosition;
        coinEffect.Play(onComplete);
    }

    public void ShowHintEffect(int countOfcoin, Vector3 startPosition, Vector3 destPosition, Action onComplete = null)
    {
        // countOfcoin here sets the hint effect's particle count.
        hintEffect.CountOfParticles = countOfcoin;
        hintEffect.StartLocatorPosition = startPosition;
        hintEffect.DestLocatorPosition = destPosition;
        hintEffect.Play(onComplete);
    }

    public void ShowRewardParticle()
    {
        particleController.Show();
    }

    public void HideRewardParticle()
    {
        particleController.Hide();
    }



    void ShowCoinCount()
    {
        // CoinCount's own SetActive toggles the counter; called only from ShowClearDialog and its
        // destroy subscription.
        coinCount.SetActive(true);
    }

    void HideCoinCount()
    {
        coinCount.SetActive(false);
    }
}
