/*
 * Drives the transform's local x and y scale from Vector2 keyframes and prefixes its bytes with
 * the Scale component type as a 16-bit value.
 */
using UnityEngine;
using System;

namespace TransformChange {
    public sealed class _Scale : _CycleChangeVector2 , _IMapComponent {
        public _MapComponentType Type {
            get { return _MapComponentType.Scale; }
        }
        public override byte[] _GetBytes() {
            return Tools._ArrayJoint(BitConverter.GetBytes((short)Type), base._GetBytes());
        }
        protected override void _SetData(_Data data) {
            // Converting the Vector2 to localScale's Vector3 sets z to 0.
            transform.localScale = (data as _DataVector2)._数据;
        }

        protected override void _AddData(Vector2 direction, float delta) {
            // The cast gives the step a z of 0, so only x and y scale change.
            transform.localScale += (Vector3)(direction * delta);
        }

        /// <summary>
        /// Counts as arrived once the scale has reached or passed the target along the growth direction.
        /// </summary>
        protected override bool _IsArrive(Vector2 direction, _Data target) {
            // Example: growing along (1,0) towards x 3, a scale x of 2 gives a dot of 1 (still
            // moving) and 3.1 gives -0.1 (arrived).
            Vector2 dt = (target as _DataVector2)._数据 - (Vector2)transform.localScale;
            return Vector2.Dot(dt, direction) <= 0;
        }
    }
}
