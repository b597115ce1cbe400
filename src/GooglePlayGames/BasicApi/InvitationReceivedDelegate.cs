using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// Defines the signature for invitation received delegates.
	/// </summary>
	public delegate void InvitationReceivedDelegate (Invitation invitation, bool shouldAutoAccept);
}
