/*
 * Checks that map pieces write bytes that a fresh piece reads back, and how a pooled _Position
 * piece moves at run time. Reader reads and asserts the leading UInt16 type tag, leaving the
 * stream at the piece's own data for _ReadBytes. Piece adds the component on a new child of the
 * map, as pieces sit under _Map. The movement test ties a piece's motion to its parent map's
 * height, the pause flag and pool reuse.
 */
using System.IO;
using TransformChange;
using UnityEngine;
using Xunit;

// Map pieces write their bytes in the layout _MapController reads back.
public class MapFileTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so the engine is reset before each one.
    /// </summary>
    public MapFileTests() { Engine.Reset(); }

    static BinaryReader Reader(byte[] bytes, _MapComponentType expected)
    {
        var br = new BinaryReader(new MemoryStream(bytes));
        Assert.Equal(expected, (_MapComponentType)br.ReadUInt16());
        return br;
    }

    static T Piece<T>(Transform map) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(map, false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void PiecesReadBackTheirOwnBytes()
    {
        var map = new GameObject("Map").AddComponent<_Map>();
        map._height = 12.5f;
        var copy = new GameObject("Copy").AddComponent<_Map>();
        copy._ReadBytes(Reader(map._GetBytes(), _MapComponentType.Map));
        Assert.Equal(12.5f, copy._height);

        var position = Piece<_Position>(map.transform);
        position._启动线 = 3;
        position._是否循环 = true;
        position._运动列表 = new[]
        {
            new _CycleChangeVector2._DataVector2 { _基础速度 = 1, _加速度 = 0.5f, _停顿时间 = 0.25f, _数据 = new Vector2(-1, 2) },
            new _CycleChangeVector2._DataVector2 { _基础速度 = 2, _数据 = new Vector2(1, 2) },
        };
        var readPosition = Piece<_Position>(map.transform);
        var br = Reader(position._GetBytes(), _MapComponentType.Position);
        readPosition._ReadBytes(br);
        // The reader must stop exactly at the stream's end, so writing and reading agree on length
        // for a two-keyframe list.
        Assert.Equal(br.BaseStream.Length, br.BaseStream.Position);
        Assert.Equal(3, readPosition._启动线);
        Assert.True(readPosition._是否循环);
        Assert.Equal(2, readPosition._运动列表.Length);
        Assert.Equal(new Vector2(-1, 2), readPosition._运动列表[0]._数据);
        Assert.Equal(0.5f, readPosition._运动列表[0]._加速度);
        Assert.Equal(0.25f, readPosition._运动列表[0]._停顿时间);
        Assert.Equal(2, readPosition._运动列表[1]._基础速度);

        var rotation = Piece<_Rotation>(map.transform);
        rotation._运动列表 = new[] { new _CycleChangeFloat._Datafloat { _数据 = 90, _停顿时间 = 1 } };
        var readRotation = Piece<_Rotation>(map.transform);
        readRotation._ReadBytes(Reader(rotation._GetBytes(), _MapComponentType.Rotation));
        // _是否循环 was left at its default, so false must survive the round trip.
        Assert.False(readRotation._是否循环);
        Assert.Equal(90, readRotation._运动列表[0]._数据);

        var scale = Piece<_Scale>(map.transform);
        scale._运动列表 = new[] { new _CycleChangeVector2._DataVector2 { _数据 = new Vector2(2, 0.5f) } };
        var readScale = Piece<_Scale>(map.transform);
        readScale._ReadBytes(Reader(scale._GetBytes(), _MapComponentType.Scale));
        Assert.Equal(new Vector2(2, 0.5f), readScale._运动列表[0]._数据);
    }

    [Fact]
    public void TransformBytesAreReadInTheOrderTheyAreWritten()
    {
        var t = new GameObject("Food").transform;
        t.localPosition = new Vector3(1.5f, -2, 7);
        t.localRotation = Quaternion.Euler(0, 0, 45);
        t.localScale = new Vector3(0.5f, 2, 1);
        var bytes = t.GetBytes();
        // Two Vector2 values of 8 bytes and one float of 4 make 20; the z position of 7 and the z
        // scale are not written.
        Assert.Equal(20, bytes.Length);

        var br = new BinaryReader(new MemoryStream(bytes));
        Assert.Equal(new Vector2(1.5f, -2), br.ReadVector2());
        // Only the z Euler angle is stored, and it reads back as 45 within three decimals.
        Assert.Equal(45, br.ReadSingle(), 3);
        Assert.Equal(new Vector2(0.5f, 2), br.ReadVector2());
    }

    [Fact]
    public void MovingPiecesStartAtTheirStartLineAndHoldStillWhilePaused()
    {
        Game.Start();
        var map = new GameObject("Map").AddComponent<_Map>();
        map.transform.position = new Vector3(0, 8);
        var go = _ObjectPool.Get("MapComponent/Position");
        go.transform.SetParent(map.transform, false);
        var piece = go.GetComponent<_Position>();
        // With _启动线 at 1, the piece is expected to stay on its first keyframe while the map is at
        // y 8 and to start once the map drops to 4.6.
        piece._启动线 = 1;
        piece._运动列表 = new[]
        {
            new _CycleChangeVector2._DataVector2 { _基础速度 = 1, _数据 = new Vector2(0, 0) },
            new _CycleChangeVector2._DataVector2 { _基础速度 = 1, _数据 = new Vector2(2, 0) },
        };
        piece.InitParent();
        Game.Wait(1);
        Assert.Equal(Vector3.zero, go.transform.localPosition);

        map.transform.position = new Vector3(0, 4.6f);
        Game.Wait(1);
        float x = go.transform.localPosition.x;
        // At speed 1 toward x 2, one second puts x near 1; the range allows for frame timing.
        Assert.InRange(x, 0.8f, 1.05f);
        _Main._Instance._IsPause = true;
        Game.Wait(1);
        Assert.Equal(x, go.transform.localPosition.x);
        _Main._Instance._IsPause = false;
        Game.Wait(2);
        // Two more seconds cover the rest of the two-unit move, so it ends exactly on the last
        // keyframe.
        Assert.Equal(new Vector3(2, 0), go.transform.localPosition);

        piece._是否循环 = true;
        go.SetActive(false);
        // Disabling and enabling restarts the motion, now with looping set.
        go.SetActive(true);
        Game.Wait(2.5f);
        Assert.True(go.transform.localPosition.x < 1.9f, "a looping piece goes back to its first keyframe");

        _ObjectPool._CallBack(go);
        // The pool hands back the same object, and with the map at y 8 again its motion waits.
        Assert.Same(go, _ObjectPool.Get("MapComponent/Position"));
        map.transform.position = new Vector3(0, 8);
        go.transform.SetParent(map.transform, false);
        x = go.transform.localPosition.x;
        Game.Wait(1);
        Assert.Equal(x, go.transform.localPosition.x);

        // Two equal keyframes in a row: the piece holds still for that step, then moves on.
        piece._是否循环 = false;
        piece._运动列表 = new[] { piece._运动列表[0], piece._运动列表[0], piece._运动列表[1] };
        map.transform.position = new Vector3(0, 4.6f);
        // Three seconds cover the held step plus the two-unit move at speed 1.
        Game.Wait(3);
        Assert.Equal(new Vector3(2, 0), go.transform.localPosition);
    }
}
