/*
 * Stages of a server connection, from Closed through session setup to Active, plus pausing,
 * resuming and reconnecting.
 */
namespace ELVIVEX
{
	/// <summary>
	/// Connection state
	/// </summary>
    public enum ConnectionState
    {
		Closed,
		WebSocketConnecting,
		SessionInit,
		ServerFlush,
		ClientFlush,
		Connected,
		FirstCommunication,
		Active,
		Resuming,
		Pausing,
		ReconnectingWebSocket,
		SessionEnd
    }
}
