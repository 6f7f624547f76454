/// <summary>
/// Plain data record of a level's star count before and after a change, with its number.
/// </summary>
public class LevelStarsChanged {
    public int oldValue;
    public int newValue;
    public int levelNumber;

    public LevelStarsChanged(int oldValue, int newValue, int levelNumber) {
        this.oldValue = oldValue;
        this.newValue = newValue;
        this.levelNumber = levelNumber;
    }
}
