/*
 * Scrolls a vertical stack of map pieces. Every map's bytes are loaded once from one packed file
 * into a dictionary keyed by path. A coroutine then spawns pooled pieces above the screen, moves
 * their shared parent down each frame, and returns the lowest piece to the pool once it passes the
 * bottom. _Init must run before _Recover or _Pause, because it creates the enumerator they start
 * and stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class _MapController {
    private Transform _pool;
    /// <summary>
    /// Spawned pieces in spawn order; the front is the lowest piece and the next one to be removed.
    /// </summary>
    private Queue<_Map> _queue;
    private _Game _game;

    /// <summary>
    /// Filled asynchronously by _ReadALLMaps and null until the file has loaded.
    /// </summary>
    private Dictionary<string, byte[]> _mapDatas;
    public _MapController(_Game game) {
        _game = game;
        _pool = new GameObject("Maps").transform;
        _pool.SetParent(GameObject.Find("Game").transform);
        _queue = new Queue<_Map>();

        _ReadALLMaps();
    }
    public void _Init() {
        // A new enumerator for each session; starting it again after _Pause resumes it where it
        // stopped.
        _routine = _Routine();
        _pool.position = Vector2.zero;

        Singleton<_MapConfig>._Instance._Init();
    }

    IEnumerator _routine;
    public void _Recover() {
        _Main._Instance.StartCoroutine(_routine);
    }
    public void _Pause() {
        _Main._Instance.StopCoroutine(_routine);
    }

    public void _Stop() {
        while (_queue.Count > 0) {
            _CallBack(_queue.Dequeue().transform);
        }
    }

    IEnumerator _Routine() {
        // A session started before the map file has loaded waits for it.
        while (_mapDatas == null) yield return null;
        // top is the upper edge of the highest piece and bottom the upper edge of the lowest, both
        // in world y, starting from a first piece placed at 5.7.
        float top = _CreateMap(5.7f);
        float bottom = top;

        float step = 0;

        while (true) {
            yield return null;
            // At most one piece is added and one removed per frame; e.g. a 3-unit piece whose
            // upper edge has scrolled to 5.9 places the next at 5.9 and sets top to 8.9.
            if (top < 6f) {
                top = _CreateMap(top);
            }
            if (bottom < -6f) {
                bottom = _DestroyMap();
            }

            step = _Config._Instance._地图移动速度 * Time.deltaTime;

            // Moving the shared parent scrolls every piece together, so the tracked edges are
            // shifted by the same step instead of being re-read.
            _pool.Translate(step * Vector2.down);
            top -= step;
            bottom -= step;
        }
    }
    float _CreateMap(float top) {

        var map = _GetMap();
        map.transform.position = new Vector2(0, top);

        var m = map.GetComponent<_Map>();
        _queue.Enqueue(m);
        // The piece's origin is treated as its lower edge, so adding its height gives the next
        // spawn point.
        top += m._height;
        return top;
    }

    GameObject _GetMap() {
        // The map that gets built depends on the current score, through _MapConfig.
        var path = Singleton<_MapConfig>._Instance._GetMapPath(_game._score._Value);
        if (!_mapDatas.ContainsKey(path)) {
            return null;
        }

        GameObject map = null;
        using (var br = new BinaryReader(new MemoryStream(_mapDatas[path]))) {
            map = _ReadBytes(br, _pool);
        }
        return map;
    }


    float _DestroyMap() {
        _CallBack(_queue.Dequeue().transform);
        // Returns the upper edge of the new lowest piece, which becomes the new bottom.
        return _queue.Peek().transform.position.y + _queue.Peek()._height;
    }
    void _CallBack(Transform trf) {
        // Food objects go back to the pool whole; any other object has its children pooled first,
        // depth-first. The loop always takes child 0, so it ends only if pooling a child removes
        // it from trf.
        if (trf.name.IndexOf("Food") < 0)
        {
            while (trf.childCount > 0) {
                _CallBack(trf.GetChild(0));
            }
        }

        _ObjectPool._CallBack(trf.gameObject);
    }

    void _ReadALLMaps() {
        // File layout: an Int16 entry count, then for each entry an Int16 path length, that many
        // UTF-8 path bytes, an Int32 data length and the data.
        _Main.Do(_Main.LoadBytes(Application.streamingAssetsPath + "/Map.bytes", (bytes) => {
            _mapDatas = new Dictionary<string, byte[]>();
            using (var br = new BinaryReader(new MemoryStream(bytes))) {
                var count = br.ReadInt16();

                for (int i = 0; i < count; i++) {
                    var pathLength = br.ReadInt16();
                    var path = System.Text.Encoding.UTF8.GetString(br.ReadBytes(pathLength));
                    var bytesLength = br.ReadInt32();
                    var mapBytes = br.ReadBytes(bytesLength);
                    _mapDatas.Add(path, mapBytes);
                }
            }

        }));
    }

    /// <summary>
    /// Rebuilds a pooled object tree recursively. A UInt16 type picks the prefab and any
    /// type-specific payload, then local position, Z rotation in degrees, scale and an Int16 child
    /// count follow, with each child encoded the same way.
    /// </summary>
    static GameObject _ReadBytes(BinaryReader br, Transform parent) {

        var type = (_MapComponentType)br.ReadUInt16();

        GameObject go = _ObjectPool.Get("MapComponent/" + type);

        go.transform.SetParent(parent);

        switch (type) {
            case _MapComponentType.Map:
                go.GetComponent<_Map>()._ReadBytes(br);
                break;
            case _MapComponentType.Position:
                go.GetComponent<TransformChange._Position>()._ReadBytes(br);
                break;
            case _MapComponentType.Rotation:
                go.GetComponent<TransformChange._Rotation>()._ReadBytes(br);
                break;
            case _MapComponentType.Scale:
                go.GetComponent<TransformChange._Scale>()._ReadBytes(br);
                break;
            default:
                break;
        }

        go.transform.localPosition = Handel.ReadVector2(br);
        go.transform.localRotation = Quaternion.Euler(0, 0, br.ReadSingle());
        go.transform.localScale = Handel.ReadVector2(br);

        var c = br.ReadInt16();


        for (int i = 0; i < c; i++) {

            _ReadBytes(br, go.transform);
        }
        return go;
    }
}
