// Stand-in for Google Play Games' multiplayer invitation (only named by InvitationReceivedDelegate).
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}
}
