using UnityEngine;

/// <summary>
/// キャラクター制御の基底クラス. 足元のコリジョン(FootStepControl)から着地が通知される.
/// </summary>
public abstract class BaseCharaControl : MonoBehaviour {

	/// <summary>
	/// 床に着地したときの処理.
	/// </summary>
	public abstract void OnLanding();
}
