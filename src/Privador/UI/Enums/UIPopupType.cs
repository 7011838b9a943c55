namespace Privador.UI.Enums
{
	/// <summary>
	/// Info shows POP_UP_CLOSE; Question shows POP_UP_YES and POP_UP_NO.
	/// </summary>
	public enum UIPopupType
	{
		Info,
		Question
	}
}
