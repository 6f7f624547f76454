/// <summary>
/// Movement behaviours for pets: two flying styles and walking.
/// </summary>
public enum PetLogicType
{
	FlyingBuzzer,
	FlyingIdler,
	Walking
}
