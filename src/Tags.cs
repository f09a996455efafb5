/// <summary>
/// The tag names that the scripts compare against.
/// </summary>
public static class Tags
{
	public const string Player = "Player";
	public const string Cannonball = "Cannonball";
	public const string DialogController = "DialogController";
}
