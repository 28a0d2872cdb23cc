/*
 * Controls the player character. A tap in Update spends a jump charge and sets a flag, which
 * FixedUpdate turns into an upward impulse. Landing, reported through OnLanding, refills the
 * charges and hides the particle effect. Update also eases the character back toward x 0, checks
 * the fall-out bounds and flips between two sprite renderers every 0.1 seconds. Leaving the bounds
 * pauses the game, disables physics and opens the continue confirmation.
 */
using UnityEngine;
using System;
using UniRx;

/// <summary>
/// プレイヤーキャラを制御します.
/// </summary>
public class PlayerCharaControl : BaseCharaControl {

	/// <summary>
	/// キャラクターに付いてくるパーティクル.
	/// </summary>
	[SerializeField]
	private GameObject _particle;

	/// <summary>
	/// ジャンプできる回数.
	/// </summary>
	[SerializeField]
	private int _charaJumpCount = 0;

	/// <summary>
	/// ジャンプの力.
	/// </summary>
	[SerializeField]
	private float _charaJumpPower = 0f;

	/// <summary>
	/// キャラクターが進む速度.
	/// </summary>
	[SerializeField]
	private float _charaScrollSpeed;

	/// <summary>
	/// パーティクルエフェクトを表示するかどうか.
	/// </summary>
	[SerializeField]
	private bool _particleEffectShow = false;

	/// <summary>
	/// ジャンプしたかどうか.
	/// </summary>
	private bool _jump = false;

	/// <summary>
	/// ジャンプをあと何回できるか.
	/// </summary>
	private int _canJumpCount = 0;

	/// <summary>
	/// アニメーションフラグ
	/// </summary>
	private bool _animation = false;

	/// <summary>
	/// タイム
	/// </summary>
	private float _time = 0f;

	/// <summary>
	/// 生きているか.
	/// </summary>
	private bool _isAlive = true;
	
	/// <summary>
	/// キャラクターの進むスピードを返します.
	/// </summary>
	public float GetScrollSpeed(){
		return _charaScrollSpeed;
	}

	/// <summary>
	/// ジャンプ回数をリセットします.
	/// </summary>
	public void ResetJumpCount(){
		// This is called from Init and on every landing, so charges refill only then. With
		// _charaJumpCount set to 0, jumping is disabled.
		_canJumpCount = _charaJumpCount;
	}

	/// <summary>
	/// キャラが生きているか返します.
	/// </summary>
	public bool IsAlive(){
		return _isAlive;
	}

	void Start () {
		Init();
	}
	/// <summary>
	/// 初期化処理.
	/// </summary>
	public void Init(){
		ResetJumpCount();
		_isAlive = true;
		gameObject.transform.rotation = Quaternion.Euler(0f,0f,0f);
		gameObject.GetComponent<Rigidbody2D>().freezeRotation = true;
	}
	/// <summary>
	/// デスポジションチェック
	/// </summary>
	private void DeathPositionCheck(){
		// These are local bounds: falling below y -1000 or drifting left past x -600 counts as
		// death.
		if(gameObject.transform.localPosition.y < -1000 || gameObject.transform.localPosition.x < -600){
			DeathCharacter();
		}
	}
	/// <summary>
	/// 死亡処理.
	/// </summary>
	public void DeathCharacter(){
		SingletonMonoBehaviour<JumpGameSceneManager>.Instance.SetPause(true);
		gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
		gameObject.GetComponent<Rigidbody2D>().simulated = false;
		// The body is parked at (0, 2000, -50) with simulation off, so gravity no longer moves it.
		gameObject.transform.localPosition = new Vector3(0,2000,-50);
		SingletonMonoBehaviour<JumpGameSceneManager>.Instance.ContinueConfirmOpen();
		_isAlive = false;
	}
	/// <summary>
	/// デスリアクション.
	/// </summary>
	public void DeathReactionMotion(){
		_isAlive = false;
		gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0,0);
		gameObject.GetComponent<Rigidbody2D>().freezeRotation = false;
		// A torque of 135 degrees converted to radians (about 2.36) spins the body now that
		// rotation is unfrozen, and the impulse throws it up and to the left.
		gameObject.GetComponent<Rigidbody2D>().AddTorque(135 * Mathf.Deg2Rad,ForceMode2D.Impulse);
		gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector3(-3,5,0),ForceMode2D.Impulse);
	}
	/// <summary>
	/// ゴールのリアクション.
	/// </summary>
	public void GoalReactionMotion(){
		gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0,0);
		// The first impulse fires at once and then again every second. AddTo disposes the
		// subscription when this object is destroyed.
		Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1))
		.Subscribe(_ => 
			   {
				gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector3(0,8,0),ForceMode2D.Impulse);
		}).AddTo(gameObject);
	}
	/// <summary>
	/// 床に着地したときの処理.
	/// </summary>
	public override void OnLanding ()
	{
		ResetJumpCount();
		SetParticleEffectOnOff(false);
	}
	/// <summary>
	/// パーティクルエフェクトのオンオフを設定します.
	/// </summary>
	/// <param name="flag">フラグ</param>
	private void SetParticleEffectOnOff(bool flag){

		if(_particleEffectShow){
			_particle.gameObject.SetActive(flag);
		}
		else{
			_particle.gameObject.SetActive(false);
		}
	}
	private void FixedUpdate(){
		// Input is read in Update, but the impulse is applied in the physics step. Clearing the
		// flag first means each pending flag yields a single impulse.
		if(_jump){
			_jump = false;
			gameObject.GetComponent<Rigidbody2D>().AddForce(Vector2.up * _charaJumpPower, ForceMode2D.Impulse);
		}
	}
	/// <summary>
	/// 更新.
	/// </summary>
	void Update () {
		if(SingletonMonoBehaviour<JumpGameSceneManager>.Instance.GetPause() == false){
			if(Input.GetMouseButtonDown(0) && _canJumpCount > 0){
				_canJumpCount--;
				_jump = true;
				SetParticleEffectOnOff(true);
			}
			Vector3 pos = gameObject.transform.position;
			pos.x = 0;
			// Moves by half the x offset per second: at x 100 with a 0.02 s frame, the character
			// shifts 1 unit toward 0, and y and z are unchanged.
			gameObject.transform.position += (pos - transform.position) * Time.deltaTime * 0.5f;
			DeathPositionCheck();
		}
		// The sprite flip runs even while paused. Subtracting 0.1 instead of zeroing keeps the
		// leftover time, so the flip rate stays steady.
		_time += Time.deltaTime;
		if(_time>0.1f){
			_time -= 0.1f;
			if(_animation){
				_animation = false;
				transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
				GetComponent<SpriteRenderer>().enabled = false;
			}else{
				_animation = true;
				transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
				GetComponent<SpriteRenderer>().enabled = true;
			}
		}
	}
}
