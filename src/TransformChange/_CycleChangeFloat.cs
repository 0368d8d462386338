/*
 * Applies the generic cycle-change base to float keyframes by serializing and restoring an array
 * of them and giving the sign of travel between two of them. _GetBytes writes the base's bytes,
 * then a 16-bit keyframe count, then each keyframe's bytes, and _ReadBytes must read them back in
 * exactly that order from one BinaryReader. _GetDatas hands the array to the base as plain _Data,
 * and subclasses such as _Rotation apply the values to a transform.
 */
using UnityEngine;
using System;
using System.IO;

namespace TransformChange {
    public abstract class _CycleChangeFloat : _CycleChange<float> {
        public _Datafloat[] _运动列表;
        public override byte[] _GetBytes() {
            byte[] newBytes = base._GetBytes();
            // The count is cast to short, so it takes two bytes and the array length must fit in a
            // short; _ReadBytes reads it back with ReadInt16.
            newBytes = Tools._ArrayJoint(newBytes, BitConverter.GetBytes((short)_运动列表.Length));
            for (int i = 0; i < _运动列表.Length; i++) {
                newBytes = Tools._ArrayJoint(newBytes, _运动列表[i]._GetBytes());
            }
            return newBytes;
        }

        public override void _ReadBytes(BinaryReader br) {
            base._ReadBytes(br);
            int length = br.ReadInt16();
            // A fresh array replaces any keyframes assigned before, with one new element per
            // counted entry.
            _运动列表 = new _Datafloat[length];
            for (int i = 0; i < _运动列表.Length; i++) {
                _运动列表[i] = new _Datafloat();
                _运动列表[i]._ReadBytes(br);
            }
        }

        protected override _Data[] _GetDatas() {
            return _运动列表;
        }

        protected override float _GetDirection(_Data from, _Data to) {
            float direction = (to as _Datafloat)._数据 - (from as _Datafloat)._数据;
            // Only the sign of the difference is kept: from 10 to 30 gives 1, from 30 to 10 gives
            // -1, and equal values give 0, so speed comes only from the delta (as in
            // _Rotation._AddData).
            if(direction > 0) {
                direction = 1;
            } else if(direction < 0) {
                direction = -1;
            } else {
                direction = 0;
            }
            return direction;
        }
        [Serializable]
        public class _Datafloat : _Data {
            public float _数据;
            public override byte[] _GetBytes() {
                // A keyframe's own float follows its base bytes as four bytes, matching the
                // ReadSingle in _ReadBytes.
                return Tools._ArrayJoint(base._GetBytes(), BitConverter.GetBytes(_数据));
            }
            public override void _ReadBytes(BinaryReader br) {
                base._ReadBytes(br);
                _数据 = br.ReadSingle();
            }
        }
    }
}
