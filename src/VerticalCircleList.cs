/*
 * Recycles a small set of row objects inside a vertical ScrollRect, so only rows near the viewport
 * hold an item. _SetData stores the data and InitIndex fills the visible rows from _pool. On each
 * scroll, _OnValueChange returns rows that left the view to _pool before taking items for rows
 * that entered it. _items has one slot per data row, and a slot is null while its row has no item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class VerticalCircleList : MonoBehaviour
{
    private ScrollRect _scrllRect;
    [SerializeField]
    private GameObject item_prefab;
    private int _itemNum; //一共生成item_prefab的数量
    [SerializeField]
    private int _itemHeight = 98; //条目高度
    protected VerticalCircleItem[] _items; //数据对象池
    protected object[] _datas; //item数据
    protected Queue<VerticalCircleItem> _pool = new Queue<VerticalCircleItem>(); //item预设对象池

    private bool _hasCreate;
    private float _moveCount;  //滑动数值
    private float _topToBottomCount; //顶部到底部数值
    protected int _top;
    protected int _bottom;
    
    protected void _ClearItems()
    {
        if(_items == null) return;
        
        for(int i = 0; i < _items.Length; i++)
        {
            _HideItems(i);
        }
    }

    protected void _ShowItems(int index)
    {
        // Queue.Dequeue throws if the pool is empty. Row i sits at y = -i * _itemHeight, so row 3
        // with height 98 sits at -294.
        index = Mathf.Clamp(index, 0, _items.Length - 1);
        _items[index] = _pool.Dequeue();
        _items[index]._Show(_datas[index], -index * _itemHeight);
    }

    protected void _HideItems(int index)
    {
        index = Mathf.Clamp(index, 0, _items.Length - 1);
        if (_items[index] == null) return;
        _pool.Enqueue(_items[index]);
        _items[index]._Hide();
        _items[index] = null;
    }

    /// <summary>
    /// Every call returns the shown items to the pool; the ScrollRect lookup, item creation and
    /// scroll listener are set up only once.
    /// </summary>
    void _Init()
    {
        _ClearItems();
        if (_hasCreate) return;
        _scrllRect = GetComponent<ScrollRect>();
        _hasCreate = true;
        _CreatePrefabs();
        _scrllRect.onValueChanged.AddListener(
            pos => _OnValueChange(pos.y)
        );
    }
    
    void _CreatePrefabs()
    {
        if (_pool.Count > 0) return;

        // Makes enough items to cover the viewport plus two spares: a 500-high viewport with
        // 98-high rows gives 5 + 2 = 7.
        _itemNum = (int)(_scrllRect.viewport.sizeDelta.y / _itemHeight) + 2;
        for (int i = 0; i < _itemNum; i++)
        {
            var item = Instantiate(item_prefab).GetComponent<VerticalCircleItem>();
            item.transform.SetParent(_scrllRect.content, false);
            item.gameObject.SetActive(false);
            _pool.Enqueue(item);
        }
    }

    public void _Hide()
    {
        _Init();
    }
    
    public virtual void _SetData(object[] rankDatas)
    {
        _Init();
        if (_items == null || _items.Length != rankDatas.Length)
        {
            _items = new VerticalCircleItem[rankDatas.Length];
        }
        _datas = rankDatas;
        InitIndex();
    }   
    
    void InitIndex(int index = 0)
    {
        _top = index;	
        _scrllRect.content.sizeDelta = new Vector2(0, _items.Length * _itemHeight);
        _scrllRect.content.anchoredPosition = new Vector2(0, _top * _itemHeight);
        // Example: 20 rows 98 high in a 490-high viewport give content height 1960, _moveCount 15
        // and _topToBottomCount 5, so rows 0 to 5 are shown.
        _moveCount = (_scrllRect.content.sizeDelta.y - _scrllRect.viewport.sizeDelta.y) / _itemHeight;
        _topToBottomCount = _scrllRect.viewport.sizeDelta.y / _itemHeight;
        _bottom = Mathf.Min(index + (int)_topToBottomCount, _items.Length - 1);
        for (int i = _top; i <= _bottom; i++)
        {
            _ShowItems(i);
        }
    }

    void _OnValueChange(float value)
    {
        // ScrollRect reports 1 at the top, so 1 - value is how far down the list is; the 0.999 cap
        // keeps the top row below _moveCount.
        value = Mathf.Clamp(1 - value, 0f, 0.999f);

        float val = value * _moveCount;
        int top = Mathf.Max((int)val, 0);
        int bottom = Mathf.Min((int)(val + _topToBottomCount), _items.Length - 1);

        // The hide loops run first so that freed items are back in the pool before new rows take
        // them. Example: moving from rows 0-5 to value 0.6 gives top 6 and bottom 11, so rows 0-5
        // are hidden and rows 11 down to 6 are shown.
        for (int i = _top; i < top; i++)
        {
            _HideItems(i);
        }
        for (int i = _bottom; i > bottom; i--)
        {
            _HideItems(i);
        }
        for (int i = top; i < Mathf.Min(_top, bottom + 1); i++)
        {
            _ShowItems(i);
        }
        for (int i = bottom; i > Mathf.Max(_bottom, top - 1); i--)
        {
            _ShowItems(i);
        }
        _bottom = bottom;
        _top = top;
    }
}
