/// <summary>
/// SE numbers (SoundManager.SE array).
/// </summary>
public enum SED
{
	BUTTON_TAP = 1,
	DECIDE = 13,
}
