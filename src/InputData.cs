/// <summary>
/// Input handed to the player's states.
/// </summary>
public enum InputData
{
	Shoot,
	TakeCover,
	QT_Success,
	QT_Failed
}
