/*
 * Holds a part slider's range and axis type, and copies every assigned value into the
 * ModifierDatas dictionary under a key that matches the property name. The constructor starts the
 * dictionary empty, so an entry appears only after its setter runs.
 */
using System;
using System.Collections.Generic;
using VLabBaseInteraction;

namespace VLabInteractModifier {
    public class PartSliderModifier : BaseModifier {
        private float _minValue;
        private float _maxValue;
        private int _sliderType;

        public PartSliderModifier(Func<TsfmData, TsfmData> onModifier)
            : base(onModifier) {
            ModifierDatas = new Dictionary<string, object>();
        }

        public float MinValue {
            set {
                _minValue = value;
                UpdateDic("MinValue", value);
            }
            get { return _minValue; }
        }

        public float MaxValue {
            set {
                _maxValue = value;
                UpdateDic("MaxValue", value);
            }
            get { return _maxValue; }
        }

        public int SliderType {
            set {
                _sliderType = value;
                UpdateDic("SliderType", value);
            }
            get { return _sliderType; }
        }

        /// <summary>
        /// SwitchMode has no backing field and can only be written, so its value is kept only in
        /// the dictionary.
        /// </summary>
        public int SwitchMode {
            set { UpdateDic("SwitchMode", value); }
        }

        /// <summary>
        /// Adds the key on the first set and overwrites it after that, so repeated sets never
        /// throw.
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
