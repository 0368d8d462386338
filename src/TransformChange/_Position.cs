using UnityEngine;
using System;

namespace TransformChange {
    public class _Position : _CycleChangeVector2, _IMapComponent {
        public _MapComponentType Type {
            get { return _MapComponentType.Position; }
        }
        public override byte[] _GetBytes() {
            // The component type tag is placed in front of the cycle data so a loader can choose
            // which component to build.
            return Tools._ArrayJoint(BitConverter.GetBytes((short)Type), base._GetBytes());
        }
        protected override void _SetData(_Data data) {
            transform.localPosition = (data as _DataVector2)._数据;
        }
        protected override void _AddData(Vector2 direction, float delta) {
            transform.localPosition += (Vector3)(direction * delta);
        }
        /// <summary>
        /// Counts as arrived once the target is reached or lies behind the direction of travel, and at
        /// once for a zero direction (two equal keyframes). For example, moving along (1,0) from x=5
        /// towards x=4 gives a negative dot product, so it has overshot.
        /// </summary>
        protected override bool _IsArrive(Vector2 direction, _Data target) {
            Vector2 dt = (target as _DataVector2)._数据 - (Vector2)transform.localPosition;
            return Vector2.Dot(dt, direction) <= 0;
        }
    }
}
