/*
 * Map component holding a height: _GetBytes writes the Map type as a 16-bit value and then the
 * height, while _ReadBytes reads only the height, so the reader must already be past the type.
 */
using UnityEngine;
using System.IO;
using System;
using static Tools;

public class _Map : MonoBehaviour, _IMapComponent, IGetBytes {
    public float _height;
    public _MapComponentType Type {
        get { return _MapComponentType.Map; }
    }
    public byte[] _GetBytes() {
        return Tools._ArrayJoint(BitConverter.GetBytes((short)Type), BitConverter.GetBytes(_height));
    }
    public void _ReadBytes(BinaryReader br) {
        _height = br.ReadSingle();
    }
}
