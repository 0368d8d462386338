/*
 * Same layout as the float variant but with Vector2 keyframes: base bytes, a 16-bit count, then
 * each keyframe, read back in that order. The travel direction is the normalized difference of two
 * keyframes, so it has unit length whatever their distance and is the zero vector when they are
 * equal. _Position and _Scale build on it to drive localPosition and localScale.
 */
using UnityEngine;
using System;
using System.IO;

namespace TransformChange {
    public abstract class _CycleChangeVector2 : _CycleChange<Vector2> {
        public _DataVector2[] _运动列表;
        public override byte[] _GetBytes() {
            byte[] newBytes = base._GetBytes();
            // Cast to short, so the keyframe count must fit in two bytes to match ReadInt16 on
            // reading.
            newBytes = Tools._ArrayJoint(newBytes, BitConverter.GetBytes((short)_运动列表.Length));
            for (int i = 0; i < _运动列表.Length; i++) {
                newBytes = Tools._ArrayJoint(newBytes, _运动列表[i]._GetBytes());
            }
            return newBytes;
        }

        public override void _ReadBytes(BinaryReader br) {
            base._ReadBytes(br);
            int length = br.ReadInt16();
            _运动列表 = new _DataVector2[length];
            for (int i = 0; i < _运动列表.Length; i++) {
                _运动列表[i] = new _DataVector2();
                _运动列表[i]._ReadBytes(br);
            }
        }
        protected override _Data[] _GetDatas() {
            return _运动列表;
        }

        protected override Vector2 _GetDirection(_Data from, _Data to) {
            // Example: from (0,0) to (3,4) gives (0.6,0.8); how far each step goes is left to the
            // delta in _AddData.
            return ((to as _DataVector2)._数据 - (from as _DataVector2)._数据).normalized;
        }
        [Serializable]
        public class _DataVector2 : _Data {
            public Vector2 _数据;
            public override byte[] _GetBytes() {
                // Writing through Handel.GetBytes and reading through Handel.ReadVector2 must
                // agree on the byte layout of the vector.
                return Tools._ArrayJoint(base._GetBytes(), Handel.GetBytes(_数据));
            }
            public override void _ReadBytes(BinaryReader br) {
                base._ReadBytes(br);
                _数据 = Handel.ReadVector2(br);
            }
        }
    }
}
