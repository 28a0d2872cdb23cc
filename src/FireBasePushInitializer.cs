/*
 * Init adds two handlers to FirebaseMessaging's static events that only write the registration
 * token and the sender of each message to the log. Each call adds the handlers again, so later
 * events are logged once per call.
 */
using UnityEngine;
using Firebase.Messaging;

/// <summary>
/// プッシュ通知の登録.
/// </summary>
public class FireBasePushInitializer : MonoBehaviour {

	public void Init(){
		FirebaseMessaging.TokenReceived += OnTokenReceived;
		FirebaseMessaging.MessageReceived += OnMessageReceived;
	}

	private void OnTokenReceived(object sender, TokenReceivedEventArgs token){
		Debug.Log("Received Registration Token: " + token.Token);
	}

	private void OnMessageReceived(object sender, MessageReceivedEventArgs e){
		Debug.Log("Received a new message from: " + e.Message.From);
	}
}
