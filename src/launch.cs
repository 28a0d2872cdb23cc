/*
 * Passes a fixed id and key to Partytrack.start when Init runs; the attribute takes a type and
 * stores nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase.Messaging;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute(Type type)
	{
	}
}
public class launch : MonoBehaviour
{
	public void Init()
	{
		Partytrack.start(0, "YOUR_PARTYTRACK_APP_KEY");
	}
}
