/// <summary>
/// Build identification shown under the title menu.
/// </summary>
public static class VersionInfo
{
	public const string ProductName = "Game";
	public const string TargetName = "Android";
	public const string Revision = "1";
}
