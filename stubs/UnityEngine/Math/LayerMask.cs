// Stand-in for UnityEngine.LayerMask (Unity engine): layer masks and the layer-name table (built-in names; each new name gets the next free user layer from 8).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        static readonly string[] names = NewTable();
        static string[] NewTable()
        {
            var t = new string[32];
            t[0] = "Default"; t[1] = "TransparentFX"; t[2] = "Ignore Raycast"; t[4] = "Water"; t[5] = "UI";
            return t;
        }
        /// <summary>
        /// Unity returns -1 for any name no layer has. Here an unknown name claims a free slot
        /// instead, so -1 comes only for an empty name or once layers 8 to 31 are all named.
        /// GetMask therefore also sets bits for unknown names.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (names)
            {
                for (int i = 0; i < 32; i++) if (names[i] == layerName) return i;
                for (int i = 8; i < 32; i++) if (names[i] == null) { names[i] = layerName; return i; }
            }
            return -1;
        }
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int m = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l != -1) m |= 1 << l; }
            return m;
        }
    }
}
