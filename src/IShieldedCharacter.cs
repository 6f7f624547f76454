/// <summary>
/// Character shielded against moving ground from its left or right.
/// </summary>
public interface IShieldedCharacter
{
	ShieldedCharacterComponent ShieldComponent { get; }
	MovingGround MovingGroundToLeft { get; }
	MovingGround MovingGroundToRight { get; }
	bool ShouldShield { get; }
}
