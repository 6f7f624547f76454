/// <summary>
/// Themed sets of special offers, including seasonal ones.
/// </summary>
public enum SpecialOfferSet
{
    Arab,
    Medieval,
    Chinese,
    Halloween,
    Christmas
}
