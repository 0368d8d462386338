/*
 * Turns a RoundCircleList into a role carousel. The list's movement events drive a light strength,
 * a step sound, and DOTween highlighting of the centred item. A spin coroutine covers a computed
 * number of steps in accelerate, cruise and decelerate phases, then in braking steps, and reports
 * the centred data index. Animator triggers store a single callback, which runs when the matching
 * _On…Over method is called.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoleList : RoundCircleList
{
	/// <summary>
	/// Time unit for all tweens and waits here; with 0.04, fps * 10 is a 0.4 s fade.
	/// </summary>
	[SerializeField]
	private float fps = 0.04f;
	[SerializeField]
	private Animator _anim;
	private event Action _onSpinClickAnimOver;
	[SerializeField]
	private Animator _lightAnim;
	[SerializeField]
	private RoleLight _lightCtrl;
	[SerializeField]
	private Text _txt_Name;
	Sequence _nowRoleAnim;

	protected override void Awake()
	{
		base.Awake();
		_onIndexChange += _OnValueChange;
		_onIndexChange += _OnIndexChange;
		_onFinishMove += _OnFinishMove;
		_onStartCtrl += _OnStartCtrl;
	}
	public void _AnimShowRole()
	{
		_OnFinishMove();
	}
	public int _nowRoleIndex
	{
		get
		{
			return _GetDataIndex(_left + _leftRange + 1);
		}
	}

	public RoundCircleItem _GetNowItem()
	{
		return _items[_lastChooseIndex];
	}

	/// <summary>
	/// Item index of the highlighted item, or -1 when there is none, so _OnStartCtrl resets a
	/// selection only once.
	/// </summary>
	int _lastChooseIndex = 0;
	private void _OnStartCtrl()
	{
		if (_lastChooseIndex < 0)
		{
			return;
		}
		_lightAnim.enabled = false;
		if (_nowRoleAnim != null) { _nowRoleAnim.Kill(); }

		_nowRoleAnim = DOTween.Sequence();
		var item = _items[_lastChooseIndex];
		_nowRoleAnim.Append(item.transform.DOScale(Vector3.one, 0.08f));
		_txt_Name.transform.localScale = Vector3.one;
		_nowRoleAnim.Insert(0, _txt_Name.DOFade(0f, fps * 10f));
		_nowRoleAnim.Insert(0, _txt_Name.transform.DOScaleY(0f, fps * 10f));
		item._UnSelect();
		_lastChooseIndex = -1;
	}

	/// <summary>
	/// Folds the position into a triangle wave: whole steps give 0 and half steps give 1. For
	/// -0.25: % 1 leaves -0.25, adding 1 gives 0.75, and 1 - |1.5 - 1| = 0.5.
	/// </summary>
	private void _OnValueChange(float value)
	{
		value %= 1;
		if (value < 0f) { value += 1f; }
		value = 1 - Mathf.Abs(2 * value - 1);
		_lightCtrl._SetAmount(value);
	}
	/// <summary>
	/// Starts far from any real index so the first move plays the sound. After that, the sound
	/// plays only after a move of more than 1.1, e.g. from a last index of 3 to a value of 4.2.
	/// </summary>
	int _lastIndex = 1000;
	private void _OnIndexChange(float value)
	{
		if (Mathf.Abs(value - _lastIndex) > 1.1f)
		{
			_lastIndex = Mathf.RoundToInt(value);
			_AudioHandle._Instance._MoveRole();
		}
	}

	/// <summary>
	/// Pops the centred item to 1.6, settles it at 1.4, and fades in the name that _Select returns.
	/// </summary>
	private void _OnFinishMove()
	{
		if (_nowRoleAnim != null) { _nowRoleAnim.Kill(); }
		_lastChooseIndex = _GetItemIndex(_left + _leftRange + 1);
		_nowRoleAnim = DOTween.Sequence();
		var item = _items[_lastChooseIndex];
		_nowRoleAnim.Insert(0, item.transform.DOScale(1.6f * Vector3.one, fps * 3f));
		_nowRoleAnim.Insert(fps * 3f, item.transform.DOScale(1.4f * Vector3.one, fps * 4f));
		_txt_Name.text = item._Select();
		_txt_Name.transform.localScale = Vector3.one;
		_nowRoleAnim.Insert(0, _txt_Name.DOFade(1, fps * 10f));

		_lightAnim.enabled = true;
		_AudioHandle._Instance._Eat();
	}

	/// <summary>
	/// The callback is assigned rather than added, so a new call replaces a pending one.
	/// </summary>
	public void _PlayAnim_OnSpinClick(Action onOver)
	{
		_onSpinClickAnimOver = onOver;
		_anim.SetTrigger("Pressed");
	}
	public void _OnSpinClickAnimOver()
	{
		if (_onSpinClickAnimOver != null) { _onSpinClickAnimOver.Invoke(); }
	}

	private event Action _onOutAnimOver;
	public void _PlayAnim_Out(Action onOver)
	{
		_onOutAnimOver = onOver;
		_anim.SetTrigger("Out");
	}
	public void _OnOutAnimOver()
	{
		if (_onOutAnimOver != null) { _onOutAnimOver.Invoke(); }
	}
	public void _PlayAnim_In()
	{
		_anim.Play("入场");
	}
	/// <summary>
	/// Update(0) applies the Init pose in this frame.
	/// </summary>
	public void _Hide()
	{
		_anim.Play("Init");
		_anim.Update(0f);
	}
	public void _OnAnimStart()
	{
		_Mask._Instance._Show();
	}
	public void _OnAnimOver()
	{
		_Mask._Instance._Hide();
	}
	[SerializeField]
	private CanvasGroup _canvasGroup;
	/// <summary>
	/// Created once and kept, so _Main.Stop gets the same enumerator that _Main.Do started.
	/// </summary>
	IEnumerator _ContentAlphaChangeRoutine;
	private IEnumerator _ContentAlphaChange()
	{
		Color color = Color.white;
		while (true)
		{
			color.a = this._canvasGroup.alpha;
			_Config._Instance._角色材质球.color = color;
			yield return null;
		}
	}

	public void _OnContentAlphaChangeStart()
	{
		if (_ContentAlphaChangeRoutine == null) { _ContentAlphaChangeRoutine = _ContentAlphaChange(); }
		_Main.Do(_ContentAlphaChangeRoutine);
	}
	public void _OnContentAlphaChangeOver()
	{
		_Main.Stop(_ContentAlphaChangeRoutine);
		_Config._Instance._角色材质球.color = Color.white;
		_txt_Name.text = string.Empty;
	}
	private void OnEnable()
	{
		this._OnContentAlphaChangeStart();
	}
	private void OnDisable()
	{
		this._OnContentAlphaChangeOver();
	}
	[SerializeField]
	private float 最大速度;
	[SerializeField]
	private float 加速时间;
	[SerializeField]
	private float 减速时间;
	[SerializeField]
	private float 最后速度;
	[SerializeField]
	private float[] 刹车系数;
	[SerializeField]
	private float[] 停顿时间;
	[SerializeField]
	private int 最少距离个数 = 18;
	public void _PlayAnim_Spin(int index, Action<int> onOver)
	{
		StartCoroutine(_Anim_Spin(index, onOver));
	}
	/// <summary>
	/// The final braking steps cover one step each, so 停顿时间.Length steps are taken off the travel;
	/// 停顿时间 is indexed alongside 刹车系数. Speeds are in steps per second, and _stepValue converts
	/// steps to degrees.
	/// </summary>
	private IEnumerator _Anim_Spin(int index, Action<int> onOver)
	{
		_Mask._Instance._Show();
		int nowIndex = _GetDataIndex(_left + _leftRange + 1);
		// Example with 30 roles, 3 pauses and 最少距离个数 18. From 5 to 10: gap = 2, and 10 < 26 adds
		// 30, giving 32. From 20 to 10: gap = -13, and 10 < 11 adds 60, giving 47.
		int gap = index - nowIndex - 停顿时间.Length;
		if (nowIndex < index)
		{
			if (index < nowIndex + 最少距离个数 + 停顿时间.Length) { gap += _data.Length; }
		}
		else
		{
			if (index < nowIndex - (_data.Length - 最少距离个数 - 停顿时间.Length))
			{
				gap += 2 * _data.Length;
			}
			else
			{
				gap += _data.Length;
			}
		}

		_OnStartCtrl();
		_lightCtrl._Hide();
		// Distance left after the acceleration and deceleration ramps (each the average speed
		// times its duration), divided by the top speed.
		float 匀速时间 = (gap - 0.5f * (最大速度 * 加速时间 + 最大速度 * 减速时间 + 最后速度 * 减速时间)) / 最大速度;
		float time = 0f;
		float v = 0f;
		float 目标速度 = 0f;
		float a = 最大速度 * _stepValue / 加速时间;
		float targetIndex = _NowIndex;

		目标速度 = 最大速度 * _stepValue;
		while (v < 目标速度)
		{
			yield return null;
			v += a * Time.deltaTime;
			AddAngle(-v * Time.deltaTime);
		}

		// Snaps to the ideal position for the phase to remove per-frame drift; the index decreases
		// because the rotation is negative.
		targetIndex -= 0.5f * 最大速度 * 加速时间;
		AddAngle((targetIndex - _NowIndex) * _stepValue);

		v = 最大速度 * _stepValue;
		time = 0;
		while (time < 匀速时间)
		{
			yield return null;
			time += Time.deltaTime;
			AddAngle(-v * Time.deltaTime);
		}

		targetIndex -= 最大速度 * 匀速时间;
		AddAngle((targetIndex - _NowIndex) * _stepValue);

		a = (最大速度 - 最后速度) * _stepValue / 减速时间;
		目标速度 = 最后速度 * _stepValue;
		while (v > 目标速度)
		{
			yield return null;
			v -= a * Time.deltaTime;
			AddAngle(-v * Time.deltaTime);
		}

		targetIndex -= 0.5f * (最大速度 + 最后速度) * 减速时间;
		AddAngle((targetIndex - _NowIndex) * _stepValue);

		// Each braking step moves one step with lerp factor 刹车系数[i], reselects the centred item,
		// and waits 7 fps units plus any positive pause.
		for (int i = 0; i < 刹车系数.Length; i++)
		{
			_OnStartCtrl();
			yield return _AnimMove(GetTarget(_stepValue), 刹车系数[i]);
			_lightCtrl._Show();
			_OnFinishMove();
			yield return new WaitForSeconds(fps * 7f);
			if (停顿时间[i] > 0) { yield return new WaitForSeconds(停顿时间[i]); }
		}
		_Mask._Instance._Hide();
		if (onOver != null) { onOver(_GetDataIndex(_left + _leftRange + 1)); }
	}
	/// <summary>
	/// Lerps until within 4 degrees, then finishes linearly over 0.2 s; both loops stop when
	/// dragging begins.
	/// </summary>
	private IEnumerator _AnimMove(float target, float elasticity)
	{
		float now = _content.localRotation.eulerAngles.z;
		while (_Dragging == false && Mathf.Abs(target - now) > 4f)
		{
			now = Mathf.Lerp(now, target, elasticity);
			AddAngle((now - _content.localRotation.eulerAngles.z) % 360f);
			yield return null;
		}

		float time = 0f;
		while (_Dragging == false && time < 0.2f)
		{
			time += Time.deltaTime;
			AddAngle((Mathf.Lerp(now, target, time / 0.2f) - _content.localRotation.eulerAngles.z) % 360f);
			yield return null;
		}
	}
	/// <summary>
	/// With step 30 and angle 95, value 30 gives round(2.17) * 30 = 60.
	/// </summary>
	private float GetTarget(float value)
	{
		return Mathf.Round((-value + _content.localRotation.eulerAngles.z) / _stepValue) * _stepValue;
	}
}
