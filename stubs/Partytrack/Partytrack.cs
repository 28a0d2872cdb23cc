// Stand-in for the Partytrack install-tracking SDK (outside service, not rebuilt): a start is
// recorded and logged. Not the SDK's code.
public static class Partytrack {
	public static int startedAppId = -1;
	public static void start(int app_id, string app_key) {
		startedAppId = app_id;
		UnityEngine.Debug.Log("Partytrack start " + app_id);
	}
}
