using UnityEngine;

/// <summary>
/// 足元にあるコリジョンを管理するクラスです.
/// </summary>
public class FootStepControl : MonoBehaviour {

	/// <summary>
	/// 親オブジェクト.
	/// </summary>
	[SerializeField]
	private BaseCharaControl _parentObject;
	/// <summary>
	/// 着地処理.
	/// </summary>
	/// <param name="other">衝突したコライダー情報.</param>
	private void OnCollisionEnter2D(Collision2D other) {
		// Any collision on the foot collider counts as landing, whatever it touched.
		if(_parentObject != null){
			_parentObject.OnLanding();
		}
	}
}
