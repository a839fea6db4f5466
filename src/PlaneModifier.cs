/*
 * Collects plane-movement settings as dictionary entries keyed by property name, for whatever
 * reads ModifierDatas. Every property can only be written, and UpdateDic adds, overwrites or
 * removes the entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VLabBaseInteraction;

namespace VLabInteractModifier {
    public class PlaneModifier : BaseModifier {
        public PlaneModifier(Func<TsfmData, TsfmData> onModifier)
            : base(onModifier) {
            ModifierDatas = new Dictionary<string, object>();
        }

        public bool SetClimbEnable {
            set { UpdateDic("SetClimbEnable", value); }
        }

        public GameObject AddClimbIgnoreObject {
            set { UpdateDic("AddClimbIgnoreObject", value); }
        }

        public GameObject RemoveClimbIgnoreObject {
            set { UpdateDic("RemoveClimbIgnoreObject", value); }
        }

        public GameObject AddBoundIncludeObject {
            set { UpdateDic("AddBoundIncludeObject", value); }
        }

        public GameObject RemoveBoundIncludeObject {
            set { UpdateDic("RemoveBoundIncludeObject", value); }
        }

        public int SetMovePlane {
            set { UpdateDic("SetMovePlane", value); }
        }

        /// <summary>
        /// Typed as object, so any value can be stored, and null removes the entry.
        /// </summary>
        public object SetMovePlaneNormal {
            set { UpdateDic("SetMovePlaneNormal", value); }
        }

        /// <summary>
        /// A Vector3 is never null, so this setter always stores or overwrites the entry.
        /// </summary>
        public Vector3 SetMovePlanePos {
            set { UpdateDic("SetMovePlanePos", value); }
        }

        /// <summary>
        /// Null removes an existing key, and setting null on a missing key does nothing, so
        /// assigning null to a GameObject property clears it.
        /// </summary>
        private void UpdateDic(string keyname, object _value) {
            if (ModifierDatas.ContainsKey(keyname)) {
                if (_value == null) {
                    ModifierDatas.Remove(keyname);
                } else {
                    ModifierDatas[keyname] = _value;
                }
            } else {
                if (_value != null) {
                    ModifierDatas.Add(keyname, _value);
                }
            }
        }
    }
}
