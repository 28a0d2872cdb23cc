// Stand-in for the Firebase Cloud Messaging SDK (push service, not rebuilt): a TokenReceived
// handler is given a token made here on this machine. Not Firebase's code.
using System;

namespace Firebase.Messaging {

	public class TokenReceivedEventArgs : EventArgs {
		public string Token { get; set; }
	}

	public class FirebaseMessage {
		public string From { get; set; }
	}

	public class MessageReceivedEventArgs : EventArgs {
		public FirebaseMessage Message { get; set; }
	}

	public static class FirebaseMessaging {
		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived {
			add { value(null, new TokenReceivedEventArgs { Token = "local-" + Guid.NewGuid().ToString("N") }); }
			remove {}
		}
	}
}
