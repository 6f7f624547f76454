/// <summary>
/// Reasons for writing user or gift data to the backend store.
/// </summary>
public enum DataInsertPurpose
{
    SendGift,
    ClaimGift,
    FirstTimeUserData,
    UpdateLevelScores,
    UpdateFriendsList,
    GetFriendsData
}
