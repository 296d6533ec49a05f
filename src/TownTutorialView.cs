/*
 * Puts the town screen into and out of guided tutorial steps. Each Start*Tutorial method stops the
 * player from scrolling the town and shows the overlay. It raises three canvases, leaves at most
 * one building interactable and hides that building's close button or NPC flags. It then sets
 * isCurrentlyTutorial and, except for the equip step, tweens the town scroll to the featured
 * building. The matching Done* methods bring back only what their Start method hid. Unlocking the
 * buildings and scroll is left to EnableAllBuilding, and removing the overlay and canvas sorting
 * is left to HideTutorial.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TownTutorialView : MonoBehaviour
{
	/// <summary>
	/// Turned on by every Start step and by ShowOverlay, and turned off by EnterWarpNPC and
	/// HideTutorial.
	/// </summary>
	public Image tutorialOverlay;
	public ScrollRect townScroll;
	/// <summary>
	/// These three canvases have overrideSorting switched on during steps. A nested Canvas with
	/// overrideSorting set uses its own sorting order instead of its parent's, so their configured
	/// order decides whether they draw above the overlay.
	/// </summary>
	public Canvas buildingCanvas;
	public Canvas bannerCanvas;
	public Canvas preparationCanvas;

	/// <summary>
	/// Only EnableAllBuilding turns the townhall, infoboard and gemstore back on; every Start step
	/// locks them.
	/// </summary>
	public Building shopBuilding;
	public Building hatcheryBuilding;
	public Building tavernBuilding;
	public Building townhallBuilding;
	public Building infoboardBuilding;
	public Building portalBuilding;
	public Building trainingBuilding;
	public Building gemstoreBuilding;

	/// <summary>
	/// NPC flags that are blocked from showing during the hatchery and warp steps and allowed again
	/// by the matching Done methods.
	/// </summary>
	public NPCButtonFlag hatcheryCollectionButton;
	public NPCButtonFlag hatcheryDailyButton;
	public NPCButtonFlag relicButton;

	/// <summary>
	/// Each of these close buttons is hidden for the whole of its step, so the player cannot leave
	/// the window before the Done method reactivates it.
	/// </summary>
	public Button hatcheryCloseButton;
	public Button shopCloseButton;
	public Button equipCloseButton;
	public Button trainingCloseButton;
	public Button tavernCloseButton;

	/// <summary>
	/// These are ScrollRect horizontal normalized positions in the range 0 to 1, where 0 is the
	/// left end of the content and 1 is the right end. For example, 0.6 places the viewport 60% of
	/// the way across the scrollable range.
	/// </summary>
	public float hatcheryScrollPos = 0.6f;
	public float shopScrollPos = 0.3f;
	public float portalScrollPos = 0.5f;
	public float trainingScrollPos = 0.75f;
	public float tavernScrollPos = 0.9f;

	/// <summary>
	/// Every Start method sets this flag, but only DoneTavernTutorial and HideTutorial clear it.
	/// </summary>
	public bool isCurrentlyTutorial;

	public void StartHatcheryTutorial()
	{
		// A disabled ScrollRect ignores the player's drags. The scroll tween at the end of the
		// method moves the view by writing the position itself.
		townScroll.enabled = false;
		tutorialOverlay.gameObject.SetActive(true);

		buildingCanvas.overrideSorting = true;
		bannerCanvas.overrideSorting = true;
		preparationCanvas.overrideSorting = true;

		shopBuilding.SetInteractable(false);
		hatcheryBuilding.SetInteractable(true);
		tavernBuilding.SetInteractable(false);
		townhallBuilding.SetInteractable(false);
		infoboardBuilding.SetInteractable(false);
		portalBuilding.SetInteractable(false);
		trainingBuilding.SetInteractable(false);
		gemstoreBuilding.SetInteractable(false);

		// The hatchery's side flags are suppressed so the player can only reach the building
		// itself.
		hatcheryCollectionButton.canBeShown = false;
		hatcheryDailyButton.canBeShown = false;
		
		hatcheryCloseButton.gameObject.SetActive(false);

		isCurrentlyTutorial = true;

		ScrollToHatchery();
	}

	/// <summary>
	/// Only the close button and flags come back here. The hatchery stays the only interactable
	/// building and the scroll stays locked until EnableAllBuilding runs.
	/// </summary>
	public void DoneHatcheryTutorial()
	{
		hatcheryCloseButton.gameObject.SetActive(true);
		hatcheryCollectionButton.canBeShown = true;
		hatcheryDailyButton.canBeShown = true;
	}
	
	public void StartShopTutorial()
	{
		townScroll.enabled = false;
		tutorialOverlay.gameObject.SetActive(true);

		buildingCanvas.overrideSorting = true;
		bannerCanvas.overrideSorting = true;
		preparationCanvas.overrideSorting = true;
		
		shopBuilding.SetInteractable(true);
		hatcheryBuilding.SetInteractable(false);
		tavernBuilding.SetInteractable(false);
		townhallBuilding.SetInteractable(false);
		infoboardBuilding.SetInteractable(false);
		portalBuilding.SetInteractable(false);
		trainingBuilding.SetInteractable(false);
		gemstoreBuilding.SetInteractable(false);
		
		shopCloseButton.gameObject.SetActive(false);
		
		isCurrentlyTutorial = true;
		
		ScrollToShop();
	}

	public void DoneShopTutorial()
	{
		shopCloseButton.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Unlike the other steps, no building is unlocked and there is no scroll. preparationCanvas
	/// loses its sorting override so it does not draw above the overlay; DoneEquipTutorial turns
	/// the override back on.
	/// </summary>
	public void StartEquipTutorial()
	{
		townScroll.enabled = false;
		tutorialOverlay.gameObject.SetActive(true);

		buildingCanvas.overrideSorting = true;
		bannerCanvas.overrideSorting = true;
		preparationCanvas.overrideSorting = false;

		shopBuilding.SetInteractable(false);
		hatcheryBuilding.SetInteractable(false);
		tavernBuilding.SetInteractable(false);
		townhallBuilding.SetInteractable(false);
		infoboardBuilding.SetInteractable(false);
		portalBuilding.SetInteractable(false);
		trainingBuilding.SetInteractable(false);
		gemstoreBuilding.SetInteractable(false);
		
		equipCloseButton.gameObject.SetActive(false);
		
		isCurrentlyTutorial = true;
	}

	public void DoneEquipTutorial()
	{
		preparationCanvas.overrideSorting = true;
		equipCloseButton.gameObject.SetActive(true);
	}
	
	public void StartTrainingTutorial()
	{
		townScroll.enabled = false;
		tutorialOverlay.gameObject.SetActive(true);

		buildingCanvas.overrideSorting = true;
		bannerCanvas.overrideSorting = true;
		preparationCanvas.overrideSorting = true;

		shopBuilding.SetInteractable(false);
		hatcheryBuilding.SetInteractable(false);
		tavernBuilding.SetInteractable(false);
		townhallBuilding.SetInteractable(false);
		infoboardBuilding.SetInteractable(false);
		portalBuilding.SetInteractable(false);
		trainingBuilding.SetInteractable(true);
		gemstoreBuilding.SetInteractable(false);
		
		trainingCloseButton.gameObject.SetActive(false);
		
		isCurrentlyTutorial = true;
		
		ScrollToTraining();
	}

	public void DoneTrainingTutorial()
	{
		trainingCloseButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// The portal is the target of this step. The relic flag is hidden instead of a close button
	/// and is restored by DoneWarpTutorial.
	/// </summary>
	public void StartWarpTutorial()
	{
		townScroll.enabled = false;
		tutorialOverlay.gameObject.SetActive(true);

		buildingCanvas.overrideSorting = true;
		bannerCanvas.overrideSorting = true;
		preparationCanvas.overrideSorting = true;

		shopBuilding.SetInteractable(false);
		hatcheryBuilding.SetInteractable(false);
		tavernBuilding.SetInteractable(false);
		townhallBuilding.SetInteractable(false);
		infoboardBuilding.SetInteractable(false);
		portalBuilding.SetInteractable(true);
		trainingBuilding.SetInteractable(false);
		gemstoreBuilding.SetInteractable(false);
		
		relicButton.canBeShown = false;
		
		isCurrentlyTutorial = true;
	    
		ScrollToWarp();
	}

	public void DoneWarpTutorial()
	{
		relicButton.canBeShown = true;
	}

	/// <summary>
	/// Removes only the overlay. Canvas sorting, building locks and the relic flag stay as
	/// StartWarpTutorial left them.
	/// </summary>
	public void EnterWarpNPC()
	{
		tutorialOverlay.gameObject.SetActive(false);
	}
	
	public void StartTavernTutorial()
	{
		townScroll.enabled = false;
		tutorialOverlay.gameObject.SetActive(true);

		buildingCanvas.overrideSorting = true;
		bannerCanvas.overrideSorting = true;
		preparationCanvas.overrideSorting = true;

		shopBuilding.SetInteractable(false);
		hatcheryBuilding.SetInteractable(false);
		tavernBuilding.SetInteractable(true);
		townhallBuilding.SetInteractable(false);
		infoboardBuilding.SetInteractable(false);
		portalBuilding.SetInteractable(false);
		trainingBuilding.SetInteractable(false);
		gemstoreBuilding.SetInteractable(false);
		
		tavernCloseButton.gameObject.SetActive(false);
		
		isCurrentlyTutorial = true;
		
		ScrollToTavern();
	}

	/// <summary>
	/// This is the only Done method that also clears isCurrentlyTutorial.
	/// </summary>
	public void DoneTavernTutorial()
	{
		tavernCloseButton.gameObject.SetActive(true);
		isCurrentlyTutorial = false;
	}

	public void ShowOverlay()
	{
		tutorialOverlay.gameObject.SetActive(true);
	}

	/// <summary>
	/// Locks every building but leaves the scroll as it is. EnableAllBuilding, by contrast, also
	/// turns the scroll back on.
	/// </summary>
	public void DisableAllBuilding()
	{
		shopBuilding.SetInteractable(false);
		hatcheryBuilding.SetInteractable(false);
		tavernBuilding.SetInteractable(false);
		townhallBuilding.SetInteractable(false);
		infoboardBuilding.SetInteractable(false);
		portalBuilding.SetInteractable(false);
		trainingBuilding.SetInteractable(false);
		gemstoreBuilding.SetInteractable(false);
	}
	
	public void EnableAllBuilding()
	{
		townScroll.enabled = true;
		shopBuilding.SetInteractable(true);
		hatcheryBuilding.SetInteractable(true);
		tavernBuilding.SetInteractable(true);
		townhallBuilding.SetInteractable(true);
		infoboardBuilding.SetInteractable(true);
		portalBuilding.SetInteractable(true);
		trainingBuilding.SetInteractable(true);
		gemstoreBuilding.SetInteractable(true);
	}


	/// <summary>
	/// Removes the overlay and building and banner sorting but keeps preparationCanvas overriding,
	/// as most Start steps do. Building locks and the scroll are left untouched.
	/// </summary>
	public void HideTutorial()
	{
		tutorialOverlay.gameObject.SetActive(false);
		
		buildingCanvas.overrideSorting = false;
		bannerCanvas.overrideSorting = false;
		preparationCanvas.overrideSorting = true;
		
		isCurrentlyTutorial = false;
	}
	
	/// <summary>
	/// DOTween animates from the current position to the target over 0.5 seconds with quadratic
	/// ease in and out. For example, starting at 0.1 the view slides to shopScrollPos 0.3, moving
	/// slowly at both ends. The other ScrollTo methods below differ only in their target field.
	/// </summary>
	private void ScrollToShop()
	{
		DOTween.To(()=> townScroll.horizontalNormalizedPosition, x => townScroll.horizontalNormalizedPosition = x, shopScrollPos, 0.5f).SetEase(Ease.InOutQuad);
	}
	
	private void ScrollToHatchery()
	{
		DOTween.To(()=> townScroll.horizontalNormalizedPosition, x => townScroll.horizontalNormalizedPosition = x, hatcheryScrollPos, 0.5f).SetEase(Ease.InOutQuad);
	}
	
	private void ScrollToWarp()
	{
		DOTween.To(()=> townScroll.horizontalNormalizedPosition, x => townScroll.horizontalNormalizedPosition = x, portalScrollPos, 0.5f).SetEase(Ease.InOutQuad);
	}
	
	private void ScrollToTraining()
	{
		DOTween.To(()=> townScroll.horizontalNormalizedPosition, x => townScroll.horizontalNormalizedPosition = x, trainingScrollPos, 0.5f).SetEase(Ease.InOutQuad);
	}

	private void ScrollToTavern()
	{
		DOTween.To(()=> townScroll.horizontalNormalizedPosition, x => townScroll.horizontalNormalizedPosition = x, tavernScrollPos, 0.5f).SetEase(Ease.InOutQuad);
	}
}
