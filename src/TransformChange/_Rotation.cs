using UnityEngine;
using System;

namespace TransformChange {
    public class _Rotation : _CycleChangeFloat, _IMapComponent {
        /// <summary>
        /// The angle is tracked as its own field, because reading the Euler angle back from the
        /// rotation would wrap it into 0 to 360.
        /// </summary>
        float angle;
        public _MapComponentType Type {
            get { return _MapComponentType.Rotation; }
        }
        public override byte[] _GetBytes() {
            return Tools._ArrayJoint(BitConverter.GetBytes((short)Type), base._GetBytes());
        }

        protected override void OnEnable() {
            // Set to zero before base.OnEnable, which may apply the first waypoint and overwrite
            // it.
            angle = 0;
            base.OnEnable();
        }
        protected override void _SetData(_Data data) {
            angle = (data as _Datafloat)._数据;
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
        }

        protected override void _AddData(float direction, float delta) {
            angle += delta * direction;
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
        }

        protected override bool _IsArrive(float direction, _Data target) {
            float dt = (target as _Datafloat)._数据 - angle;
            // The product turns negative once the angle has passed the target in the travel
            // direction, and is 0 on it or for two equal keyframes. For example, with target 90,
            // angle 95 and direction 1, it is -5.
            return dt * direction <= 0;
        }
    }
}
