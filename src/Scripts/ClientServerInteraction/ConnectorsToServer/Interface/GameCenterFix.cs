/*
 * Holds one static, settable login-failure flag shared across the process.
 */
namespace Assets.Scripts.ClientServerInteraction.ConnectorsToServer.Interface {
	public static class GameCenterFix {
		public static bool IsLoginFailed { get; set; }
	}
}
