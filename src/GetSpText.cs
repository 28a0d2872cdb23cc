/*
 * Drifts the point text up and to the left each frame, scaled by the player's scroll speed; for
 * example, speed 1 at 60 fps moves it about 7.3 left and 3.6 up.
 */
using UnityEngine;

/// <summary>
/// 取得ポイントのテキストをキャラクターの進行に合わせて移動させます.
/// </summary>
public class GetSpText : MonoBehaviour {

	void Update () {
	
		if(SingletonMonoBehaviour<JumpGameSceneManager>.Instance.GetUseCharacter() != null){
			float _scrollSpeed = (Time.deltaTime) * (50f * 8.75f) * SingletonMonoBehaviour<JumpGameSceneManager>.Instance.GetUseCharacter().GetComponent<PlayerCharaControl>().GetScrollSpeed(); 
			transform.localPosition += new Vector3(-_scrollSpeed,_scrollSpeed * 0.5f,0);
		}
	
	}
}
