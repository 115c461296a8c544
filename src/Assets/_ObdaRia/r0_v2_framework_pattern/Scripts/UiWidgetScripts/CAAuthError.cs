/// <summary>
/// The account service's error statuses the feedback widgets tell apart (posted as a boxed int).
/// </summary>
public enum CAAuthError
{
    NoResponse = 8,
    EmailNotRegistered = 30
}
