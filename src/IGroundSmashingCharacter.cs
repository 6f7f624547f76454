/// <summary>
/// Character that smashes ground with Thor's hammer, holding left and right targets and an
/// animation trigger.
/// </summary>
public interface IGroundSmashingCharacter
{
	GroundSmashingCharacterComponent GroundSmashingComponent { get; }
	ThorHammerGround ThorsGroundLeft { get; }
	ThorHammerGround ThorsGroundRight { get; }
	bool ShouldSmash { get; }

	void ActivateSmashAnimation();
}
