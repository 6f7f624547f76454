using UnityEngine;

[CreateAssetMenu(fileName = "Shop Ad Data", menuName = "FENVOZO/Shop Ad Data")]
public class ShopAdData : ScriptableObject
{
    /// <summary>
    /// Gold bars given for one watched video ad.
    /// </summary>
    public int Reward;
}
