/*
 * An abstract component that moves a value of type T through a list of keyframes. Subclasses say
 * how a keyframe is applied, how a step is added, what the direction between two keyframes is and
 * when it has arrived. When the component is enabled, a coroutine waits until the ancestor that
 * holds a _Map has moved far enough down. It then applies each keyframe in turn, holds it for its
 * 停顿时间, and accelerates toward the next one until it arrives. The routine reads parent, which
 * InitParent sets; _ReadBytes calls InitParent before it reads the settings that _GetBytes wrote.
 */
using System.Collections;
using System.IO;
using System;
using UnityEngine;

namespace TransformChange
{
    public abstract class _CycleChange<T> : MonoBehaviour, Tools.IGetBytes where T : struct
    {
        [Serializable]
        public class _Data : Tools.IGetBytes
        {
            public float _基础速度;
            public float _加速度;
            public float _停顿时间;

            /// <summary>
            /// Writes the three floats in field order at 4 bytes each, 12 bytes in all, which is
            /// the order _ReadBytes reads them back.
            /// </summary>
            public virtual byte[] _GetBytes()
            {
                byte[] result = BitConverter.GetBytes(_基础速度);
                result = Tools._ArrayJoint(result, BitConverter.GetBytes(_加速度));
                result = Tools._ArrayJoint(result, BitConverter.GetBytes(_停顿时间));
                return result;
            }

            public virtual void _ReadBytes(BinaryReader br)
            {
                _基础速度 = br.ReadSingle();
                _加速度 = br.ReadSingle();
                _停顿时间 = br.ReadSingle();
            }
        }

        public float _启动线;
        public bool _是否循环;

        private Transform parent;

        protected abstract void _SetData(_Data data);
        protected abstract void _AddData(T direction, float delta);
        protected abstract _Data[] _GetDatas();
        protected abstract T _GetDirection(_Data from, _Data to);
        protected abstract bool _IsArrive(T direction, _Data target);

        public virtual byte[] _GetBytes()
        {
            // Four bytes for the float, then one byte for the bool, to match the ReadSingle then
            // ReadBoolean order in _ReadBytes.
            return Tools._ArrayJoint(BitConverter.GetBytes(_启动线), BitConverter.GetBytes(_是否循环));
        }
        public virtual void _ReadBytes(BinaryReader br)
        {
            InitParent();
            _启动线 = br.ReadSingle();
            _是否循环 = br.ReadBoolean();
        }

        public virtual void InitParent()
        {
            parent = transform.parent;
            // Walks up from the direct parent until it finds a _Map, so the object must sit
            // somewhere under one.
            while (parent.GetComponent<_Map>() == null)
            {
                parent = parent.parent;
            }
        }

        protected virtual void OnEnable()
        {
            StartCoroutine(_ChangeRoutine());
        }
        protected virtual IEnumerator _ChangeRoutine()
        {
            yield return null;

            // Starts only once the map's y plus the start line is at or below 5.68. With a start
            // line of 2, the map must reach y 3.68 or lower.
            while (parent.position.y + _启动线 > 5.68f)
            {
                yield return null;
            }


            _Data[] _运动列表 = _GetDatas();

            if (_运动列表 == null || _运动列表.Length == 0)
                yield break;
            for (int i = 0; ; )
            {
                _Data from = _运动列表[i];
                _SetData(from);

                // The index moves on before the hold. With three keyframes and looping on, i runs
                // 0, 1, 2, then 3 wraps to 0, so the last keyframe leads back to the first. With
                // looping off, the routine ends after the last keyframe is applied.
                if (++i >= _运动列表.Length && _是否循环 == false)
                {
                    break;
                }
                i %= _运动列表.Length;

                _Data to = _运动列表[i];

            
                yield return _Main._Instance.WaitUnPauseTime(from._停顿时间);   



                // Speed starts at the target's 基础速度 and grows by its 加速度 per second of unpaused
                // time. A base of 2 and an acceleration of 1 give about 3 after one second. Each
                // frame moves speed × deltaTime.
                float speed = to._基础速度;
                T direction = _GetDirection(from, to);
                while (!_IsArrive(direction, to))
                {
                    yield return null;
                    // Paused frames leave both speed and the value unchanged.
                    if (_Main._Instance._IsPause)
                        continue;

                    speed += to._加速度 * Time.deltaTime;

                    _AddData(direction, speed * Time.deltaTime);
                }
                // Snaps exactly onto the target, so whatever the last step overshot is dropped
                // before the next segment starts.
                _SetData(to);
            }

        }

    }
}
