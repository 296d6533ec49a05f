/*
 * Builds the result part of the battle scene: a ResultManager with its chest database, and a
 * ResultView whose screen root parents the chest reward, pet, coin, loot and navigation views.
 * Each view's fields are pointed at its labels, images, particles and buttons. The only two
 * buttons call ResultManager.DoubleCoin and ResultNavigations.GoToTown.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The result part of the battle scene: the manager that applies a game over, and the result
	/// screen with its treasure, chest reward, pet, coin, loot and navigation views. The views sit
	/// under the screen root, which ResultView hides until the result is shown.
	/// </summary>
	static void BattleResult()
	{
		ResultManager manager = Add<ResultManager>("ResultManager");
		manager.charonChestDatabase = Add<CharonChestDatabase>("CharonChestDatabase", manager.transform);
		// The chest database is a child of the manager and reads CharonEggDatabase.xml.
		manager.charonChestDatabase.charonEggXML = Asset("CharonEggDatabase.xml");

		// ResultView is a root object of its own, and resultScreenRoot is the CanvasGroup that
		// parents every view below.
		ResultView view = manager.resultView = Add<ResultView>("ResultView");
		view.resultScreenRoot = Add<CanvasGroup>("resultScreen", view.transform);
		Transform screen = view.resultScreenRoot.transform;
		view.treasureView = Add<TreasureView>("treasure", screen);
		view.charonRewardView = Add<CharonRewardView>("charonReward", screen);
		CharonRewardView reward = view.charonRewardView;
		reward.popupRoot = Add<Transform>("popupRoot", reward.transform);
		reward.coinText = Add<Text>("coinText", reward.popupRoot);
		reward.eggRoot = Add<CanvasGroup>("eggRoot", reward.popupRoot);
		// Each line fills two fields: the egg Image under eggRoot, and the count Text under that
		// egg, for the five rarities from common to legendary.
		reward.commonCount = Add<Text>("commonCount", (reward.commonEgg = Add<Image>("commonEgg", reward.eggRoot.transform)).transform);
		reward.uncommonCount = Add<Text>("uncommonCount", (reward.uncommonEgg = Add<Image>("uncommonEgg", reward.eggRoot.transform)).transform);
		reward.rareCount = Add<Text>("rareCount", (reward.rareEgg = Add<Image>("rareEgg", reward.eggRoot.transform)).transform);
		reward.epicCount = Add<Text>("epicCount", (reward.epicEgg = Add<Image>("epicEgg", reward.eggRoot.transform)).transform);
		reward.legendaryCount = Add<Text>("legendaryCount", (reward.legendaryEgg = Add<Image>("legendaryEgg", reward.eggRoot.transform)).transform);

		PetExpView pet = view.petExpView = Add<PetExpView>("pet", screen);
		pet.noPetText = Label("noPetText", pet.transform, "No pet equipped").gameObject;
		pet.levelupParticle = Add<ParticleSystem>("levelupParticle", pet.transform);
		// Each particle object also gets an AudioSource on the same object; the coin particle
		// below is built the same way.
		pet.levelupParticle.gameObject.AddComponent<AudioSource>();

		CoinGainedView coin = view.coinGainedView = Add<CoinGainedView>("coin", screen);
		// The double coin button calls the manager's DoubleCoin, not a method on the coin view.
		coin.doubleCoinButton = Button("doubleCoinButton", coin.transform, manager.DoubleCoin);
		coin.coinDoubled = Label("coinDoubled", coin.transform, "Doubled!").gameObject;
		coin.doubleCoinParticle = Add<ParticleSystem>("doubleCoinParticle", coin.transform);
		coin.doubleCoinParticle.gameObject.AddComponent<AudioSource>();

		LootView loot = view.lootView = Add<LootView>("loot", screen);
		loot.noLootText = Label("noLootText", loot.transform, "No eggs").gameObject;
		// Same nested pattern as the chest eggs: each loot egg is a plain object stored as a
		// GameObject, with its count Text as a child.
		loot.commonEggText = Add<Text>("commonEggText", (loot.commonEggView = Add<Transform>("commonEgg", loot.transform).gameObject).transform);
		loot.uncommonEggText = Add<Text>("uncommonEggText", (loot.uncommonEggView = Add<Transform>("uncommonEgg", loot.transform).gameObject).transform);
		loot.rareEggText = Add<Text>("rareEggText", (loot.rareEggView = Add<Transform>("rareEgg", loot.transform).gameObject).transform);
		loot.epicEggText = Add<Text>("epicEggText", (loot.epicEggView = Add<Transform>("epicEgg", loot.transform).gameObject).transform);
		loot.legendaryEggText = Add<Text>("legendaryEggText", (loot.legendaryEggView = Add<Transform>("legendaryEgg", loot.transform).gameObject).transform);

		ResultNavigations navigations = view.navigations = Add<ResultNavigations>("navigations", screen);
		navigations.buttonRoot = Add<Transform>("buttonRoot", navigations.transform);
		// The town button sits under buttonRoot and calls GoToTown on the navigation component.
		navigations.townButton = Button("townButton", navigations.buttonRoot, navigations.GoToTown);
	}
}
