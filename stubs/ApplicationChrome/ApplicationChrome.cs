// Stand-in for the Android system-bar script ApplicationChrome (a device part, not rebuilt): it
// keeps the asked states. Not its code.
public static class ApplicationChrome {
	public enum States { Unknown, Visible, VisibleOverContent, TranslucentOverContent, Hidden }
	public static States statusBarState = States.Visible;
	public static States navigationBarState = States.Visible;
}
