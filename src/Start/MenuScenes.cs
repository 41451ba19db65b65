// The scenes "Loading" (with the services kept across scenes) and "Launcher" (the main menu).
using System.Linq;
using Assets.TowarIO.Scripts.Cards;
using Assets.TowarIO.Scripts.GameSparksIntegration;
using Telsafen.Kepler.Client.Storage;
using Telsafen.Kepler.Photon;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UTNotifications;

public static class MenuScenes
{
	public static void Loading()
	{
		Make.Go("Loading").AddComponent<global::Loading>();
		Make.Text("LoadingText", null, Localization.Get("loading"));
		var sparks = Make.Add<GameSparksService>("GameSparksService");
		var cards = Make.Add<CardService>("CardService").Set("rarities", Content.Rarities);
		var inventory = cards.gameObject.AddComponent<GameSparksCardInventoryService>().Set("cardService", cards);
		Make.Add<MobileSocialService>("MobileSocialService");
		Make.Add<SocialAutoLogin>("SocialAutoLogin");
		Make.Add<AdsController>("AdsController");
		Make.Add<AmplitudeAnalytics>("AmplitudeAnalytics");
		Make.Go("Notifications", null, typeof(NotificationController));
		var panels = Make.Add<PanelManager>("PanelManager").Set("cardActivationPanelPrefab", Panels.Load<CardActivationPanel>(),
			"cardInfoPanelPrefab", Panels.Load<CardInfoPanel>(), "cardManagementPanelPrefab", Panels.Load<CardManagementPanel>(),
			"cardSelectionPanelPrefab", Panels.Load<CardSelectionPanel>(), "openCardPacksPanelPrefab", Panels.Load<OpenCardPacksPanel>(),
			"reviewOpenedCardPackPanelPrefab", Panels.Load<ReviewOpenedCardPackPanel>(), "dailyCardPackPanelPrefab", Panels.Load<DailyCardPackPanel>(),
			"buyCardPacksPanelPrefab", Panels.Load<BuyCardPacksPanel>(), "cardsHelpPanelPrefab", Panels.Load<CardsHelpPanel>());
		Make.Add<DialogManager>("DialogManager").Set("dialogPrefab", Panels.Load<Dialog>(), "confirmationDialogPrefab", Panels.Load<ConfirmationDialog>());

		sparks.AuthenticatedEvent.AddListener(inventory.Refresh);
		sparks.ReceivedCardPacksEvent.AddListener(panels.ShowDailyCardPackPanel);
		sparks.ReceivedCardPacksEvent.AddListener(message => inventory.Refresh());
		inventory.DailyPackReceivedEvent.AddListener(panels.ShowDailyCardPackPanel);
		sparks.OutdatedVersionEvent.AddListener(() =>
		{
			Dialog d = DialogManager.Instance.ShowGenericDialog(Localization.Get("update-title"), Localization.Get("update-message"), Localization.Get("update"));
			d.transform.Find("OkButton").GetComponent<Button>().onClick.AddListener(d.OpenAppStoreListing);
		});
	}

