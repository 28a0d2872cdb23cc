/*
 * Returns the screen size in pixels and a density ratio, e.g. 480 dpi gives 3; an unknown dpi,
 * reported as 0, gives 0.
 */
using UnityEngine;

/// <summary>
/// 画面の大きさ(ピクセル)とネイティブ単位への倍率を返す.
/// </summary>
public static class NativeInfoHelper {

	public static float GetScreenWidth(){
		return Screen.width;
	}

	public static float GetScreenHeight(){
		return Screen.height;
	}

	/// <summary>
	/// 1ネイティブ単位あたりのピクセル数(dpi / 160).
	/// </summary>
	public static float GetScaleFactor(){
		return Screen.dpi / 160f;
	}
}
