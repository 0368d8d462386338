using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Recycling wheel: a fixed set of items sits on a circle _stepValue degrees apart, and _content turns. Slots
/// leaving the item range are shown again, with their role, on the other side. The chosen slot is
/// _left + _leftRange + 1, where _left is the first item's slot.
/// </summary>
public class RoundCircleList : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    protected Transform _content; //转动的部分
    [SerializeField]
    private GameObject _itemPrefab;
    [SerializeField]
    private int _itemCount = 4; //一共生成_itemPrefab的数量
    [SerializeField]
    protected float _stepValue = 40; //相邻两个条目的角度
    [SerializeField]
    private float _radius = 260; //半径

    protected RoundCircleItem[] _items; //数据对象池
    private int[] _itemSlots; //每个条目所在的位置
    protected _GameRole[] _data; //item数据
    protected int _left;
    protected int _leftRange;
    protected bool _Dragging;
    private float _angle; //_content转过的角度，不回绕

    protected event Action<float> _onIndexChange;
    public event Action _onFinishMove;
    public event Action _onStartCtrl;

    /// <summary>
    /// The turn in slots. Turning toward lower positions moves the chosen slot, and so the role, up.
    /// </summary>
    protected float _NowIndex
    {
        get { return _angle / _stepValue; }
    }

    protected virtual void Awake()
    {
        _items = new RoundCircleItem[_itemCount];
        _itemSlots = new int[_itemCount];
        _leftRange = (_itemCount - 2) / 2;
        for (int i = 0; i < _itemCount; i++)
        {
            _items[i] = Instantiate(_itemPrefab).GetComponent<RoundCircleItem>();
            _items[i]._SetParent(_content);
        }
    }

    public void _SetData(_GameRole[] data)
    {
        _data = data;
    }

    protected int _GetDataIndex(int slot)
    {
        return (slot % _data.Length + _data.Length) % _data.Length;
    }

    protected int _GetItemIndex(int slot)
    {
        return (slot % _items.Length + _items.Length) % _items.Length;
    }

    /// <summary>
    /// Turns the wheel so that role index is chosen, every item shown anew.
    /// </summary>
    public void InitValue(int index)
    {
        for (int i = 0; i < _itemSlots.Length; i++)
        {
            _itemSlots[i] = int.MinValue;
        }
        AddAngle(-index * _stepValue - _angle);
        if (_onFinishMove != null) _onFinishMove();
    }

    /// <summary>
    /// A negative angle turns toward lower positions. The items stay placed and upright.
    /// </summary>
    protected void AddAngle(float angle)
    {
        _angle += angle;
        _content.localEulerAngles = new Vector3(0, 0, _angle);

        _left = Mathf.RoundToInt(-_NowIndex) - _leftRange - 1;
        for (int slot = _left; slot < _left + _items.Length; slot++)
        {
            int i = _GetItemIndex(slot);
            if (_itemSlots[i] != slot)
            {
                _itemSlots[i] = slot;
                float rad = (90 + slot * _stepValue) * Mathf.Deg2Rad;
                _items[i]._Show(new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) * _radius, _data[_GetDataIndex(slot)]);
            }
            _items[i]._FixAngle();
        }

        if (_onIndexChange != null) _onIndexChange(_NowIndex);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _Dragging = true;
        if (_onStartCtrl != null) _onStartCtrl();
    }

    /// <summary>
    /// The pointer's sideways move turns the wheel by the same arc on its rim.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        AddAngle(-eventData.delta.x / _radius * Mathf.Rad2Deg);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _Dragging = false;
        StartCoroutine(_Settle());
    }

    /// <summary>
    /// Eases onto the nearest slot; a new drag stops it.
    /// </summary>
    IEnumerator _Settle()
    {
        float target = Mathf.Round(_angle / _stepValue) * _stepValue;
        while (!_Dragging && Mathf.Abs(target - _angle) > 0.5f)
        {
            AddAngle((target - _angle) * 0.3f);
            yield return null;
        }
        if (_Dragging) yield break;
        AddAngle(target - _angle);
        if (_onFinishMove != null) _onFinishMove();
    }
}