	public static void Launcher()
	{
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();

		var lobby = new GameObject(ObjectsNames.LobbyManager);
		var audio = lobby.AddComponent<AudioSource>();
		lobby.AddComponent<PhotonView>();
		var launcher = lobby.AddComponent<Launcher>();
		var bonus = lobby.AddComponent<DailyBonus>();
		var level = lobby.AddComponent<PlayerLevelController>();

		Transform canvas = Make.Go("Canvas", null, typeof(Canvas)).transform;
		var control = Make.Go("ControlPanel", canvas, typeof(CanvasGroup));
		Transform c = control.transform;
		var namePanel = Make.Go("PlayerNamePanel", c);
		var input = Make.Add<InputField>("NameInput", namePanel.transform);
		input.onEndEdit.AddListener(input.gameObject.AddComponent<PlayerNameInputField>().SetPlayerName);

		var main = Make.Go("MainButtons", c);
		var battle = Make.Button("BattleButton", main.transform, launcher.ShowCardSelectionScreen);
		var prev = Make.Button("PrevSkinButton", c);
		var next = Make.Button("NextSkinButton", c);
		var skins = Make.Pages("SkinPanel", c, 6, i => i == 0 ? "Default" : ((Skin)i).ToString(), (i, page) =>
		{
			if (i == 0) return;
			var buy = Make.Button("Buy" + (Skin)i + "Button", page);
			buy.gameObject.AddComponent<CanvasGroup>();
			var iap = buy.gameObject.AddComponent<IAPButton>();
			iap.productId = "skin_" + ((Skin)i).ToString().ToLower();
			iap.onPurchaseComplete.AddListener(product => launcher.UnlockPurchasedSkin(i));
			page.gameObject.AddComponent<SkinController>().Set("lockObject", Make.Text("Locked", page, "Locked").gameObject,
				"unlockObject", Make.Text("Unlocked", page, "Unlocked").gameObject, "iapButton", buy, "skin", (Skin)i);
		}, true, prev, next);
		skins.gameObject.AddComponent<SkinPanelScrollChangeHandler>().Set("battleButton", battle);
		prev.transform.SetParent(skins.transform, false); // the arrows show and hide with the skin panel
		next.transform.SetParent(skins.transform, false);

		var progressButton = Make.Button("ProgressButton", c, launcher.ShowProgressBar);
		var mapsButton = Make.Button("MapsButton", c, launcher.ShowMapsPanel);
		var back1 = Make.Button("ProgressBackButton", c, launcher.GoToMainMenu);
		var back2 = Make.Button("MapsBackButton", c, launcher.GoToMainMenu);
		Make.Button("CardsButton", c, launcher.ShowCardManagementScreen);
		Make.Button("BuyPacksButton", c, launcher.ShowBuyPacksScreen);
		Make.Button("SettingsButton", c, launcher.OpenSettingsScreen);
		Make.Button("LeaderboardButton", c, launcher.ShowLeaderBoard);
		Make.Button("AchievementsButton", c, launcher.ShowAchievements);
		var removeAds = Make.Button("RemoveAdsButton", c);
		removeAds.gameObject.AddComponent<HideRemoveAdsText>();
		var adsIap = removeAds.gameObject.AddComponent<IAPButton>();
		adsIap.productId = "remove_ads";
		adsIap.onPurchaseComplete.AddListener(product => launcher.RemoveAds());
		var dailyBanner = Make.Text("DailyBonusBanner", c, Localization.Get("daily-bonus")).gameObject;

		var wins = Make.Add<WinCounter>("Wins", c);
		wins.Set("winCounter", wins.gameObject.AddComponent<Text>());
		// These two follow change events only while enabled: kept outside ControlPanel, which settings hides.
		Transform info = Make.Go("PlayerInfo", canvas).transform;
		Make.Go("Level", info, typeof(Text), typeof(PlayerLevelTextComponent));
		Make.Go("Trophies", info, typeof(Text), typeof(PlayerTrophiesTextComponent));
		Make.Go("Packs", c, typeof(TMPro.TextMeshProUGUI), typeof(CardPacksOwnedText));
		foreach (CardRarityAsset rarity in Content.Rarities.Where(r => !r.Infinite))
			Make.Go(rarity.NameKey + "-count", c, typeof(Text), typeof(CardRarityCountText)).GetComponent<CardRarityCountText>().Set("rarity", rarity);

		var progress = Make.Pages("ProgressPanel", canvas, 10, i => "Level" + (i + 1), (i, page) =>
			page.gameObject.AddComponent<LevelItem>().Set("parentObject", level, "itemId", i + 1, "completeColor", new[] { Color.gray, Color.yellow },
				"levelBackIcon", page.gameObject.AddComponent<Image>(), "lockedItem", Make.Text("Locked", page, "Locked").gameObject,
				"unlockedItem", Make.Text("Unlocked", page, "Unlocked").gameObject, "trophiesRequired", Make.Text("TrophiesRequired", page)));
		string[] maps = Battle.Scenes.Skip(1).ToArray();
		var mapsPanel = Make.Pages("MapsPanel", canvas, maps.Length, i => "Map" + (i + 1), (i, page) => Make.Text("Name", page, maps[i]));
		progress.gameObject.SetActive(false);
		mapsPanel.gameObject.SetActive(false);

		var settings = Make.Go("SettingsPanel", canvas);
		Transform s = settings.transform;
		var soundIcon = Make.Text("SoundIcon", Make.Button("SoundButton", s, launcher.SoundOff).transform, Localization.Get("sound-on")).gameObject;
		Make.Button("TutorialButton", s, launcher.StartTutorial);
		var fb = Make.Button("FacebookButton", s, () => launcher.OpenLink("https://facebook.example/share"), () => launcher.AddedRewerd("fb"));
		var tw = Make.Button("TwitterButton", s, () => launcher.OpenLink("https://twitter.example/share"), () => launcher.AddedRewerd("tw"));
		var fbReward = Make.Text("Reward", fb.transform, Localization.Get("share-reward")).gameObject;
		var twReward = Make.Text("Reward", tw.transform, Localization.Get("share-reward")).gameObject;
		Make.Go("GraphicsToggle", s, typeof(Toggle), typeof(GraphicsQualityToggle));
		var logout = Make.Button("LogoutButton", s);
		Make.Text("Label", logout.transform, Localization.Get("sign-out"));
		logout.gameObject.AddComponent<GooglePlayGamesLogoutButton>();
		Make.Go("KeychainIndicator", s, typeof(Image), typeof(KeychainIndicator));
		Make.Button("CloseSettingsButton", s, launcher.CloseSettingsScreen);
		settings.SetActive(false);

		var banner = Make.Go("ConnectingBanner", canvas);
		var bannerText = Make.Text("Status", banner.transform);
		var cancel = Make.Button("CancelSearchButton", banner.transform, launcher.LeaveRoom);
		var devWarning = Make.Text("DeveloperModeWarning", canvas, Localization.Get("developer-mode"));
		var loadBanner = Make.Text("LoadingBanner", canvas, Localization.Get("loading")).gameObject;
		var offlineBanner = Make.Text("OfflineBanner", canvas, Localization.Get("check-internet")).gameObject;

		launcher.Set("controlPanel", control, "connectingBanner", banner, "connectingBannerText", bannerText, "cancelButton", cancel,
			"audioSource", audio, "developerModeWarning", devWarning, "progressPanel", progress.gameObject, "progressButton", progressButton,
			"skinPanel", skins.gameObject, "mainButtons", main, "mainMenuButtonOne", back1, "mainMenuButtonTwo", back2, "playerNamePanel", namePanel,
			"mapsPanel", mapsPanel.gameObject, "mapsButton", mapsButton, "settingsPanel", settings, "soundIcon", soundIcon,
			"dailyBonusBanner", dailyBanner, "fbRewardIndicator", fbReward, "twRewardIndicator", twReward, "removeAdsObject", removeAds.gameObject,
			"mainTheme", Make.Clip("MainTheme", 120), "easterEggTheme", Make.Clip("EasterEggTheme", 60), "loopsBeforeEasterEgg", 3);
		bonus.Set("loadGameBanner", loadBanner, "dailyBonusBanner", dailyBanner, "onlineToggle", Make.Go("OnlineToggle", canvas),
			"nonConnectTextBanner", offlineBanner, "startButton", battle, "dailySound", Make.Clip("DailyBonus"));

		Make.Go("Store", null, typeof(CardsIAPPurchaseHandler), typeof(StoreAnalyticsHandler));
	}
}
