/// <summary>
/// State of the connection to the game server (Client.IsReady).
/// </summary>
public enum ServerState
{
	Start,
	Success,
	Error,
}
