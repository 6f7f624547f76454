/*
 * Base class for items collected by entering their area. When CanPickUp allows it (by default,
 * only for the Player), OnPickUp runs and the object is destroyed. The base OnPickUp shows the
 * optional effect for 2 s and, when pointsCount is nonzero, adds a score of ScoreType with the
 * pending bonus, then clears the bonus.
 */
using UnityEngine;

public abstract class PickUpItem : ActiveObject, IAreaEffect
{
    public GameObject pickUpEffect;
    public int pointsCount = 0;

    public virtual PlayTimeScore.Types ScoreType => PlayTimeScore.Types.None;
    
    protected int bonus;
    public virtual void OnAreaEnter(Character c)
    {
        if (CanPickUp(c))
        {
            OnPickUp(c, transform.position);
            Destroy(gameObject);
        }
    }

    public void OnAreaExit(Character c)
    {
    }

    public virtual bool CanPickUp(Character picker)
    {
        return picker is Player;
    }

    public virtual void OnPickUp(Character picker, Vector3 position)
    {
        if (pickUpEffect != null)
        {
            var effect = Instantiate(pickUpEffect);
            effect.transform.position = position;
            Destroy(effect, 2f);
        }

        if (pointsCount != 0)
        {
            Level.IncreasePlaytimeScore(ScoreType, transform.position, bonus);
            bonus = 0;
        }
    }
}
