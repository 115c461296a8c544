/// <summary>
/// The status that comes with "LoginFailed" (posted as a boxed int).
/// </summary>
public enum LoginErrorType
{
    EmailNotVerified = 32
}
