// Stand-in for the interface half of the game's Unity scene (the scene file is not in the repo): builds in code the UI
// root (tag "UIRoot") with its flow Animator, the screens, the garage HUD, the run overlay, the letterbox and the popups,
// wired as the scene wired them, with scene values from Resources/Scene/<Component>.json, blank placeholders for art
// and plain engine objects, and a button for each handler the inspector wired. The console start and the tests both call it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class UIScene
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    static GameObject s_prefabs;

    // Handlers the inspector wired besides the public "_Name" methods, and the fields of the buttons the inspector hooked
    // handlers to where they are not named like them ("Type.Method": the fields, or null).
    static readonly Dictionary<string, string> s_handlers = new Dictionary<string, string>
    {
        { "SkinsScreen.TransitionBack", null }, { "SkinsScreen.TransitionForward", null }, { "SkinsScreen.OnShipSwitched", null },
        { "UISkinSelector.OnEquipClick", null }, { "UISkinSelector.OnPurchaseClicked", "IAPButton" }, { "UISkinSelector.OnFastUnlockClick", null },
        { "UISkinSelector.OnEquipSpecialClick", "EquipLimitedButton" }, { "UISkinItem.OnButtonPressed", "SelectButton" },
        { "LeaderboardScreen.TransitionBack", null }, { "LeaderboardScreen.TransitionToLeaderboardTiers", null },
        { "SettingsScreen.OnRestorePurchases", null }, { "SettingsScreen.VRPressed", null }, { "UIResolutionItem.OnClicked", null },
        { "SettingsScreen.OnResolutionsOptionsClicked", null }, { "SettingsScreen.OnQualitySettingsClicked", null },
        { "AudioToggles.ToggleMusic", "MusicOnButton MusicOffButton" }, { "AudioToggles.ToggleSound", "SoundOnButton SoundOffButton" },
        { "UIInboxEntry.OnButtonPress", "m_collectButton" }, { "UIStoreProduct._Purchase", "m_button" }, { "UINativeAd._OnClick", "m_button" },
        { "GarageScreen._OnToggle_ToggleReplayRecordingEnabled", "ReplayKitButton" },
        { "UICloudConflictPopup._OnButtonClick_ConfirmedChoice", "ConfirmationButton" },
    };

    // Fields whose object, and handlers whose button, the scene built under another field's object, the one the code
    // shows and hides ("Type.member": that field).
    static readonly Dictionary<string, string> s_parents = new Dictionary<string, string>
    {
        { "ResultsNextUnlockPhase.NextUnlockLevelText", "UnlockLevelParent" }, { "ResultsNextUnlockPhase.UnlockText", "UnlockRewardParent" },
        { "ResultsNextUnlockPhase.RewardGroup", "UnlockRewardParent" }, { "ResultsNextUnlockPhase.CurrencyText", "CurrencyRewardParent" },
        { "UIPerkSlot.m_unlockPrice", "m_lockedParent" }, { "UIPowerUpItem.m_stageText", "m_stagesParent" },
        { "UISkinSelector.FreePerkPanelText", "FreePerkPanel" }, { "UISkinSelector.FastUnlockPrice", "FastUnlockButton" },
        { "UICloudConflictPopup._OnButtonClick_UseLocal", "LocalInfo" }, { "UICloudConflictPopup._OnButtonClick_UseServer", "PCubedInfo" },
        { "UICloudConflictPopup._OnButtonClick_UseCloud", "CloudInfo" }, { "UICloudConflictPopup.LocalInfo", "ConflictObj" },
        { "UICloudConflictPopup.PCubedInfo", "ConflictObj" }, { "UICloudConflictPopup.CloudInfo", "ConflictObj" },
        { "UICloudConflictPopup.ConfirmationInfo", "ConfirmationObj" }, { "UICloudConflictPopup.ConfirmationButton", "ConfirmationObj" },
        { "UICloudConflictPopup._OnButtonClick_GoBackToConflict", "ConfirmationObj" },
        { "UIDailyMissionRewardIcon.CurrencyIcon", "CurrencyIconParent" },
    };

    // A button's (or toggle's) persistent call, as the inspector keeps it: it goes with the button when the button is
    // copied (Instantiate), and hooks itself onto the button when it wakes. A call with an argument gets it from `tap`.
    public class PersistentCall : MonoBehaviour
    {
        [SerializeField] Component m_target;
        [SerializeField] string m_method;
        public string Argument;

        public Component Target { get { return m_target; } }
        public MethodInfo Method { get { return m_target.GetType().GetMethod(m_method); } }

        public static void Wire(GameObject button, Component target, string method)
        {
            PersistentCall call = button.AddComponent<PersistentCall>();
            call.m_target = target;
            call.m_method = method;
        }

        void Awake()
        {
            if (GetComponent<Button>() != null)
            {
                GetComponent<Button>().onClick.AddListener(Invoke);
            }
            if (GetComponent<Toggle>() != null)
            {
                GetComponent<Toggle>().onValueChanged.AddListener(Invoke);
            }
        }

        public void Invoke()
        {
            ParameterInfo[] ps = Method.GetParameters();
            Method.Invoke(m_target, ps.Length == 0 ? null : new[] { Argument == null ? ps[0].DefaultValue : Convert.ChangeType(Argument, ps[0].ParameterType) });
        }

        void Invoke(bool on)
        {
            Method.Invoke(m_target, new object[] { on });
        }
    }

    // A tab's toggle in a group with no switch-off: tapping the tab shown leaves it on, and says so to its listeners.
    class Tab : Toggle
    {
        public override void OnPointerClick(PointerEventData eventData)
        {
            if (isOn && IsActive() && IsInteractable())
            {
                onValueChanged.Invoke(true);
            }
            else
            {
                base.OnPointerClick(eventData);
            }
        }
    }

    /// <summary>
    /// Builds the interface, inactive: RunScene.Build wants it (and its RetryScreen, one of the popups) before the Game
    /// exists; set it active afterwards. The splash screen is the current screen.
    /// </summary>
    public static UIController Build()
    {
        GameObject root = new GameObject("UIRoot");
        root.AddComponent<RectTransform>();
        root.SetActive(false);
        root.tag = "UIRoot";
        root.AddComponent<Canvas>();
        Animator flow = Animator(root, "UIRoot", AnimatorUpdateMode.UnscaledTime);
        UIController ui = root.AddComponent<UIController>();
        UITransitioner transitioner = root.AddComponent<UITransitioner>();
        Set(ui, "m_animator", flow);
        Set(ui, "m_transitioner", transitioner);
        Set(root.AddComponent<InputShield>(), "m_shield", Child(root, "InputShield", false));

        s_prefabs = Child(root, "Prefabs", false);

        UISplashScreen splash = Child(root, "Splash").AddComponent<UISplashScreen>();
        Set(transitioner, "m_currentScreen", splash);

        GarageScreen garage = Screen<GarageScreen>(ui, "m_garageScreen");
        garage.gameObject.AddComponent<Animator>();
        garage.gameObject.AddComponent<UINativeAdPopulator>();  // the garage's native ad
        UIKadingtonAd kadington = Child(garage.gameObject, "KadingtonAd").AddComponent<UIKadingtonAd>();  // its button (in its children) calls the garage's handler
        kadington.ButtonLabel = Child(Handler(kadington.gameObject, garage, "_OnAdPressed").gameObject, "ButtonLabel").AddComponent<Text>();
        garage.PlayerEntry = Child(garage.gameObject, "PlayerEntry").AddComponent<UILeaderBoardEntry>().gameObject;
        garage.NextTierInfo = NextTierInfo(garage.gameObject);
        garage.LoadingWheel = Animator(Child(garage.gameObject, "LoadingWheel"), null, AnimatorUpdateMode.Normal).gameObject;
        garage.ReplayKitButton = Child(garage.gameObject, "ReplayKitButton").AddComponent<Toggle>().gameObject;
        InputField nameField = Child(garage.gameObject, "NameEntry").AddComponent<InputField>();  // the NUF's name entry, beside the player's entry
        nameField.textComponent = Child(nameField.gameObject, "Text").AddComponent<Text>();
        InputToAlias nameEntry = nameField.gameObject.AddComponent<InputToAlias>();
        nameField.onValueChange.AddListener(text => nameEntry.OnInputChanged());
        nameField.onEndEdit.AddListener(text => nameEntry.EndInput());

        MissionScreen missions = Screen<MissionScreen>(ui, "m_missionScreen");
        UIDailyMissionGroup group = Child(missions.gameObject, "DailyMissions").AddComponent<UIDailyMissionGroup>();
        group.Populator = Child(group.gameObject, "Missions").AddComponent<UIDailyMissionPopulator>();
        group.Populator.DailyMissionPrefab = Prefab<UIDailyMission>("MissionEntry");
        group.Populator.DailyMissionPrefab.gameObject.AddComponent<Animator>();
        Set(missions, "m_missionGroup", group);
        UILoyaltyRewardPopulator ladder = Child(missions.gameObject, "LoyaltyLadder").AddComponent<UILoyaltyRewardPopulator>();
        ladder.LoyaltyRewardTemplate = Child(ladder.gameObject, "Day").AddComponent<UILoyaltyReward>();
        ladder.FinalReward = Child(ladder.gameObject, "FinalDay").AddComponent<UILoyaltyReward>();

        SkinsScreen skins = Screen<SkinsScreen>(ui, "m_skinsScreen");
        skins.SkinsTab = Child(skins.gameObject, "SkinsTab").AddComponent<UISkinSelector>();
        skins.SkinsTab.ListPopulator = Child(skins.SkinsTab.gameObject, "SkinList").AddComponent<UISkinPopulator>();
        skins.SkinsTab.ListPopulator.SkinTemplate = Prefab<UISkinItem>("SkinItem");
        skins.SkinsTab.ListPopulator.DividerTemplate = Child(skins.SkinsTab.ListPopulator.gameObject, "Divider", false);
        Child(skins.SkinsTab.ListPopulator.DividerTemplate, "Title").AddComponent<Text>();
        PowerUpsScreen powerUps = Child(skins.gameObject, "PowerUpsTab", false).AddComponent<PowerUpsScreen>();
        Set(ui, "m_powerUpsScreen", powerUps);
        UIPowerUpPopulator powerUpList = Child(powerUps.gameObject, "PowerUpList").AddComponent<UIPowerUpPopulator>();
        UIPowerUpItem powerUpTemplate = Child(powerUpList.gameObject, "PowerUpItem").AddComponent<UIPowerUpItem>();
        powerUpTemplate.gameObject.AddComponent<Animator>();
        Set(powerUpList, "m_itemTemplate", powerUpTemplate);
        Set(powerUpList, "m_itemContainers", Containers(powerUpList.gameObject, "Slot", 8));
        Set(powerUps, "m_populator", powerUpList);
        Toggle skinsTab = TabToggle(skins, "OnSkinsTabPressed", skins.SkinsTab.gameObject);
        Toggle powerUpsTab = TabToggle(skins, "OnPowerupsTabPressed", powerUps.gameObject);
        skinsTab.onValueChanged.AddListener(on => powerUpsTab.isOn = !on);  // one tab at a time, as their toggle group has it
        powerUpsTab.onValueChanged.AddListener(on => skinsTab.isOn = !on);

        PerksScreen perks = Screen<PerksScreen>(ui, "m_perksScreen");
        UIPerkItemPopulator perkList = Child(perks.gameObject, "PerkList").AddComponent<UIPerkItemPopulator>();
        Set(perkList, "m_perkItemTemplate", Child(perkList.gameObject, "PerkItem").AddComponent<UIPerkItem>());
        Set(perkList, "m_perkItemContainers", Containers(perkList.gameObject, "Slot", 12));
        UIPerkSlotPopulator perkSlots = Child(perks.gameObject, "PerkSlots").AddComponent<UIPerkSlotPopulator>();
        Set(perkSlots, "m_perkSlotTemplate", Child(perkSlots.gameObject, "PerkSlot").AddComponent<UIPerkSlot>());
        Set(perkSlots, "m_perkSlotContainers", Containers(perkSlots.gameObject, "Slot", PerkManager.MaxPerkSlots));
        Set(perks, "m_itemPopulator", perkList);
        Set(perks, "m_slotPopulator", perkSlots);

        RunScreen run = Screen<RunScreen>(ui, "m_runScreen");
        Animator(run.gameObject, "RunScreen", AnimatorUpdateMode.Normal);
        Set(run, "m_pursuerHUD", PursuerHUD(run.gameObject));
        GameObject shelf = Child(run.gameObject, "PerkShelf");
        shelf.AddComponent<Canvas>();
        PerkShelf perkShelf = shelf.AddComponent<PerkShelf>();
        List<Image> shelfIcons = new List<Image>();
        for (int i = 0; i < PerkManager.MaxPerkSlots; ++i)
        {
            Image icon = Child(shelf, "Perk" + i).AddComponent<Image>();
            icon.gameObject.AddComponent<Animator>();
            shelfIcons.Add(icon);
        }
        Set(perkShelf, "m_slotIcons", shelfIcons);
        Set(run, "m_perkShelf", perkShelf);
        Set(run, "m_pauseCountdownAnimator", Animator(Child(run.gameObject, "PauseCountdown", false), "PauseCountdown", AnimatorUpdateMode.UnscaledTime));

        ResultsScreen results = Screen<ResultsScreen>(ui, "m_resultsScreen");
        Animator(results.gameObject, "ResultsScreen", AnimatorUpdateMode.Normal);
        Set(results, "m_distancePhase", Child(results.gameObject, "Distance").AddComponent<ResultsDistancePhase>());
        Set(results, "m_coinsPhase", Child(results.gameObject, "Coins").AddComponent<ResultsCurrencyPhase>());
        Set(results, "m_shardsPhase", Child(results.gameObject, "Shards").AddComponent<ResultsCurrencyShardPhase>());
        Set(results, "m_experienceBar", Child(results.gameObject, "Experience").AddComponent<ExperienceBar>());
        Set(results, "m_nextUnlockPhase", Child(results.gameObject, "NextUnlock").AddComponent<ResultsNextUnlockPhase>());
        GameObject summary = Child(results.gameObject, "Summary", false);
        Set(results, "m_summaryButtons", summary);
        Handler(summary, results, "_Continue");
        Handler(summary, results, "_ShowLeaderboard");

        Screen<InterstitialAdScreen>(ui, "m_interstitialAdScreen");

        SettingsScreen settings = Screen<SettingsScreen>(ui, "m_settingsScreen");
        settings.resoOpts = Child(settings.gameObject, "Resolutions").AddComponent<CanvasGroup>();
        for (int i = 0; i < 12; ++i)
        {
            Child(settings.resoOpts.gameObject, "Resolution" + i).AddComponent<UIResolutionItem>();
        }
        settings.KiipButton = Child(settings.gameObject, "KiipButton");  // the toggles in the rows the screen shows and hides
        settings.KiipToggle = Child(settings.KiipButton, "KiipToggle").AddComponent<KiipToggle>();
        settings.ForceTouchButton = Child(settings.gameObject, "ForceTouchButton");
        settings.ForceTouchToggle = Child(settings.ForceTouchButton, "ForceTouchToggle").AddComponent<ForceTouchToggle>();

        Screen<CreditsScreen>(ui, "m_creditsScreen");

        InboxScreen inbox = Screen<InboxScreen>(ui, "m_inboxScreen");
        InboxPopulator inboxList = Child(inbox.gameObject, "Messages").AddComponent<InboxPopulator>();
        inboxList.LoadingWheel = Animator(Child(inboxList.gameObject, "LoadingWheel"), null, AnimatorUpdateMode.Normal).gameObject;
        UIInboxEntry message = Prefab<UIInboxEntry>("Message");
        Set(message, "m_expiryTimer", Child(Child(message.gameObject, "Expiry"), "expiryTimer").AddComponent<Text>());
        inboxList.DefaultUITemplate = message.gameObject;

        LeaderboardScreen leaderboard = Screen<LeaderboardScreen>(ui, "m_leaderboardScreen");
        LeaderboardPopulator scores = leaderboard.gameObject.AddComponent<LeaderboardPopulator>();
        scores.LoadingWheel = Animator(Child(leaderboard.gameObject, "LoadingWheel"), null, AnimatorUpdateMode.Normal).gameObject;
        scores.DefaultEntryUITemplate = Prefab<UILeaderBoardEntry>("LeaderboardEntry").gameObject;
        scores.PlayerEntryUITemplate = Prefab<UILeaderBoardEntry>("LeaderboardPlayerEntry").gameObject;
        scores.NextTierInfo = NextTierInfo(leaderboard.gameObject);

        Screen<PrizeTierScreen>(ui, "m_prizeTierScreen");

        Set(ui, "m_hud", Child(root, "GarageHud", false).AddComponent<GarageHud>());
        Child(ui.HUD.gameObject, "CurrencyConvert").AddComponent<UICurrencyConvertButton>();

        CanvasOverlay overlay = Child(root, "Overlay").AddComponent<CanvasOverlay>();
        overlay.Canvas = overlay.gameObject.AddComponent<Canvas>();
        overlay.Canvas.enabled = false;  // as the game leaves it between runs (HideAllOverlay); the run shows it
        overlay.BetweenZoneDisplay = Child(overlay.gameObject, "BetweenZones", false).AddComponent<UIBetweenZoneDisplay>();
        Set(ui, "m_overlay", overlay);

        GameObject letterbox = Child(root, "Letterbox");
        Set(letterbox.AddComponent<CinematicLetterbox>(), "m_animator", letterbox.AddComponent<Animator>());

        BuildPopups(Child(root, "Popups").AddComponent<PopupManager>().gameObject);

        foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            Values(behaviour);
            Fill(behaviour, behaviour.gameObject, 0);
        }
        GameObject currencyIcons = Resources.Load<GameObject>("Prefabs/UI/CurrencyIcons");
        foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (behaviour is CurrencyIcon)
            {
                Set(behaviour, "m_currencyIconSpritesPrefab", currencyIcons);
            }
            if (behaviour is CurrencyIconModel)
            {
                Set(behaviour, "m_currencyIconSpritesPrefab", Resources.Load<GameObject>("Prefabs/UI/CurrencyIconModels"));
            }
            WireHandlers(behaviour);
        }
        return ui;
    }

    static void BuildPopups(GameObject popups)
    {
        foreach (Type type in new[]
        {
            typeof(StorePopup), typeof(CurrencyConvertPopUp), typeof(TokenInfoPopUp), typeof(StoreUpsellPopUp), typeof(UIThankYouPopUp),
            typeof(OneTimeOfferUpsellPopup), typeof(AcceleratorPackUpsellPopup), typeof(UICloudConflictPopup), typeof(UIDailyMissionRewardPopUp),
            typeof(RetryScreen), typeof(PausePopUp), typeof(ErrorPopup), typeof(LoadingPopup), typeof(FreeGiftPopup), typeof(SkinRewardPopup),
            typeof(DuplicateSkinPopup), typeof(UILeaderboardRewardPopup), typeof(UILeaderboardExpiredPopup), typeof(ReplayKitUpsellPopup),
            typeof(QuitConfirmationPopup), typeof(RewardDebugPopup),
        })
        {
            Child(popups, type.Name, false).AddComponent(type);
        }

        StorePopup store = popups.GetComponentInChildren<StorePopup>(true);
        Set(store, "m_doubler", Product(store.gameObject, "Doubler", "coin_doubler"));
        Set(store, "m_firstTimeOffer", Product(store.gameObject, "FirstTimeOffer", "first_time_offer"));
        Set(store, "m_bestDeal", Product(store.gameObject, "BestDeal", "shards_large"));
        Product(store.gameObject, "ShardsSmall", "shards_small");
        Product(store.gameObject, "ShardsMedium", "shards_medium");
        Product(store.gameObject, "CoinsLarge", "coins_large");
        Button watchVideo = Handler(store.gameObject, store, "_OnButtonClick_WatchVideo");
        Set(store, "m_watchVideoButtons", new[] { watchVideo });
        Set(store, "m_videoCurrencyIcons", new[] { Child(watchVideo.gameObject, "VideoReward").AddComponent<CurrencyIcon>() });
        Set(store, "m_offerwallButtons", new[] { Handler(store.gameObject, store, "_OnButtonClick_ShowOfferwall") });
        OneTimeOfferUpsellPopup oneTimeOffer = popups.GetComponentInChildren<OneTimeOfferUpsellPopup>(true);
        oneTimeOffer.Product = Product(oneTimeOffer.gameObject, "OneTimeOffer", "first_time_offer");
        AcceleratorPackUpsellPopup accelerator = popups.GetComponentInChildren<AcceleratorPackUpsellPopup>(true);
        accelerator.Product = Product(accelerator.gameObject, "Accelerator", "coin_doubler");

        UICloudConflictPopup conflict = popups.GetComponentInChildren<UICloudConflictPopup>(true);
        conflict.ConflictObj = Child(conflict.gameObject, "ConflictObj");
        conflict.ConfirmationObj = Child(conflict.gameObject, "ConfirmationObj");
        foreach (string info in new[] { "LocalInfo", "PCubedInfo", "CloudInfo", "ConfirmationInfo" })
        {
            typeof(UICloudConflictPopup).GetField(info).SetValue(conflict, Child(Under(conflict, info, conflict.gameObject), info).AddComponent<UIConflictedCloudSave>().gameObject);
        }

        UIDailyMissionRewardPopUp reward = popups.GetComponentInChildren<UIDailyMissionRewardPopUp>(true);
        reward.Icons = new UIRewardIcon[DailyMissionRewardsManager.MaxPerksPerPack];
        for (int i = 0; i < reward.Icons.Length; ++i)
        {
            reward.Icons[i] = Child(reward.gameObject, "Icon" + i).AddComponent<UIRewardIcon>();
        }
        reward.CurrencyParent = Child(reward.gameObject, "Currency").AddComponent<CurrencyIconModel>().gameObject;
        reward.SkinRewardIcon = Child(reward.gameObject, "Skin").AddComponent<UISkinReward>();
        reward.CollectButton = Child(reward.gameObject, "Collect").AddComponent<Button>();
    }

    static T Screen<T>(UIController ui, string field) where T : UIScreen
    {
        T screen = Child(ui.gameObject, typeof(T).Name.Replace("Screen", ""), false).AddComponent<T>();
        Set(ui, field, screen);
        return screen;
    }

    // A prefab the scene refers to: kept out of sight, copied as it is.
    static T Prefab<T>(string name) where T : Component
    {
        return Child(s_prefabs, name).AddComponent<T>();
    }

    static List<Transform> Containers(GameObject parent, string name, int count)
    {
        List<Transform> containers = new List<Transform>();
        for (int i = 0; i < count; ++i)
        {
            containers.Add(Child(parent, name + i).transform);
        }
        return containers;
    }

    static GameObject NextTierInfo(GameObject parent)
    {
        GameObject go = Child(parent, "NextTierInfo");
        go.AddComponent<Text>();
        go.AddComponent<UILocaliseNextPrizeTier>();
        return go;
    }

    static UIStoreProduct Product(GameObject parent, string name, string productID)
    {
        UIStoreProduct product = Child(parent, name).AddComponent<UIStoreProduct>();
        Set(product, "m_productID", productID);
        return product;
    }

    static PursuerHUD PursuerHUD(GameObject parent)
    {
        GameObject go = Child(parent, "PursuerHUD");
        go.AddComponent<CanvasGroup>();
        PursuerHUD hud = go.AddComponent<PursuerHUD>();
        Slider[] sliders = new Slider[2];
        Image[] fills = new Image[2];
        RectTransform[] handles = new RectTransform[2];
        for (int i = 0; i < 2; ++i)
        {
            sliders[i] = Child(go, "Slider" + i).AddComponent<Slider>();
            sliders[i].fillRect = Child(sliders[i].gameObject, "Fill").AddComponent<Image>().rectTransform;
            GameObject handle = Child(go, "Handle" + i);
            handles[i] = (RectTransform)handle.transform;
            fills[i] = Child(handle, "Fill").AddComponent<Image>();
        }
        GameObject scrambler = Child(go, "Scrambler");
        scrambler.AddComponent<Image>().sprite = Resources.Load<Sprite>("UI/PursuerMask");
        scrambler.AddComponent<Mask>();
        Set(hud, "m_scrambler", scrambler.AddComponent<UIMaskScrambler>());
        Set(hud, "m_pursuerSlider", sliders);
        Set(hud, "m_handleContainers", handles);
        Set(hud, "m_handleFills", fills);
        return hud;
    }

    static Animator Animator(GameObject go, string controller, AnimatorUpdateMode mode)
    {
        Animator animator = go.AddComponent<Animator>();
        animator.updateMode = mode;
        if (controller != null)
        {
            animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/" + controller);
        }
        return animator;
    }

    // A tab's toggle: shows its panel and calls the screen's handler, as the inspector wired it.
    static Toggle TabToggle(Component screen, string handler, GameObject panel)
    {
        Toggle toggle = Child(screen.gameObject, handler).AddComponent<Tab>();
        toggle.isOn = panel.activeSelf;
        toggle.onValueChanged.AddListener(panel.SetActive);
        PersistentCall.Wire(toggle.gameObject, screen, handler);
        return toggle;
    }

    static Button Handler(GameObject parent, Component target, string handler)
    {
        Button button = Child(parent, handler).AddComponent<Button>();
        PersistentCall.Wire(button.gameObject, target, handler);
        return button;
    }

    // A persistent call for each of the component's inspector handlers not wired yet, on the button (a toggle for a bool)
    // the inspector hooked it to: the component's own, else a new one.
    static void WireHandlers(MonoBehaviour c)
    {
        foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
        {
            ParameterInfo[] ps = m.GetParameters();
            Type arg = ps.Length == 1 ? ps[0].ParameterType : null;
            string fields;
            bool listed = s_handlers.TryGetValue(m.DeclaringType.Name + "." + m.Name, out fields);
            if (!(m.Name.StartsWith("_") || listed) || m.ReturnType != typeof(void) || ps.Length > 1
                || arg != null && arg != typeof(bool) && arg != typeof(string) && arg != typeof(int) || IsWired(c, m))
            {
                continue;
            }
            foreach (GameObject go in ButtonsFor(c, m, fields))
            {
                if (arg == typeof(bool) && go.GetComponent<Toggle>() == null)
                {
                    go.AddComponent<Toggle>();
                }
                else if (arg != typeof(bool) && go.GetComponent<Button>() == null)
                {
                    go.AddComponent<Button>();
                }
                PersistentCall.Wire(go, c, m.Name);
            }
        }
    }

    static bool IsWired(Component c, MethodInfo m)
    {
        foreach (PersistentCall call in c.GetComponentsInChildren<PersistentCall>(true))
        {
            if (call.Target == c && call.Method == m)
            {
                return true;
            }
        }
        return false;
    }

    // The objects of the handler's buttons: the fields listed for it, else the component's button, toggle or object named
    // like it (not hooked to another handler yet), else a new child named like the handler.
    static List<GameObject> ButtonsFor(Component c, MethodInfo m, string fields)
    {
        List<GameObject> found = new List<GameObject>();
        for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                object value = f.GetValue(c);
                GameObject go = value is Selectable ? ((Selectable)value).gameObject : value as GameObject;
                string name = f.Name.Replace("m_", "").Replace("Button", "").Replace("button", "");
                if (go != null && (fields != null ? Array.IndexOf(fields.Split(' '), f.Name) >= 0 : found.Count == 0 && name.Length > 2
                    && m.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0 && go.GetComponent<PersistentCall>() == null))
                {
                    found.Add(go);
                }
            }
        }
        if (found.Count == 0)
        {
            found.Add(Child(Under(c, m.Name, c.gameObject), m.Name));
        }
        return found;
    }

    // The component's scene values, if there are any.
    static void Values(Component component)
    {
        TextAsset values = Resources.Load<TextAsset>("Scene/" + component.GetType().Name);
        if (values != null)
        {
            JsonUtility.FromJsonOverwrite(values.text, component);
        }
    }

    // What the scene filled in the inspector and nothing here set: a child object with the component for each reference
    // (its own references filled in turn), blank art.
    static void Fill(object target, GameObject host, int depth)
    {
        for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields).OrderBy(g => s_parents.ContainsKey(target.GetType().Name + "." + g.Name)))  // parents first
            {
                bool serialised = !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
                object value = serialised ? f.GetValue(target) : null;
                if (!serialised || (value is Object ? (Object)value != null : value != null))
                {
                    continue;
                }

                Type type = f.FieldType;
                string name = f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name;
                GameObject under = Under(target, f.Name, host);
                if (type == typeof(GameObject))
                {
                    f.SetValue(target, Child(under, name));
                }
                else if (type == typeof(Transform) || type == typeof(RectTransform))
                {
                    f.SetValue(target, Child(under, name).transform);
                }
                else if (typeof(Component).IsAssignableFrom(type) && depth < 4)
                {
                    Type concrete = type == typeof(Graphic) || type == typeof(MaskableGraphic) ? typeof(Image) : type == typeof(Selectable) ? typeof(Button) : type;
                    if (!concrete.IsAbstract)
                    {
                        Component made = Child(under, name).AddComponent(concrete);
                        if (made is MonoBehaviour)
                        {
                            Values(made);
                            Fill(made, made.gameObject, depth + 1);
                        }
                        f.SetValue(target, made);
                    }
                }
                else if (typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type) && (type.Namespace ?? "").StartsWith("UnityEngine"))
                {
                    f.SetValue(target, Resources.Load(name, type));
                }
            }
        }
    }

    // The object a field's object or a handler's button is built under: the object of the field listed for it, else the host.
    static GameObject Under(object target, string member, GameObject host)
    {
        string parent;
        return s_parents.TryGetValue(target.GetType().Name + "." + member, out parent) ? (GameObject)target.GetType().GetField(parent, Fields).GetValue(target) : host;
    }

    // Everything under the canvas is laid out by a RectTransform.
    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Fields);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
