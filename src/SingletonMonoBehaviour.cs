/*
 * Instance caches the first active T found and searches again whenever the cache is null or
 * destroyed; when no T is found it gives null.
 */
using UnityEngine;

/// <summary>
/// シーン上にある T をひとつだけ参照するための基底クラス.
/// 破棄された参照(シーン切り替え)は探し直す.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {

	private static T _instance;

	public static T Instance {
		get {
			if(_instance == null){
				_instance = (T)FindObjectOfType(typeof(T));
			}
			return _instance;
		}
	}
}
