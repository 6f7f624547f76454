/// <summary>
/// Trophy tutorial steps in order, ending at Finished.
/// </summary>
public enum TrophiesTutorialState
{
	BeforePickedUp,
	BeforeOpenedMap,
	BeforeOpenedMansion,
	BeforeOpenedTrophyRoom,
	BeforeReadPopup,
	Finished
}
