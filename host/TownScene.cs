/*
 * Builds the town scene. Databases, music and back-key handling come first at the root, then a
 * Town object whose children hold the scroll view, three canvases, the windows and the NPCs. Each
 * window is a BaseWindow whose rootView, made by View, parents its labels and buttons; the
 * buildings and NPC flags open those windows. Most windows close through Close, which also runs
 * TownViewControl.CheckNotifs. The tutorial view takes the canvases, buildings, flags and close
 * buttons built before it, so it is filled last, and the gem store reads its packs from a
 * GemDatabase already present.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The town: the HUD with coins, banners and the equip panel, the buildings and the windows they
	/// open, the NPCs, the warp map and the tutorial. A window's labels and buttons sit under its
	/// rootView, so they show only while it is open.
	/// </summary>
	static void TownScene()
	{
		// The tavern's list holds what the editor button DoLoadWork made of the XML.
		MercenaryDatabase mercenaries = Add<MercenaryDatabase>("MercenaryDatabase");
		// The mercenary list gets three entries with IDs 0, 1 and 2 before DoLoadWork runs against
		// the XML.
		mercenaries.XMLDataText = Asset("MercenaryDatabase.xml");
		mercenaries.mercenaryList = new List<MercenaryData>();
		for (int id = 0; id < 3; id++)
			mercenaries.mercenaryList.Add(new MercenaryData { ID = id });
		mercenaries.DoLoadWork();
		Add<DropChanceDatabase>("DropChanceDatabase").dropChanceDatabaseAsset = Asset("DropChances.xml");
		Add<BGMPlayer>("BGMPlayer").bgmName = "town";
		// In the town, the back key quits.
		Add<BackResponder>("BackResponder").backResponse = BackResponses.QUIT;

		TownViewControl town = Add<TownViewControl>("Town");
		Transform root = town.transform;
		town.townScrollRect = Add<ScrollRect>("townScroll", root);
		town.townScrollRect.horizontalNormalizedPosition = 0.5f; // where the opening scroll ends
		// Three canvases separate the buildings, the banners and the preparation HUD; all three
		// are handed to the tutorial view at the end.
		Canvas buildings = Add<Canvas>("buildings", root);
		Canvas banners = Add<Canvas>("banners", root);
		Canvas preparation = Add<Canvas>("preparation", root);
		// The HUD's coin counter, the scene's only CoinView: every window counts on it.
		Coins(preparation.transform);

		town.upBanner = new List<CanvasGroup>();
		// Five top banners each get a notification dot, kept on TownViewControl; the Warp banner
		// in the bottom row gets no dot.
		town.hatcheryBannerNotif = Notif(Banner(town.upBanner, "Hatchery", banners.transform));
		town.shopBannerNotif = Notif(Banner(town.upBanner, "Shop", banners.transform));
		town.mercenaryBannerNotif = Notif(Banner(town.upBanner, "Tavern", banners.transform));
		town.upgradeBannerNotif = Notif(Banner(town.upBanner, "Training", banners.transform));
		town.hasAdsBannerNotif = Notif(Banner(town.upBanner, "InfoBoard", banners.transform));
		town.bottomBanner = new List<CanvasGroup>();
		Banner(town.bottomBanner, "Warp", banners.transform);

		// The equip window sits under the preparation canvas, unlike the other windows, which are
		// children of Town.
		EquipManager equip = Add<EquipManager>("Equip", preparation.transform);
		Transform view = View(equip, "equipView");
		equip.petSlotText = Label("petSlot", view, "");
		// Each slot label is made clickable with On and calls its own slot handler on
		// EquipManager.
		On(equip.petSlotText.gameObject, equip.OnPetSlotClick);
		equip.leftPotionText = Label("leftPotionSlot", view, "");
		On(equip.leftPotionText.gameObject, equip.OnLeftPotionSlotClick);
		equip.rightPotionText = Label("rightPotionSlot", view, "");
		On(equip.rightPotionText.gameObject, equip.OnRightPotionSlotClick);
		// A plain Button, so closing equip does not refresh the banner dots; the monster list,
		// potion list and relic windows close the same way.
		Button closeEquip = Button("closeEquip", view, equip.CloseView);

		HatcheryManager hatchery = Add<HatcheryManager>("Hatchery", root);
		view = View(hatchery, "hatcheryView");
		hatchery.hatchPriceList = new List<HatcheryManager.HatchPriceData>();
		// Prices pair with GameData.rarityList by index, so the entry at index 2 costs 2000; the
		// rarity list must hold at least prices.Length (five) entries.
		int[] prices = { 500, 1000, 2000, 5000, 10000 };
		for (int i = 0; i < prices.Length; i++)
			hatchery.hatchPriceList.Add(new HatcheryManager.HatchPriceData { rarity = GameData.rarityList[i], price = prices[i] });
		EggSelectionView selection = Add<EggSelectionView>("eggSelection", view);
		selection.hatchButton = Button("hatch", selection.transform, selection.HatchEgg);
		Button("prevEgg", selection.transform, selection.PrevEgg);
		Button("nextEgg", selection.transform, selection.NextEgg);
		// Close adds the dot refresh, and the button is kept so the tutorial view can use it.
		Button closeHatchery = Close("closeHatchery", selection.transform, hatchery.HideView, town);
		EggHatchedView hatched = Add<EggHatchedView>("eggHatched", view);
		Transform h = hatched.transform;
		hatched.crackedSpriteList = new[] { new Sprite { name = "crack1" }, new Sprite { name = "crack2" }, new Sprite { name = "crack3" } };
		hatched.monsterView = Add<Image>("monsterView", h);
		hatched.monsterView.gameObject.AddComponent<SpriteAnimation>();
		hatched.equipView = Add<Image>("equipOffer", h);
		// The equip offer is an Image with a CanvasGroup on the same object; its two buttons are
		// children.
		hatched.equipView.gameObject.AddComponent<CanvasGroup>();
		hatched.equipButton = Button("equip", hatched.equipView.transform, hatched.DoEquip);
		hatched.doNotEquipButton = Button("doNotEquip", hatched.equipView.transform, hatched.DoNotEquip);
		hatched.buttonView = Add<CanvasGroup>("hatchedButtons", h).gameObject;
		// The dot for another available hatch sits on the hatch-again button, which returns to the
		// egg selection.
		hatched.availableHatch = Notif(Button("hatchAgain", hatched.buttonView.transform, hatched.BackToSelection).transform);
		Button("share", hatched.buttonView.transform, hatched.ScreenshotAndShare);
		Button("monsterList", hatched.buttonView.transform, hatched.ShowMonsterList);
		// Like closeHatchery, the hatched view's close button also refreshes the dots.
		hatched.closeButton = Close("closeHatched", h, hatched.CloseHatchery, town).gameObject;

		MonsterManager monsters = Add<MonsterManager>("MonsterList", root);
		view = View(monsters, "monsterListView");
		monsters.monsterNameText = Label("monsterName", view, "");
		monsters.monsterInfoText = Label("monsterInfo", view, "");
		monsters.equipButton = Button("equipMonster", view, monsters.EquipMonster);
		monsters.unequipButton = Button("unequipMonster", view, monsters.UnequipMonster);
		Button("prevMonster", view, monsters.PrevMonster);
		Button("nextMonster", view, monsters.NextMonster);
		Button("closeMonsterList", view, monsters.HideView);

		OwnedPotListView potions = Add<OwnedPotListView>("PotionList", root);
		view = View(potions, "potionListView");
		potions.potionNameText = Label("potionName", view, "");
		potions.potionCountText = Label("potionCount", view, "");
		potions.equipButton = Button("equipPotion", view, potions.EquipPotion);
		potions.unequipButton = Button("unequipPotion", view, potions.UnequipPotion);
		Button("prevOwnedPotion", view, potions.PrevPotion);
		Button("nextOwnedPotion", view, potions.NextPotion);
		Button("closePotionList", view, potions.HideView);

		ShopManager shop = Add<ShopManager>("Shop", root);
		view = View(shop, "shopView");
		shop.potionNameText = Label("potionName", view, "");
		shop.priceText = Label("price", view, "");
		shop.ownedText = Label("owned", view, "");
		shop.buyButton = Button("buyPotion", view, shop.BuyPotion);
		Button("prevShopPotion", view, shop.PrevPotion);
		Button("nextShopPotion", view, shop.NextPotion);
		// The shop, tavern and training close buttons are kept for the tutorial view; the info
		// board's close is not stored.
		Button closeShop = Close("closeShop", view, shop.HideView, town);

		MercenaryManager tavern = Add<MercenaryManager>("Tavern", root);
		view = View(tavern, "tavernView");
		tavern.mercNameText = Label("mercenaryName", view, "");
		tavern.mercInfoText = Label("mercenaryInfo", view, "");
		tavern.hireButton = Button("hire", view, tavern.HireMercenary);
		tavern.collectButton = Button("collect", view, tavern.CollectReward);
		Button("prevMercenary", view, tavern.PrevMercenary);
		Button("nextMercenary", view, tavern.NextMercenary);
		Button closeTavern = Close("closeTavern", view, tavern.HideView, town);

		UpgradeManager training = Add<UpgradeManager>("Training", root);
		view = View(training, "trainingView");
		training.hpUpgrade = Upgrade("hp", view);
		training.atkUpgrade = Upgrade("atk", view);
		training.comboUpgrade = Upgrade("combo", view);
		training.priceCounter = Add<UpgradePriceCounter>("totalPrice", view);
		training.purchaseButton = Button("confirmUpgrade", view, training.ConfirmUpgrade);
		training.cancelButton = Button("cancelUpgrade", view, training.CancelUpgrade);
		Button closeTraining = Close("closeTraining", view, training.HideView, town);

		InfoBoardManager infoBoard = Add<InfoBoardManager>("InfoBoard", root);
		view = View(infoBoard, "infoBoardView");
		infoBoard.watchAdsButton = Button("watchAds", view, infoBoard.WatchAds);
		Close("closeInfoBoard", view, infoBoard.HideView, town);

		RelicManager relics = Add<RelicManager>("Relics", root);
		view = View(relics, "relicView");
		relics.relicCountText = Label("relicCount", view, "");
		relics.relicListText = Label("relicList", view, "");
		// The epilog label carries fixed text, and its GameObject is stored on the relic manager.
		relics.epilogView = Label("epilog", view, "Every relic is found. Rodrick's curse breaks and he walks again.").gameObject;
		Button("closeRelics", view, relics.HideView);

		// MapManager holds the map logic and MapViewManager the view; the view's arrows and auto
		// buttons all call MapManager methods.
		MapManager map = Add<MapManager>("Map", root);
		MapViewManager mapView = Add<MapViewManager>("MapView", root);
		view = View(mapView, "mapView");
		mapView.starCount = Label("stars", view, "");
		mapView.bannerText = Label("zone", view, "");
		mapView.mapLock = (RectTransform)Label("locked", view, "Locked: collect more stars").transform;
		mapView.leftButton = Button("goLeft", view, map.GoLeft);
		mapView.leftButton.gameObject.AddComponent<MapAnimatedArrow>();
		mapView.rightButton = Button("goRight", view, map.GoRight);
		mapView.rightButton.gameObject.AddComponent<MapAnimatedArrow>();
		// Both auto buttons call the same ToggleAutoBattle and differ only in which view field
		// holds them.
		mapView.autoOnToOff = Button("turnAutoOff", view, map.ToggleAutoBattle);
		mapView.autoOffToOn = Button("turnAutoOn", view, map.ToggleAutoBattle);
		Button("closeMap", view, map.CloseMap);
		// One island for each of BattleData's three zone names.
		map.islands = new List<MapIsland>();
		// All three islands share the view's single lock label, and every island button calls the
		// same GoToBattle.
		for (int i = 0; i < 3; i++)
		{
			MapIsland island = Add<MapIsland>("island" + i, view);
			island.mapLock = mapView.mapLock;
			island.islandButton = Button("enterIsland", island.transform, map.GoToBattle);
			map.islands.Add(island);
		}
		MapUnlockNotice notice = Add<MapUnlockNotice>("UnlockNotice", root);
		view = View(notice, "unlockNotice");
		// The whole notice view is clickable and calls OnClick.
		On(view.gameObject, notice.OnClick);
		Label("unlockTitle", view, "New island unlocked!");
		notice.zoneName = Label("unlockedZone", view, "");

		NPCViewManager npcs = Add<NPCViewManager>("NPCs", root);
		npcs.hatcheryDailyButton = Flag("dailyEgg", npcs.transform, npcs.WatchDailyEggAds);
		// The collection flag opens the monster list through a lambda that passes true and null.
		npcs.hatcheryCollectionButton = Flag("collection", npcs.transform, () => monsters.ShowMonsterListByMonster(true, null));
		npcs.relicButton = Flag("relic", npcs.transform, relics.ShowView);
		npcs.warpNPCView = Add<Transform>("warpNPC", npcs.transform).gameObject;
		Label("warpKeeper", npcs.warpNPCView.transform, "Warp keeper: shall I send you into the dungeon?");
		Button("useWarp", npcs.warpNPCView.transform, npcs.UseWarpService);
		Button("leaveWarp", npcs.warpNPCView.transform, npcs.LeaveWarpNPC);
		// The warp NPC's view starts hidden; the portal building calls EnterWarpNPC.
		npcs.warpNPCView.SetActive(false);

		// The tutorial view is a child of TownTutorialManager, which itself sits under Town.
		TownTutorialView tutorial = Add<TownTutorialView>("TownTutorial", Add<TownTutorialManager>("TownTutorialManager", root).transform);
		tutorial.townScroll = town.townScrollRect;
		tutorial.buildingCanvas = buildings;
		tutorial.bannerCanvas = banners;
		tutorial.preparationCanvas = preparation;
		Transform b = buildings.transform;
		tutorial.hatcheryBuilding = Building("hatchery", b, hatchery.ShowView);
		tutorial.shopBuilding = Building("shop", b, shop.ShowView);
		tutorial.tavernBuilding = Building("tavern", b, tavern.ShowView);
		tutorial.trainingBuilding = Building("training", b, training.ShowView);
		tutorial.infoboardBuilding = Building("infoBoard", b, infoBoard.ShowView);
		tutorial.portalBuilding = Building("portal", b, npcs.EnterWarpNPC);
		// Town hall and gem store get no open action, so Building gives them a Button with no
		// listener; the gem store's click is added at the end.
		tutorial.townhallBuilding = Building("townhall", b, null);
		tutorial.gemstoreBuilding = Building("gemStore", b, null);
		tutorial.hatcheryDailyButton = npcs.hatcheryDailyButton;
		tutorial.hatcheryCollectionButton = npcs.hatcheryCollectionButton;
		tutorial.relicButton = npcs.relicButton;
		tutorial.hatcheryCloseButton = closeHatchery;
		tutorial.shopCloseButton = closeShop;
		tutorial.equipCloseButton = closeEquip;
		tutorial.trainingCloseButton = closeTraining;
		tutorial.tavernCloseButton = closeTavern;
		// The gem store building opens its panel (an inspector-wired SetActive); a buy button per pack, named after its
		// product id, passes the pack's index to the view, whose label on the button shows the pack and its store price.
		GemStoreView gemStoreView = Add<GemStoreView>("GemStore", root);
		GameObject gemStore = gemStoreView.gameObject;
		// If no GemDatabase exists, gems is null and the loop header below throws.
		GemDatabase gems = gemStoreView.gemDatabase = Object.FindObjectOfType<GemDatabase>();
		gemStoreView.packTexts = new List<Text>();
		for (int i = 0; i < gems.gemList.Count; i++)
		{
			// The copy gives each pack's lambda its own index; with the for variable itself, every
			// button would pass gemList.Count.
			int index = i;
			gemStoreView.packTexts.Add(Button(gems.gemList[i].storeProductID, gemStore.transform, () => gemStoreView.PurchaseGem(index)).gameObject.AddComponent<Text>());
		}
		gemStoreView.purchaseText = Label("purchase", gemStore.transform, "");
		Button("closeGemStore", gemStore.transform, () => gemStore.SetActive(false));
		// The panel starts hidden, and the gem store building's click shows it.
		gemStore.SetActive(false);
		On(tutorial.gemstoreBuilding.gameObject, () => gemStore.SetActive(true));
	}

	/// <summary>The window's rootView, a child holding what the window shows.</summary>
	static Transform View(BaseWindow window, string name)
	{
		// The new CanvasGroup becomes the window's rootView, the parent returned to the caller.
		window.rootView = Add<CanvasGroup>(name, window.transform);
		return window.rootView.transform;
	}

	static void Coins(Transform parent)
	{
		CoinView coins = Add<CoinView>("coins", parent);
		coins.coinGroup = Add<CanvasGroup>("coinGroup", coins.transform);
		// coinText sits under coinGroup.
		coins.coinText = Label("coin", coins.coinGroup.transform, "");
	}

	/// <summary>A window's close button; it also refreshes the banner dots, as coins, eggs or potions may have changed.</summary>
	static Button Close(string name, Transform parent, UnityAction close, TownViewControl town)
	{
		Button button = Button(name, parent, close);
		// CheckNotifs is added after close, so on each click it runs after the window's own
		// handler.
		button.onClick.AddListener(town.CheckNotifs);
		return button;
	}

	/// <summary>A banner titled with its name; it slides in with the opening.</summary>
	static Transform Banner(List<CanvasGroup> row, string title, Transform parent)
	{
		CanvasGroup banner = Add<CanvasGroup>(title + "Banner", parent);
		// Each banner gets a BannerRepositioner and a Text set to its title, and is named title
		// plus "Banner", for example "ShopBanner".
		banner.gameObject.AddComponent<BannerRepositioner>();
		banner.gameObject.AddComponent<Text>().text = title;
		row.Add(banner);
		return banner.transform;
	}

	/// <summary>A notification dot, shown as "!".</summary>
	static NotifAnimation Notif(Transform parent)
	{
		NotifAnimation dot = Add<NotifAnimation>("dot", parent);
		// The dot is a child named "dot" of the given parent, so each banner or button gets its
		// own.
		dot.gameObject.AddComponent<Text>().text = "!";
		return dot;
	}

	static Building Building(string name, Transform parent, UnityAction open)
	{
		Building building = Add<Building>(name, parent);
		// With a null open, the building still gets a Button, just with no listener.
		building.buildingButton = open != null ? On(building.gameObject, open) : building.gameObject.AddComponent<Button>();
		return building;
	}

	static NPCButtonFlag Flag(string name, Transform parent, UnityAction onClick)
	{
		NPCButtonFlag flag = Add<NPCButtonFlag>(name, parent);
		// The whole flag object is clickable and calls onClick.
		On(flag.gameObject, onClick);
		return flag;
	}

	static UpgradeBox Upgrade(string stat, Transform parent)
	{
		UpgradeBox box = Add<UpgradeBox>(stat, parent);
		// The button is named after the stat plus "Up", for example "hpUp", and calls that box's
		// own BuyUpgrade.
		box.upgradeButton = Button(stat + "Up", box.transform, box.BuyUpgrade);
		return box;
	}
}
