/*
 * Holds the player's position, energy and alpha as observable values whose change handlers drive
 * the body: position moves it, energy scales it, alpha tints the shared material. Each game start
 * resets this state and recreates the coroutines, which the game then runs through the public
 * start and stop methods. Energy drains each frame and refills from a queued amount up to the
 * configured maximum, and reaching zero reports death to the game. Touch input moves the player by
 * following the finger or by relative drag, clamped by the current radius.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class _Player {
	public _Game _game;
	public _ViewModel<Vector2> _playerPos;
	public _ViewModel<float> _energy;
	public int _level;
	/// <summary>
	/// Energy added by _AddEnergy but not yet applied; _IncreaseEnergy releases it at the growth
	/// rate.
	/// </summary>
	float _energyQueue;
	public _ViewModel<float> _alpha;

	public _PlayerTrigger _playerTrigger;
	public Transform _player;
	Animator _anim_breakRecord, _bodyAnim, _faceAnim;
	GameObject _tailParticle;
	public _Player(_Game game) {
		_game = game;
		_CreateModel();
		_CreateView();
		_CreateCtrl();
	}


	public event Action<int> _OnLevelUp;
	public event Action<int> _OnLevelDown;
	#region "数据模型"
	void _CreateModel() {
		_playerPos = new _ViewModel<Vector2>();
		_energy = new _ViewModel<float>();
		_alpha = new _ViewModel<float>();
		// Subscribed before the view's start handlers, so state is reset before _Show and _BuyBack
		// run.
		_game._OnStart += _InitModel;
	}
	public void _InitModel() {
		_playerPos._Value = new Vector2(0, 0.356f);
		_energy._Value = _Config._Instance._初始能量个数;
		_energyQueue = 0;
		_alpha._Value = 1;
		_level = 0;

		// Recreated on every start because a finished enumerator cannot run again; each routine
		// also replaces itself when it ends.
		_routine_UpdateEnergy = _UpdateEnergy();

		_touchRoutine = _Touch();

		_routine_Recover = _RecoverEnergy();
		_routine_Spangle = _Spangle();
	}
	#endregion
	#region "视图层"
	void _CreateView() {
		var game = GameObject.Find("Game").transform;
		_player = game.Find("Player");
		_playerTrigger = _player.GetComponent<_PlayerTrigger>();

		_anim_breakRecord = _player.Find("破纪录").GetComponent<Animator>();
		_bodyAnim = _player.Find("圆形身体").GetComponent<Animator>();


		_tailParticle = _player.Find("身体拖尾").gameObject;

		_game._OnStart += _Show;
		_game._OnStop += _Hide;

		_game._OnStart += () => {
			_playerTrigger.enabled = true;
		};
		_game._OnStart += _BuyBack;
	}
	void _Show() {
		_player.gameObject.SetActive(true);

		var i = PlayerPrefs.GetInt("prefRoleNowIndex");
		_Main._Instance._roleCtrl._Show(_player, i);
		// _faceAnim is only assigned here, so _Eat and _DiedAnim need _Show to have run first.
		_faceAnim = _Main._Instance._roleCtrl._roles[i]._anim;
	}
	void _Hide() {
		_Config._Instance._角色材质球.color = Color.white;
		_Main._Instance._roleCtrl._Hide(PlayerPrefs.GetInt("prefRoleNowIndex"));
		_anim_breakRecord.Play("Init");
		_anim_breakRecord.Update(0);
		_player.gameObject.SetActive(false);
	}

	void _OnPosChange(Vector2 pos) {
		_player.position = pos;
	}
	void _OnEnergyChange(float energy) {
		// Scale grows linearly with energy and reaches the maximum radius divided by 1.28 at full
		// energy; e.g. a maximum radius of 1.28 gives scale 1.
		_player.localScale = _Config._Instance._最大半径/1.28f * energy / _Config._Instance._最大能量个数 * Vector2.one;
	}
	void _OnAlphaChange(float alpha) {
		_Config._Instance._角色材质球.color = new Color(1, 1, 1, alpha);
	}
	void _OnScoreChange(int score) {
		// A best score of 0 turns the check off; the first score above the best plays the effect
		// once and sets the best to 0 so the effect does not repeat.
		if (_game._bestScore == 0) {
			return;
		}
		if (score > _game._bestScore) {
			_game._bestScore = 0;
			_anim_breakRecord.Play("破纪录");
			_AudioHandle._Instance._BreakRecord();
			_Tip._Instance._textTip._SetText(_LanguageHandle._GetBreakRecordSprite(), 2f);
		}
	}

	//吃东西
	public void _Eat() {
		_faceAnim.Play("吃东西");
		_AudioHandle._Instance._Eat();
	}
	//玩家死亡
	public float _Died() {



		_tailParticle.SetActive(false);


		// Below half an energy unit, the smaller death animation plays.
		if (_energy._Value < 0.5f) {
			_bodyAnim.Play("小死亡");
		} else {
			_bodyAnim.Play("死亡");
		}

		_Main._Instance.StartCoroutine(_DiedAnim());
		return 1;
	}

	System.Collections.IEnumerator _DiedAnim()
    {
		float time = 0.2f;
        Color c1 = Color.white, c0 = new Color(1,1,1,0);
		while (time > 0)
		{
			yield return null;
			time -= Time.deltaTime;
			// Fades alpha from opaque to clear over 0.2 s, since time/0.2 falls from 1 to 0; e.g.
			// after 0.1 s alpha is 0.5.
			_Config._Instance._角色材质球.color = Color.Lerp(c0, c1, time/0.2f);
		}
        _faceAnim.Play("待机");
    }


	public void _BuyBack() {
		_tailParticle.SetActive(true);
		_bodyAnim.Play("待机");
	}
	#endregion
	#region "控制逻辑"
	void _CreateCtrl() {
		_energy._OnChange += _OnEnergyChange;
		_playerPos._OnChange += _OnPosChange;
		_alpha._OnChange += _OnAlphaChange;
		_game._score._OnChange += _OnScoreChange;
	}
	public void _StartLevelCheck() {
		_energy._OnChange += _LevelCheck;
	}

	void _LevelCheck(float energy) {
		int newLevel = _Config._Instance._GetLevel(_level, energy);
		if (newLevel > _level) {
			_level = newLevel;
			if (_OnLevelUp != null) {
				_OnLevelUp(newLevel);
			}
		} else if (newLevel < _level) {
			_level = newLevel;
			if (_OnLevelDown != null) {
				_OnLevelDown(newLevel);
			}
		}
	}
	public void _StopLevelCheck() {
		_energy._OnChange -= _LevelCheck;
	}

	IEnumerator _routine_UpdateEnergy;
	IEnumerator _UpdateEnergy() {
		while (true) {
			yield return null;

			float tempEng = 0;
			tempEng += _DecreaseEnergy();
			tempEng += _IncreaseEnergy();

			// The net change is the drain plus the queued growth, capped at the maximum. The
			// position is clamped again because the radius follows energy.
			_energy._Value = _energy._Value + tempEng > _Config._Instance._最大能量个数 ?
				_Config._Instance._最大能量个数:_energy._Value + tempEng;
			_playerPos._Value = _BoundaryOffset(_playerPos._Value, -1);
			if (_energy._Value <= 0) {
				_energy._Value = 0;
				// Energy is floored at 0 and the loop exits, so death is reported only once per
				// run.
				_game._PlayerDied();
				break;
			}
		}
		_routine_UpdateEnergy = _UpdateEnergy();
	}
	public void _StartUpdateEnergy() {
		_Main._Instance.StartCoroutine(_routine_UpdateEnergy);
	}
	public void _StopUpdateEnergy() {
		_Main._Instance.StopCoroutine(_routine_UpdateEnergy);
	}

	float _DecreaseEnergy() {
		return -_Config._Instance._衰减速率*Time.deltaTime;
	}

	public void _AddEnergy(int num) {
		_energyQueue += num;
	}
	float _IncreaseEnergy() {
		float growth = _Config._Instance._扩增速率 * Time.deltaTime;
		// Growth is the smaller of rate times frame time and the queued amount; e.g. rate 2, a
		// 0.016 s frame and 0.5 queued give 0.032.
		growth = growth < _energyQueue ? growth : _energyQueue;
		_energyQueue -= growth;
		return growth;
	}

	IEnumerator _routine_Recover;
	IEnumerator _RecoverEnergy() {
		// Drops queued energy, then moves energy linearly from its current value to the restore
		// value over the restore time, ending exactly on it.
		_energyQueue = 0;
		float time = 0, fromEnergy = _energy._Value;
		while (true) {
			yield return null;
			time += Time.deltaTime;
			_energy._Value = Mathf.Lerp(fromEnergy, _Config._Instance._免疫状态._还原后能量, time / _Config._Instance._免疫状态._还原耗时);
			if (time >= _Config._Instance._免疫状态._还原耗时) {
				_energy._Value = _Config._Instance._免疫状态._还原后能量;
				break;
			}
		}
		_routine_Recover = _RecoverEnergy();
	}

	IEnumerator _routine_Spangle;
	IEnumerator _Spangle() {
		float time = 0;
		while (true) {
			yield return null;
			time += Time.deltaTime;
			_alpha._Value = _Config._Instance._免疫状态._GetAlpha(time);
			// _AddImmunity raises this flag; the elapsed time is then replaced by whatever
			// _GetFirstX returns for it.
			if (_needAdd) {
				_needAdd = false;
				time = _Config._Instance._免疫状态._GetFirstX(time);
			}
			if (time >= _Config._Instance._免疫状态._总免疫时间) {
				_alpha._Value = 1;
				break;
			}
		}
		// Runs only when the full immunity time elapses; _StopImmunity stops the routine before
		// this point, so the callback is skipped.
		_OnImmunityOver();
		_routine_Spangle = _Spangle();
	}

	bool _needAdd;
	Action _OnImmunityOver;
	public void _StartImmunity(Action onOver) {
		_OnImmunityOver = onOver;

		_Main._Instance.StartCoroutine(_routine_Recover);
		_Main._Instance.StartCoroutine(_routine_Spangle);
	}
	public void _StopImmunity() {
		_Main._Instance.StopCoroutine(_routine_Recover);
		_Main._Instance.StopCoroutine(_routine_Spangle);
	}
	public void _AddImmunity() {
		_needAdd = true;
	}

	#region "触控"
	bool _isDown;
	Vector2 _downMousePos, _downPlayerPos;
	IEnumerator _touchRoutine;
	public void _OnTouchDown() {
		// Ignores a repeated press, which would start the same enumerator twice; the finger and
		// player positions are saved for relative dragging.
		if (_isDown) {
			return;
		}
		_isDown = true;
		_downMousePos = Tools.Screen2Game(Input.mousePosition, Tools.ScreenPosType.LEFTBOTTOM);
		_downPlayerPos = _playerPos._Value;
		_Main._Instance.StartCoroutine(_touchRoutine);
	}
	public void _OnTouchUp() {
		if (!_isDown) {
			return;
		}
		_isDown = false;
		_Main._Instance.StopCoroutine(_touchRoutine);
	}
	IEnumerator _Touch() {
		while (true) {
			yield return null;
			_SetPos(Tools.Screen2Game(Input.mousePosition, Tools.ScreenPosType.LEFTBOTTOM));
		}
	}
	void _SetPos(Vector2 pos) {
		float radius = _Config._Instance._最大半径 * _energy._Value / _Config._Instance._最大能量个数;
		// Follow mode puts the player above the finger by its radius plus a fixed screen offset;
		// otherwise the finger's movement since the press, scaled, is added to the player's
		// position at the press.
		if (_Main._Instance._operationModel._Value == OperationModel.Follow) {
			pos.y += radius;
			pos.y += _Config._Instance._低端与手指的像素 * Tools.screen2Pos1136;
		} else
		{
			pos = (pos - _downMousePos)*_Config._Instance._放大系数 + _downPlayerPos;
		}
		
		pos = _BoundaryOffset(pos, radius);
		// Eases toward the target each frame by the follow factor instead of jumping there.
		_playerPos._Value = Vector2.Lerp(_playerPos._Value, pos, _Config._Instance._跟手系数);
	}
	Vector2 _BoundaryOffset(Vector2 pos, float radius = -1) {
		// A negative radius means it is computed from the current energy.
		if (radius < 0) {
			radius = _Config._Instance._最大半径 * _energy._Value / _Config._Instance._最大能量个数;
		}
		// Keeps the whole circle inside a 6.4 by 11.36 area centred on the origin; e.g. a radius
		// of 0.5 limits x to ±2.7.
		pos.y = Mathf.Clamp(pos.y, -5.68f + radius, 5.68f - radius);
		pos.x = Mathf.Clamp(pos.x, -3.2f + radius, 3.2f - radius);
		return pos;
	}
	#endregion
	#endregion
}
