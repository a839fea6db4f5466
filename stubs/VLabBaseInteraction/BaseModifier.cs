// Stand-in for the interaction layer's BaseModifier and event kinds, written from their callers in
// src/: a modifier keeps its function for the interaction layer and records its settings in
// ModifierDatas, which the interaction layer reads.
using System;
using System.Collections.Generic;

namespace VLabBaseInteraction
{
    public class BaseModifier
    {
        public BaseModifier(Func<TsfmData, TsfmData> onModifier)
        {
            OnModifier = onModifier;
        }

        public Func<TsfmData, TsfmData> OnModifier { get; }

        public Dictionary<string, object> ModifierDatas { get; set; }
    }

    public enum AxisEventDef
    {
        OnClick,
        OnClickUp,
        OnClickDown
    }

    public enum MainDriverEventDef
    {
        OnEnter
    }
}
