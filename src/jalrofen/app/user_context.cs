/*
 * Carries install and session identifiers, the user IP and an optional language.
 */
namespace  jalrofen.app {
	using jalrofen.localization;
	internal struct user_context {
		public string installIdBase64 { get; set; }
		public string installId { get; set; }
		public string sessionId { get; set; }
		public string userIp { get; set; }
		public L? language { get; set; }
	}
}
