/*
 * Holds an axis rotation's limits and settings, and copies every assigned value into the
 * ModifierDatas dictionary under a key that matches the property name, so readers of the
 * dictionary can find each setting by that key. The constructor starts ModifierDatas as an empty
 * dictionary, so an entry exists only after its setter has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VLabBaseInteraction;

namespace VLabInteractModifier {
    public class AxisModifier : BaseModifier {
        private float _minAngle;
        private float _maxAngle;
        private int _rotateType;

        public AxisModifier(Func<TsfmData, TsfmData> onModifier)
            : base(onModifier) {
            ModifierDatas = new Dictionary<string, object>();
        }

        public float MinAngle {
            set {
                _minAngle = value;
                UpdateDic("MinAngle", value);
            }
            get { return _minAngle; }
        }

        public float MaxAngle {
            set {
                _maxAngle = value;
                UpdateDic("MaxAngle", value);
            }
            get { return _maxAngle; }
        }

        public int RotateType {
            set {
                _rotateType = value;
                UpdateDic("RotateType", value);
            }
            get { return _rotateType; }
        }

        /// <summary>
        /// RotateMode and RotateOffset have no backing field, so their values are kept only in the
        /// dictionary.
        /// </summary>
        public int RotateMode {
            set { UpdateDic("RotateMode", value); }
        }

        public float RotateOffset {
            set { UpdateDic("RotateOffset", value); }
        }

        /// <summary>
        /// Adds the key on the first assignment and overwrites it after that, so setting a property
        /// twice never throws a duplicate-key error.
        /// </summary>
        private void UpdateDic(string keyname, object _value) {
            if (ModifierDatas.ContainsKey(keyname)) {
                ModifierDatas[keyname] = _value;
            } else {
                ModifierDatas.Add(keyname, _value);
            }
        }
    }
}
