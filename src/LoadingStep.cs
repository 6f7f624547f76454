/// <summary>
/// Startup loading stages for services and purchasing.
/// </summary>
public enum LoadingStep
{
    Facebook,
    DynamoDB,
    Cognito,
    Purchaser
}
