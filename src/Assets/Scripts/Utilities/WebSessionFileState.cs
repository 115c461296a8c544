/// <summary>
/// Where a web session file stands in its S3 and DrariVo requests. New files start Idle.
/// </summary>
public enum WebSessionFileState
{
	Idle,
	S3Start,
	S3InProgress,
	S3RequestComplete,
	DrariVoStart,
	DrariVoInProgress,
	DrariVoRequestComplete
}
