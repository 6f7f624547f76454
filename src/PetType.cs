/// <summary>
/// Pet kinds with fixed values 0 to 11; None is 0.
/// </summary>
public enum PetType
{
    None = 0,
    Butterfly = 1,
    Bat = 2,
    Parrot = 3,
	Dragon = 4,
	Panda = 5,
	Turtle = 6,
	Unicorn = 7,
	Cat = 8,
	Elephant = 9,
	Dog = 10,
	Bundle = 11
}
