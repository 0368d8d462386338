/*
 * Reuses GameObjects grouped by a type string, which serves as both the pool key and the Resources
 * path of the prefab. Get hands out an idle object or instantiates a new one. _CallBack
 * deactivates an object, parents it under the pool and files it back under its name. Delayed
 * returns wait in a queue ordered by return time, which the Start coroutine drains each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class _ObjectPool : MonoBehaviour
{
    //预制体缓存池
    Dictionary<string, GameObject> prefab = new Dictionary<string, GameObject>();
    //效果对象池<类型，具体某一样类型的对象池>
    Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// The weight is the Time.time at which the object goes back to the pool.
    /// </summary>
    PriorityQueue<float, GameObject> callbackList = new PriorityQueue<float, GameObject>();

    static _ObjectPool _instance = null;
    static _ObjectPool _Instance
    {
        get
        {
            if(_instance == null)
            {
                // Lets static calls made before Awake find the pool by the GameObject name
                // "_ObjectPool"; if no such object exists, Find returns null and this line throws.
                _instance = GameObject.Find("_ObjectPool").GetComponent<_ObjectPool>();
                Init();
            }
            return _instance;
        }
    }

    void Awake()
    {
        // A static call before Awake has already found and seeded this pool.
        if (_instance == this) return;
        _instance = this;
        Init();
    }

    static void Init()
    {
        Transform trf;

        // Children that share a name share one list, and they are added as they stand, without
        // being deactivated.
        for(int i = 0; i < _instance.transform.childCount; i++)
        {
            trf = _instance.transform.GetChild(i);
            if(!_instance.pool.ContainsKey(trf.name))
            {
                _Instance.pool.Add(trf.name, new List<GameObject>());
            }
            _instance.pool[trf.name].Add(trf.gameObject);
        }            
    }

    static GameObject GetPrefab(string type)
    {
        if (!_Instance.prefab.ContainsKey(type))
        {
            // The cache keeps whatever Resources.Load returns, including null for a missing path.
            GameObject go = Resources.Load(type) as GameObject;
            _Instance.prefab.Add(type, go);
        }
        return _Instance.prefab[type];

    }

    /// <summary>
    /// 获取相应的组件
    /// </summary>
    public static T _Get<T>(string type) where T : Component
    {
        return Get(type).GetComponent<T>();
    }

    /// <summary>
    /// 获取相应的游戏对象
    /// </summary>
    public static GameObject Get(string type)
    {
        if (!_Instance.pool.ContainsKey(type))
        {
            _Instance.pool.Add(type, new List<GameObject>());
        }

        // An empty pool instantiates the prefab, named by its type so that _CallBack finds its list again.
        if (_Instance.pool[type].Count == 0) _Instance.pool[type].Add(Instantiate(GetPrefab(type)));
        // Takes from the front of the list. Returned objects stay under the pool's transform until
        // the caller reparents them.
        GameObject go = _Instance.pool[type][0];
        go.name = type;
        _Instance.pool[type].RemoveAt(0);
        go.SetActive(true);
        return go;
    }

    public static void _CallBack(Transform trf)
    {
        // Always takes child 0, because each return reparents that child to the pool and so
        // removes it from trf; children go back before their parent.
        while (trf.childCount > 0)
            _CallBack(trf.GetChild(0));
        
        _CallBack(trf.gameObject);

    }
    
    public static void _CallBack(GameObject go)
    {      
        // Cancels any pending delayed return so the object is not filed twice. go.name must
        // already be a pool key, as the names set by Get are.
        _Instance.callbackList.Remove(go);
        go.SetActive(false);
        go.transform.SetParent(_Instance.transform);

        _Instance.pool[go.name].Add(go);
        
    }
    
    public static void _CallBack(GameObject go, float delay)
    {
        // Rescheduling replaces the earlier time, because Push removes the old entry first.
        _Instance.callbackList.Push(delay + Time.time, go);
    }

    IEnumerator Start()
    {
        while (true)
        {
            yield return null;
            // Returns every entry whose time has passed, earliest first.
            while (callbackList.Count > 0 && Time.time > callbackList.TopWeight())
            {
                _CallBack(callbackList.Pop());
            }
        }
    }


    /// <summary>
    /// Keeps entries in a list sorted ascending by weight, so the front holds the smallest.
    /// Example: pushing (5, A) then (3, B) gives [B, A]; then pushing (4, A) removes A and gives
    /// [B, A at 4]. List.Sort is not stable, so equal weights may come out in any order.
    /// </summary>
    public class PriorityQueue<TWeight, TValue>
        where TWeight : System.IComparable
    {
        List<Unit> items;

        private class Unit : System.IComparable<Unit>
        {

            public TWeight weight;
            public TValue value;

            public Unit(TWeight weight, TValue value)
            {
                this.weight = weight;
                this.value = value;
            }

            public int CompareTo(Unit obj)
            {
                return weight.CompareTo(obj.weight);
            }

        }

        public PriorityQueue()
        {
            items = new List<Unit>();
        }

        /// <summary>
        /// 获取优先队列中的数量
        /// </summary>
        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// 在所有优先队列中推送请求对象
        /// </summary>
        public void Push(TWeight weight, TValue value)
        {
            Remove(value);
            items.Add(new Unit(weight, value));
            items.Sort();
        }

        /// <summary>
        /// 弹出最重要的请求对象
        /// </summary>
        public TValue Pop()
        {
            TValue value = TopValue();
            items.RemoveAt(0);
            return value;
        }

        public TWeight TopWeight()
        {
            if (Count > 0)
                return items[0].weight;
            throw new System.InvalidOperationException("优先队列为空");
        }

        public TValue TopValue()
        {
            if (Count > 0)
                return items[0].value;
            throw new System.InvalidOperationException("优先队列为空");
        }


        public bool Remove(TValue value)
        {
            for (int i = 0; i < items.Count; i++)
            {
                // Matches with Equals and removes only the first hit.
                if (items[i].value.Equals(value))
                {
                    items.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }
    }
}
