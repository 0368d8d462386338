using System;
using UnityEngine;

public class RoundCircleList : MonoBehaviour
{
	[SerializeField]
	protected Transform _content;
	[SerializeField]
	protected float _stepValue = 30;
	protected RoundCircleItem[] _items;
	protected _GameRole[] _data;
	protected int _left;
	protected int _leftRange;
	protected bool _Dragging;
	protected event Action<float> _onIndexChange;
	public event Action _onFinishMove;
	public event Action _onStartCtrl;

	protected float _NowIndex { get { return 0; } }

	protected virtual void Awake() { }
	public void _SetData(_GameRole[] data) { _data = data; }
	public void InitValue(int index) { }
	protected void AddAngle(float angle) { }
	protected int _GetDataIndex(int slot) { return 0; }
	protected int _GetItemIndex(int slot) { return 0; }
}
