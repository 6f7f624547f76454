/*
 * Checks the level being built in the level creator for problems and shows them in a popup list.
 * ErrorCheck scans every LevelCreationPlaceholder in the scene and the LevelCreator ground and
 * object matrices. It records each problem as a message with a severity through an LCErrors
 * collector. ToggleErrorMessages opens the window by running that check and building one UI row
 * per message, or closes it by destroying the rows; editor input is switched off while it is open.
 * The coordinate helpers read the levelDimensions field, so ErrorCheck or GetLevelDimensions must
 * have run before they are used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Model;


public class LCErrorMessages : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to wake; later instances leave it unchanged. LevelHasErrors reads
	/// it without a null check.
	/// </summary>
	public static LCErrorMessages Instance;

	[SerializeField] public RectTransform errorMsgPopup;	// UI Element
	[SerializeField] public RectTransform msgList;	// UI list of messages
	/// <summary>
	/// Cloned once per message. Its first child must hold a Text for the message, and its second
	/// child is shown only for Required and CriticalRequired types.
	/// </summary>
	[SerializeField] public GameObject errorMsgItem;	// Individual error msg UI element
	[SerializeField] public GameObject noErrorsMessage;	// UI text when no errors are found
	/// <summary>
	/// Row background for Critical and CriticalRequired messages; colorWarning is used for every
	/// other type.
	/// </summary>
	[SerializeField] public Color colorError = Color.red;
	[SerializeField] public Color colorWarning = Color.yellow;

	// Disable all inputs when this window is open
	[Header("Toggle Input Objects"), SerializeField] public CanvasGroup uiCanvas;
	[SerializeField] public LevelCreatorUIManager uiManagerLc;
	[SerializeField] public LevelCreationCamera uiCamera;
	/// <summary>
	/// True while the popup is open; Update and ToggleErrorMessages use it to decide whether the
	/// next toggle opens or closes the window.
	/// </summary>
	internal bool isShown;

	/// <summary>
	/// A Left or Right range box on a button ground cell counts as blocked when the neighbouring
	/// ground on that side is one of these types.
	/// </summary>
	GroundType[] impenetrable = {	// Used to calculate ranged buttons carefully
		GroundType.Undestructable,
		GroundType.ProjectileTrap,
		GroundType.GasTrap,
		GroundType.CipherGate,
		GroundType.CipherToggle,
		GroundType.FireTrap,
		GroundType.FluidOutflowTrigger,
		GroundType.PunchTrigger, 
	};
	/// <summary>
	/// Both lists start empty; any type added to them turns every cell of that type into a Critical
	/// Experimental error.
	/// </summary>
	List<SpawnableObjectType> experimentalObjects = new List<SpawnableObjectType>();
	List<GroundType> experimentalGrounds = new List<GroundType>();
	/// <summary>
	/// Highest used indexes {max i, max j} from GetLevelDimensions; the scanned sizes are these
	/// plus one. Refreshed at the start of each ErrorCheck.
	/// </summary>
	int[] levelDimensions;
	/// <summary>
	/// Placeholders with these object types get the trap-below check in ErrorCheck.
	/// </summary>
	List<SpawnableObjectType> characterTypes = new List<SpawnableObjectType>() {
		SpawnableObjectType.Player,
		SpawnableObjectType.WalkingPet,
		SpawnableObjectType.PatrollingEnemy,
		SpawnableObjectType.LongRangeEnemy,
		SpawnableObjectType.PushingEnemy,
		SpawnableObjectType.StunEnemy
	};

	private void Awake() {
		if (Instance == null) {
			Instance = this;
		}
	}

	private void Update() {
		// Escape only closes the window; it never opens it.
		if (isShown && Input.GetKeyDown(KeyCode.Escape)) {
			ToggleErrorMessages();
		}
	}

	/// <summary>
	/// Runs the full check and, when any Critical or CriticalRequired message exists, calls
	/// ToggleErrorMessages so the user sees the list; results with only warnings or Required
	/// messages return false. The toggle runs ErrorCheck a second time to build the rows, and if
	/// the window is already open the call closes it instead.
	/// </summary>
	public static bool LevelHasErrors {
		get {
			var messages = Instance.ErrorCheck();
			if (messages.Any(msg => msg.type == LCErrorType.Critical || msg.type == LCErrorType.CriticalRequired)) {
				Instance.ToggleErrorMessages();
				return true;
			}
			return false;
		}
	}

	public void ToggleErrorMessages() {
		if (isShown) {
			// Destroy extra items before closing the window
			var items = msgList.GetComponentsInChildren<Transform>();
			for (var i = items.Length - 1; i >= 0; i--) {
				if (items[i] != msgList.transform) {
					Destroy(items[i].gameObject);
				}
			}

			errorMsgPopup.gameObject.SetActive(false);
			noErrorsMessage.SetActive(false);
			isShown = false;
		} else {
			errorMsgPopup.gameObject.SetActive(true);
			// Each opening rebuilds the list from a fresh check rather than reusing earlier
			// results.
			var messages = ErrorCheck();
			if (messages.Any()) {
				for (int i = 0; i < messages.Count; i++) {
					var type = messages[i].type;
					var item = Instantiate(errorMsgItem);
					item.SetActive(true);
					var itemRT = item.GetComponent<RectTransform>();
					itemRT.SetParent(msgList);
					item.transform.GetChild(0).GetComponent<Text>().text = messages[i].message;
					item.GetComponent<Image>().color = (type == LCErrorType.Critical || type == LCErrorType.CriticalRequired) ? colorError : colorWarning;
					item.transform.GetChild(1).gameObject.SetActive(type == LCErrorType.Required || type == LCErrorType.CriticalRequired);
				}
			} else {
				noErrorsMessage.SetActive(true);
			}
			isShown = true;
		}
		// Disables the canvas, the LC UI manager and the camera input while the list is open and
		// restores them on close, so the level can't be edited behind it.
		uiCanvas.interactable = !isShown;
		uiManagerLc.ShouldAcceptInput = !isShown;
		uiCamera.ShouldAcceptInput = !isShown;
	}

	/// <summary>
	/// Builds the full message list from scratch on each call. Messages appear in the order the
	/// checks run: experimental, unique items, regular ground, quests, fireworks, bridges, ladders,
	/// ropes, level end ground, characters, buttons, inflow and outflow.
	/// </summary>
	public List<LCErrorMessageItem> ErrorCheck() {

		List<LCErrorMessageItem> errorList = new List<LCErrorMessageItem>();

		// Level Dimensions
		levelDimensions = GetLevelDimensions();

		// LC's Grid
		LevelCreationPlaceholder[] placeholders = FindObjectsOfType<LevelCreationPlaceholder>();
		// A placeholder holding both a ground and an object appears in neither array, so the
		// object- and ground-based checks skip it. Characters are taken from all placeholders
		// instead.
		LevelCreationPlaceholder[] objectCells = placeholders.Where((i) => i.groundType == GroundType.None && i.objectType != SpawnableObjectType.None).ToArray();
		LevelCreationPlaceholder[] groundCells = placeholders.Where((i) => i.objectType == SpawnableObjectType.None && i.groundType != GroundType.None).ToArray();

		// Characters
		LevelCreationPlaceholder[] characters = placeholders.Where((i) => characterTypes.Contains(i.objectType)).ToArray();

		// Error found
		var errors = new LCErrors();

		// Experimental features
		var experimentalObjectCells = objectCells.Where((o) => experimentalObjects.Contains(o.objectType)).ToArray();
		if (experimentalObjectCells.Any()) {
			foreach (var experimentalObjectCell in experimentalObjectCells) {
				// Each experimental cell gets its own message with its coordinates.
				errors.Add(LCErrorType.Critical, LCErrors.Experimental, CoordinatesOf(experimentalObjectCell));
			}
		}		
		var experimentalGroundCells = groundCells.Where((g) => experimentalGrounds.Contains(g.groundType)).ToArray();
		if (experimentalGroundCells.Any()) {
			foreach (var experimentalGroundCell in experimentalGroundCells) {
				errors.Add(LCErrorType.Critical, LCErrors.Experimental, CoordinatesOf(experimentalGroundCell));
			}
		}

		// Mandatory unique objects
		// Player
		var playerCount = objectCells.Where(o => o.objectType == SpawnableObjectType.Player).ToArray();
		// A missing or duplicated Player is CriticalRequired, while a missing Level End or Bonus
		// Pickup is only Required and their duplicates are CriticalRequired. With no Player the
		// text is "Missing Player Character"; with two it is "Too many Player Characters".
		if (!playerCount.Any()) {
			errors.Add(LCErrorType.CriticalRequired, LCErrors.UniqueItem.Message("Player Character", LCErrors.Count.None));
		} else if (playerCount.Length > 1) {
			errors.Add(LCErrorType.CriticalRequired, LCErrors.UniqueItem.Message("Player Character", LCErrors.Count.TooMany));
		}

		// Level End
		var endingCount = objectCells.Where(o => o.objectType == SpawnableObjectType.LevelEnd).ToArray();
		if (!endingCount.Any()) {
			errors.Add(LCErrorType.Required, LCErrors.UniqueItem.Message("Level End", LCErrors.Count.None));
		} else if (endingCount.Length > 1) {
			errors.Add(LCErrorType.CriticalRequired, LCErrors.UniqueItem.Message("Level End", LCErrors.Count.TooMany));
		}

		// Scarab
		var bonusPickupCount = objectCells.Where(o => o.objectType == SpawnableObjectType.Scarab).ToArray();
		if (!bonusPickupCount.Any()) {
			errors.Add(LCErrorType.Required, LCErrors.UniqueItem.Message("Bonus Pickup", LCErrors.Count.None));
		} else if (bonusPickupCount.Length > 1) {
			errors.Add(LCErrorType.CriticalRequired, LCErrors.UniqueItem.Message("Bonus Pickup", LCErrors.Count.TooMany));
		}

		// Regular ground is mandatory
		if (!groundCells.Any(g => g.groundType == GroundType.Regular)) {
			// Only ground cells count, so Regular ground under an object does not satisfy this
			// check.
			errors.Add(LCErrorType.CriticalRequired, LCErrors.RegularGround);
		}

		// There should be 3 quest objectives
		var allQuests = FindObjectsOfType<QuestCell>();
		// The missing count is 3 minus the number of QuestCell objects in the scene, so it ranges
		// from 1 to 3.
		if (allQuests.Length < 3) {
			errors.Add(LCErrorType.Required, LCErrors.QuestMessage(3 - allQuests.Length));
		}

		// Collect chests
		var chestCount = objectCells.Where(o => o.objectType == SpawnableObjectType.Chest).ToArray();
		if (allQuests.Any()) {
			// Quests are grouped by type so each type's objective count is compared with the
			// matching pieces. Two CollectChests quests with one chest give "Not enough Chests for
			// Quest Objectives"; with three chests they give "Too many Chests for Quest
			// Objectives".
			var questGroups = allQuests.GroupBy(q => q.type).ToList();
			foreach (var questGroup in questGroups) {
				var questObjectives = questGroup.ToArray();
				if (questObjectives.Any()) {
					var questType = questObjectives[0].type;
					switch (questType) {
						case QuestType.CollectChests:
							if (questObjectives.Count() > chestCount.Count()) {
								errors.Add(LCErrorType.Required, LCErrors.UniqueItem.Message("Chests", LCErrors.Count.None, true));                                                               
							} else if (questObjectives.Count() < chestCount.Count()) {
								errors.Add(LCErrorType.CriticalRequired, LCErrors.UniqueItem.Message("Chest", LCErrors.Count.TooMany, true));
							}
							break;

						case QuestType.KillEnemies:
							var enemyTypes = new SpawnableObjectType[] {
								SpawnableObjectType.PatrollingEnemy,
								SpawnableObjectType.LongRangeEnemy,
								SpawnableObjectType.PushingEnemy,
								SpawnableObjectType.StunEnemy
							};
							var enemies = objectCells.Where(o => enemyTypes.Contains(o.objectType)).ToArray();
							// Only too few enemies is reported; extra enemies are allowed.
							if (questObjectives.Count() > enemies.Count()) {
								errors.Add(LCErrorType.Required, LCErrors.UniqueItem.Message("Enemies", LCErrors.Count.None, true));
							}
							break;

						case QuestType.DisableTraps:
							var trapTypes = new GroundType[] {
								GroundType.GasTrap,
								GroundType.ProjectileTrap,
								GroundType.FireTrap,
							};
							var traps = groundCells.Where(o => trapTypes.Contains(o.groundType)).ToArray();
							// Only too few traps is reported, counting GasTrap, ProjectileTrap and
							// FireTrap ground cells.
							if (questObjectives.Count() > traps.Count()) {
								errors.Add(LCErrorType.Required, LCErrors.UniqueItem.Message("Traps", LCErrors.Count.None, true));
							}
							break;
					}
				}
			}
		}
		// Without any quest, every chest is reported as too many.
		if (!allQuests.Any()) {
			if (chestCount.Any()) {
				errors.Add(LCErrorType.CriticalRequired, LCErrors.UniqueItem.Message("Chest", LCErrors.Count.TooMany));
			}
		}

		// Fireworks
		if (objectCells.Any(o => o.objectType == SpawnableObjectType.Fireworks)) {
			var fireworkCells = objectCells.Where(o => o.objectType == SpawnableObjectType.Fireworks).ToArray();
			for (int i = 0; i < fireworkCells.Length; i++) {
				// A firework with any null or empty text box value is Critical, with one message
				// per firework.
				if (fireworkCells[i].model.TextBoxValues.Any(string.IsNullOrEmpty)) {
					var coord = CoordinatesOf(fireworkCells[i]);
					errors.Add(LCErrorType.Critical, LCErrors.Fireworks, coord);
				}
			}
		}

		// Bridge Groups
		if (groundCells.Any(g => g.groundType == GroundType.SuspendedBridge)) {
			var bridgeCells = groundCells.Where(g => g.groundType == GroundType.SuspendedBridge).ToArray();
			var bridgeCellCoordinates = new List<Coordinates>();
			System.Array.ForEach(bridgeCells, (bc) => {
				bridgeCellCoordinates.Add(CoordinatesOf(bc));
			});
			// Bridge cells are grouped by y, and each group is sorted by x ascending (descending,
			// then reversed) and split into runs of consecutive x.
			IGrouping<int, Coordinates>[] bridgeHeightGroups = bridgeCellCoordinates.GroupBy(bc => bc.y).ToArray();
			for (int b = 0; b < bridgeHeightGroups.Count(); b++) {
				var gm = bridgeHeightGroups[b].OrderByDescending(bc => bc.x).ToList();
				gm.Reverse();
				var segmentsOfBridgeGroup = new List<List<Coordinates>>();
				segmentsOfBridgeGroup.Add(new List<Coordinates>());
				if (gm.Count() > 1) {
					// For x values 0, 1, 3: step one adds 0; step two adds 1, sees the gap of 2
					// and opens a new run, then, being last, adds 3. The runs are [0,1] and [3].
					for (int i = 1; i < gm.Count; i++) {
						var previousIndex = gm[i - 1];
						var currentIndex = gm[i];
						segmentsOfBridgeGroup[segmentsOfBridgeGroup.Count - 1].Add(previousIndex);
						if ((currentIndex.x - previousIndex.x) > 1) {
							segmentsOfBridgeGroup.Add(new List<Coordinates>());
						}
						if (i == gm.Count - 1) {
							segmentsOfBridgeGroup[segmentsOfBridgeGroup.Count - 1].Add(currentIndex);
						}
					}
				} else {
					// A lone bridge cell forms a one-cell run, which fails the length check below.
					segmentsOfBridgeGroup[0].Add(gm[0]);
				}
				foreach (var cell in segmentsOfBridgeGroup) {
					// Only runs of 2 to 4 cells pass. A failing run is reported at its first cell,
					// and its anchors are not checked.
					if (cell.Count < 2 || cell.Count > 4) {
						errors.Add(LCErrorType.Critical, LCErrors.BridgeLength, cell[0]);
					} else {
						// Anchors
						var first = cell.First();
						var last = cell.Last();
						// A run starting at x 0 needs no left anchor, and one ending at x 5 needs
						// no right anchor. Otherwise the neighbouring cell must be Undestructable
						// ground, and the message points at that neighbour.
						if (first.x > 0) {
							var frontAnchor = new Coordinates(first.x - 1, first.y);
							if (GroundTypeAt(frontAnchor) != GroundType.Undestructable) {
								errors.Add(LCErrorType.Critical, LCErrors.BridgeAnchor("Left"), frontAnchor);
							}
						}
						if (last.x < 5) {
							var endAnchor = new Coordinates(last.x + 1, last.y);
							if (GroundTypeAt(endAnchor) != GroundType.Undestructable) {
								errors.Add(LCErrorType.Critical, LCErrors.BridgeAnchor("Right"), endAnchor);
							}
						}
					}
				}
			}
		}

		// Ladder
		if (objectCells.Any(g => g.objectType == SpawnableObjectType.Ladder)) {
			// Ladder Groups
			var ladderGroups = GetVerticalObjectCoordinateGroups(SpawnableObjectType.Ladder);
			// Each vertical run of ladder cells must span at least two cells; a single cell is
			// reported at its coordinates.
			foreach (var lGroup in ladderGroups) {
				if (lGroup.Count < 2) {
					errors.Add(LCErrorType.Critical, LCErrors.LadderLength, lGroup[0]);
				}
			}
		}

		// Rope
		if (objectCells.Any(g => g.objectType == SpawnableObjectType.Rope)) {
			// Rope Groups
			var ropeGroups = GetVerticalObjectCoordinateGroups(SpawnableObjectType.Rope);
			// Ropes follow the same run rule as ladders.
			foreach (var rGroup in ropeGroups) {
				if (rGroup.Count < 2) {
					errors.Add(LCErrorType.Critical, LCErrors.RopeLength, rGroup[0]);
				}
			}
		}

		// Since we can only have 1 Level End, this is the only check we need to
		// make sure it is not below an Indestructible ble
		if (endingCount.Length == 1) {
			// Coordinates of the single Level End; the ground checked is the cell at y minus one.
			var endingCoord = FirstObjectCoordinates(SpawnableObjectType.LevelEnd);
			// A Level End at y 0 is exempt. Elsewhere, anything but Undestructable below it,
			// including empty ground, gives a Warning.
			var coordBelow = new Coordinates(endingCoord.x, endingCoord.y - 1);
			// If level end is NOT on ground zero(0) and below it there is not indestructible
			if (CoordinatesOf(endingCount[0]).y != 0 && GroundTypeAt(coordBelow) != GroundType.Undestructable) {
				errors.Add(LCErrorType.Warning, LCErrors.LevelEndNotOnIndestructible);
			}
		}

		// Characters. These checks only apply to specific grounds 
		// like, Gas Trap, Fire Trigger so a player can not interact with traps
		foreach (var character in characters) {
			var charCoord = CoordinatesOf(character);
			var charBelowCoord = new Coordinates(charCoord.x, charCoord.y - 1);
			// GroundTypeAt returns None for y -1 or any cell outside the scanned area, so a
			// character at y 0 falls to the default case.
			switch (GroundTypeAt(charBelowCoord)) {
				case GroundType.GasTrap:
					errors.Add(LCErrorType.Critical, LCErrors.GasTrap, charBelowCoord);
					break;
				case GroundType.FireTrap:
					errors.Add(LCErrorType.Critical, LCErrors.FireTrap, charBelowCoord);
					break;
				case GroundType.ProjectileTrap:
					errors.Add(LCErrorType.Critical, LCErrors.ProjectileTrap, charBelowCoord);
					break;
				case GroundType.PunchTrigger:
					errors.Add(LCErrorType.Critical, LCErrors.PunchTrigger, charBelowCoord);
					break;
				case GroundType.FluidOutflowTrigger:
					errors.Add(LCErrorType.Critical, LCErrors.OutflowValve, charBelowCoord);
					break;
				default:
					break;
			}
		}

		// Buttons - these are ground pieces that have options for left and right
		var rangedButtonGroundTypes = new GroundType[] { 
			GroundType.GasTrap,
			GroundType.ProjectileTrap,
			GroundType.PunchTrigger
		};
		// Only GasTrap, ProjectileTrap and PunchTrigger cells have their Left and Right range
		// boxes checked.
		if (groundCells.Any(g => rangedButtonGroundTypes.Contains(g.groundType))) {
			foreach (var rangedButtonGCell in groundCells.Where(g => rangedButtonGroundTypes.Contains(g.groundType)).ToArray() ) {
				var rbCellCoord = CoordinatesOf(rangedButtonGCell);
				var toLeftCoord = rbCellCoord - new Coordinates(1, 0);
				var toRightCoord = rbCellCoord + new Coordinates(1, 0);

				List<int> zeroRangesInGround = new List<int>();
				var textBoxNames = rangedButtonGCell.model.TextBoxNames;
				// Names and values are parallel arrays; value t belongs to the box named at index
				// t.
				var textBoxValues = rangedButtonGCell.model.TextBoxValues;

				string[] leftTextBoxes = textBoxNames.Where((t) => t.Contains("Left")).ToArray();
				string[] rightTextBoxes = textBoxNames.Where((t) => t.Contains("Right")).ToArray();
				// Range boxes are found by names containing Left or Right. A name holding both
				// counts as Left only, since the Left branch is tested first.
				string[] bothTextBoxes = textBoxNames.Where((t) => t.Contains("Left") || t.Contains("Right")).ToArray();

				bool hasRangeLeftButBlocked = false;
				bool ground0HasNonZeroRange = false;
				bool hasRangeRightButBlocked = false;
				bool ground5HasNonZeroRange = false;

				for (int t = 0; t < textBoxValues.Length; t++) {
					if (bothTextBoxes.Contains(textBoxNames[t])) {
						// An unparsable or empty value leaves textBoxValue at 0, so it counts as
						// no range.
						int.TryParse(textBoxValues[t], out int textBoxValue);
						if (textBoxValue == 0) {	// No range
							zeroRangesInGround.Add(textBoxValue);
						}

						// Left
						if (leftTextBoxes.Contains(textBoxNames[t])) {

							// Indestructibles
							if (rbCellCoord.x == 0 || (rbCellCoord.x != 0 && impenetrable.Contains(GroundTypeAt(toLeftCoord)))){
								// A Left box is blocked when the cell is at x 0 or its left
								// neighbour is impenetrable. This flag is set even for a zero
								// range, while ground0HasNonZeroRange is set only when a blocked
								// box has a range.
								hasRangeLeftButBlocked = true;
								if (textBoxValue != 0) {
									ground0HasNonZeroRange = true;
								}
							}
						} // Right
						else if (rightTextBoxes.Contains(textBoxNames[t])) {

							// Indestructibles
							if (rbCellCoord.x == 5 || (rbCellCoord.x != 5 && impenetrable.Contains(GroundTypeAt(toRightCoord)))){
								// The right side mirrors the left, with x 5 as the edge.
								hasRangeRightButBlocked = true;
								if (textBoxValue != 0) {
									ground5HasNonZeroRange = true;
								}
							}							
						}
					}
				}
				// Buttons error
				if (hasRangeLeftButBlocked && ground0HasNonZeroRange && !hasRangeRightButBlocked) {
					// For a GasTrap at x 0 with a left range of 2 and an open right side, only the
					// left flags are set and this Warning is added.
					errors.Add(LCErrorType.Warning, LCErrors.ButtonGroundHasRangeButBlockedLeft, rbCellCoord);
				}
				// When both sides are blocked the cell is Critical and unusable, whatever the
				// ranges. The right-blocked Warning needs a non-zero right range and an open left
				// side.
				if (hasRangeRightButBlocked) {
					if (ground5HasNonZeroRange && !hasRangeLeftButBlocked) {
						errors.Add(LCErrorType.Warning, LCErrors.ButtonGroundHasRangeButBlockedRight, rbCellCoord);
					} else if (hasRangeLeftButBlocked) {
						errors.Add(LCErrorType.Critical, LCErrors.ButtonGroundIsUnusable, rbCellCoord);
					}
				}
				// True when every range box is zero. A cell with no Left or Right boxes also
				// matches, since both counts are 0.
				if (zeroRangesInGround.Count == bothTextBoxes.Length) {
					errors.Add(LCErrorType.Warning, LCErrors.ButtonGroundHasNoRange, rbCellCoord);
				}
			}
		}

		// Multiple Inflow Sources
		var inflowSorceCount = objectCells.Where(o => o.objectType == SpawnableObjectType.FluidInflow).ToArray();
		// A single inflow source is allowed, and none is not required.
		if (inflowSorceCount.Length > 1) {
			errors.Add(LCErrorType.CriticalRequired, LCErrors.UniqueItem.Message("Inflow Source", LCErrors.Count.TooMany));
		}

		// Outflow
		if (groundCells.Any(g => g.groundType == GroundType.FluidOutflowTrigger)) {
			var outflowValveCells = groundCells.Where(g => g.groundType == GroundType.FluidOutflowTrigger).ToArray();
			foreach (var outflowValveCell in outflowValveCells) {
				// Only the first text box value is read as the time; empty or unparsable text
				// counts as zero.
				int.TryParse(outflowValveCell.model.TextBoxValues[0], out int outflowTime);
				if (outflowTime == 0) {
					errors.Add(LCErrorType.Warning, LCErrors.OutflowTriggerZeroTime, CoordinatesOf(outflowValveCell));
				}
			}
		}


		return errors.messages;
	}

	/// <summary>
	/// Scans both matrices and returns {largest i, largest j} among cells holding a ground or
	/// object other than None. Cells at (3,1) and (1,4) give {3,4}, and an empty level gives {0,0}.
	/// objectMatrix is indexed with groundMatrix's lengths, so both must have the same shape.
	/// </summary>
	public int[] GetLevelDimensions() {

		var lM = LevelCreator.level ?? new Model.Level();
		var LC = LevelCreator.instance;

		int lvlGroundSize = 0;
		int lvlObjectSize = 0;

		for (int i = 0; i < LC.groundMatrix.Length; i++) {
			for (int j = 0; j < LC.groundMatrix[i].Length; j++) {
				if (LC.groundMatrix[i][j] != null && LC.groundMatrix[i][j].groundType != GroundType.None) {
					if (i > lvlGroundSize) {
						lvlGroundSize = i;
					}
					if (j > lvlObjectSize) {
						lvlObjectSize = j;
					}
				}
				if (LC.objectMatrix[i][j] != null && LC.objectMatrix[i][j].objectType != SpawnableObjectType.None) {
					if (i > lvlGroundSize) {
						lvlGroundSize = i;
					}
					if (j > lvlObjectSize) {
						lvlObjectSize = j;
					}
				}
			}
		}

		return new int[2] { lvlGroundSize, lvlObjectSize };
	}

	/// <summary>
	/// Finds the matrix indexes of a placeholder by reference, scanning only up to levelDimensions.
	/// A placeholder with a ground type is matched in groundMatrix, otherwise in objectMatrix.
	/// Returns (100,100) when nothing matches.
	/// </summary>
	public Coordinates CoordinatesOf(LevelCreationPlaceholder lcp) {
		var LC = LevelCreator.instance;
		int size0 = levelDimensions[0] + 1;
		int size1 = levelDimensions[1] + 1;
		List<Ground> allGroundCells = new List<Ground>();
		List<Model.Object> allObjectCells = new List<Model.Object>();
		for (int i = 0; i < size0; i++) {
			for (int j = 0; j < size1; j++) {
				if (lcp.groundType != GroundType.None && LC.groundMatrix[i][j] != null) {
					if (LC.groundMatrix[i][j] == lcp) {
						return new Coordinates(i, j);
					}
				} else if (lcp.objectType != SpawnableObjectType.None && (LC.objectMatrix[i][j] != null && LC.objectMatrix[i][j] == lcp)) {
					return new Coordinates(i, j);
				}
			}
		}
		return new Coordinates(100, 100);
	}

	/// <summary>
	/// Returns the first cell found, scanning i then j, whose object has the given type, or
	/// (100,100) if there is none.
	/// </summary>
	public Coordinates FirstObjectCoordinates(SpawnableObjectType lcObjType) {
		var LC = LevelCreator.instance;
		int size0 = levelDimensions[0] + 1;
		int size1 = levelDimensions[1] + 1;
		List<Ground> allGroundCells = new List<Ground>();
		List<Model.Object> allObjectCells = new List<Model.Object>();
		for (int i = 0; i < size0; i++) {
			for (int j = 0; j < size1; j++) {
				if (LC.objectMatrix[i][j] != null && LC.objectMatrix[i][j].objectType == lcObjType) {
					return new Coordinates(i, j);
				}
			}
		}
		return new Coordinates(100, 100);
	}

	/// <summary>
	/// Returns the ground type at a coordinate inside the scanned area. Empty cells and coordinates
	/// outside it, including negative ones, give None, which the character check relies on at the
	/// bottom edge.
	/// </summary>
	public GroundType GroundTypeAt(Coordinates coord) {
		var LC = LevelCreator.instance;
		int size0 = levelDimensions[0] + 1;
		int size1 = levelDimensions[1] + 1;
		List<Ground> allGroundCells = new List<Ground>();
		List<Model.Object> allObjectCells = new List<Model.Object>();
		for (int i = 0; i < size0; i++) {
			for (int j = 0; j < size1; j++) {
				if (LC.groundMatrix[i][j] != null && i == coord.x && j == coord.y) {
					return LC.groundMatrix[i][j].groundType;
				}
			}
		}
		return GroundType.None;
	}

	/// <summary>
	/// Works like GroundTypeAt but returns the placeholder itself, or null. Unlike the other
	/// helpers, it computes levelDimensions when no check has run yet.
	/// </summary>
	public LevelCreationPlaceholder GroundAt(Coordinates coord) {
		var LC = LevelCreator.instance;
		if (levelDimensions == null) {
			levelDimensions = GetLevelDimensions();
		}		
		int size0 = levelDimensions[0] + 1;
		int size1 = levelDimensions[1] + 1;
		List<Model.Ground> allGroundCells = new List<Model.Ground>();
		List<Model.Object> allObjectCells = new List<Model.Object>();
		for (int i = 0; i < size0; i++) {
			for (int j = 0; j < size1; j++) {
				if (LC.groundMatrix[i][j] != null && i == coord.x && j == coord.y) {
					return LC.groundMatrix[i][j];
				}
			}
		}
		return null;
	}

	// This function groups coordinates like 
	// [0][4]
	// [0][3]
	// [0][2]
	// [0][1]

	// [2][1]
	// [2][2]
	// [2][3]
	//
	// and
	//		[0][5]
	// [0][4]
	// [0][3]
	//		[0][2]
	//		[0][1]
	// []
	//
	// This way I can tell how many ladders or ropes a level has
	//
	private List<List<Coordinates>> GetVerticalObjectCoordinateGroups(SpawnableObjectType type, bool debug = false) {
		List<List<Coordinates>> allGroups = new List<List<Coordinates>>();
		List<LevelCreationPlaceholder> allOfTheseTypesInLevel = FindObjectsOfType<LevelCreationPlaceholder>().Where(o => o.objectType == type).ToList();
		List<Coordinates> allCells = new List<Coordinates>();
		allOfTheseTypesInLevel.ForEach((pc) => {
			allCells.Add(CoordinatesOf(pc));
		});
		var allCellsByRow = allCells.GroupBy(bc => bc.x).ToArray();
		for (int i = 0; i < allCellsByRow.Count(); i++) {
			var groupsBasedOnHeight = allCellsByRow[i].OrderByDescending(bc => bc.y).ToList();
			groupsBasedOnHeight.Reverse();
			var groupsOfLadders = new List<List<Coordinates>>() { new List<Coordinates>() };
			if (groupsBasedOnHeight.Count > 1) {
				for (int j = 1; j < groupsBasedOnHeight.Count; j++) {
					var previousIndex = groupsBasedOnHeight[j - 1];
					var currentIndex = groupsBasedOnHeight[j];
					groupsOfLadders[groupsOfLadders.Count - 1].Add(previousIndex);
					if (currentIndex.y - previousIndex.y > 1) {
						groupsOfLadders.Add(new List<Coordinates>());
					}
					if (j == groupsBasedOnHeight.Count - 1) {
						groupsOfLadders[groupsOfLadders.Count - 1].Add(currentIndex);
					}
				}
			} else {
				groupsOfLadders[0].Add(groupsBasedOnHeight[0]);
			}
			allGroups.AddRange(groupsOfLadders);
			
		}
		if (debug) {
			for (int i = 0; i < allGroups.Count; i++) {
				var log = string.Format("{0} Group {1}:", type, i);
				foreach (var item in allGroups[i]) {
					log += string.Format(" {0} ", item);
				}
				Debug.Log(log);
			}
			Debug.Log(string.Format("There are {0} {1} base groups.", allGroups.Count, type));
		}
		return allGroups;
	}

	/// <summary>
	/// Collects the messages of one ErrorCheck and holds the texts used for them.
	/// </summary>
	public class LCErrors {

		public const string LevelEndNotOnIndestructible = "Level End not on Indestructible ground";

		public const string Fireworks = "Fireworks missing the fuse";
		public const string RegularGround = "No regular ground in level";
		public const string Experimental = "Experimental feature. Do not use";

		public const string ButtonGroundHasNoRange = "Has no range on either side";
		public const string ButtonGroundIsUnusable = "Is blocked from both sides. It is unusable.";
		public const string ButtonGroundHasRangeButBlockedLeft = "Is unable to shoot to the left.";
		public const string ButtonGroundHasRangeButBlockedRight = "Is unable to shoot to the right.";

		public const string BridgeLength = "Invalid bridge length. Should be 2, 3 or 4 tiles long";
		public const string LadderLength = "Invalid ladder length. Should be more than 1 tile long";
		public const string RopeLength = "Invalid rope length. Should be more than 1 tile long";

		public static string BridgeAnchor(string side) { return "Bridge missing the " + side + " Indestructible anchor"; }

		/// <summary>
		/// A count of 1 gives "Missing 1 Quest Objective", and a count of 2 gives "Missing 2 Quest
		/// Objectives".
		/// </summary>
		public static string QuestMessage(int howManyMissing) {
			string q = (howManyMissing == 1) ? "Objective" : "Objectives";
			return string.Format("Missing {0} Quest {1}", howManyMissing, q);
		}

		public const string GasTrap = "Gas Trap can not be directly below a character";
		public const string FireTrap = "Fire Trigger can not be directly below a character";
		public const string ProjectileTrap = "Projectile Trap can not be directly below a character";
		public const string PunchTrigger = "Punch Trigger can not be directly below a character";
		public const string OutflowValve = "Outflow Valve can not be directly below a character";
		public const string CharacterNextToPunchTrigger = "Character shouldn't be placed right next to the Punch Trigger";
		public const string OutflowTriggerZeroTime = "Outflow trigger time is zero";

		public List<LCErrorMessageItem> messages = new List<LCErrorMessageItem>();
		/// <summary>
		/// Without coordinates the text is returned unchanged; with them, the coordinates are
		/// appended after " @ ".
		/// </summary>
		public string Message(string msg, Coordinates? coor = null) {
			return (coor == null) ? msg : msg + " @ " + coor;
		}

		public void Add(LCErrorType type, string message, Coordinates? coor = null) {
			var item = new LCErrorMessageItem() {
				message = Message(message, coor),
				type = type,
			};
			messages.Add(item);
		}

		public static class UniqueItem {

			/// <summary>
			/// None gives "Missing X" or, for quests, "Not enough X for Quest Objectives". TooMany
			/// gives "Too many Xs" with the same quest suffix, adding the s itself, so callers pass
			/// the singular.
			/// </summary>
			public static string Message(string item, LCErrors.Count count, bool quest = false) {
				var questMessage = (quest) ? "Not enough " : "Missing ";
				var inQuest = (quest) ? " for Quest Objectives" : string.Empty;
				return (count == Count.None) ? questMessage + item + inQuest : "Too many " + item + "s" + inQuest;
			}
		}

		public enum Count {
			None,
			TooMany
		}
	}

	/// <summary>
	/// One entry of the popup list, holding the severity and the finished text.
	/// </summary>
	public struct LCErrorMessageItem {
		public LCErrorType type;
		public string message;
	}

	/// <summary>
	/// Critical and CriticalRequired make LevelHasErrors true and colour the row with colorError.
	/// Required and CriticalRequired show the row's second child.
	/// </summary>
	public enum LCErrorType {
		CriticalRequired,
		WarningRequired,
		Required,
		Critical,
		Warning,
	}
}
