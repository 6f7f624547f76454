/*
 * Read-only count contract for items in the purchasing code.
 */
namespace DiggyPurchasing
{
    public interface Countable{
        int Count { get; }
    }
}
