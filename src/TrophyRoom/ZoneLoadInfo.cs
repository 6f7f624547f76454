/*
 * Carries the last zone and its exit direction across a scene reload.
 */
namespace TrophyRoom
{
    public class ZoneLoadInfo
    {
        public Direction previousDisappearDirection;
        public Zone.Type previouslyLoaded;
    }
}
