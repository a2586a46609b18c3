// Stand-in for the Unity engine's LayerMask and SortingLayer (working; name tables set by the host).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        static string[] layerNames = Fill(names);

        static string[] Fill(string[] given)
        {
            string[] r = new string[32];
            for (int i = 0; i < 32; i++) r[i] = given != null && i < given.Length && given[i] != null ? given[i] : "";
            return r;
        }

        // Host: the layer names of the project settings (index = layer); missing entries are unnamed.
        public static void SetLayerNames(string[] layers)
        {
            layerNames = Fill(layers);
        }

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(layerNames, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < 32 ? layerNames[layer] : "";
        }

        public static int GetMask(params string[] layers)
        {
            int m = 0;
            foreach (string n in layers)
            {
                int l = NameToLayer(n);
                if (l >= 0) m |= 1 << l;
            }
            return m;
        }

        public override string ToString() { return m_Mask.ToString(); }
    }

    public struct SortingLayer
    {
        static List<string> layerNames = new List<string> { "Default" };

        // Host: the sorting layer names of the project settings, in order (id = index, "Default" added if missing).
        public static void SetLayerNames(params string[] layers)
        {
            layerNames = new List<string>(layers);
            if (!layerNames.Contains("Default")) layerNames.Insert(0, "Default");
        }

        /// <summary>
        /// Here an id is the layer's position in the name list, so GetLayerValueFromID just returns
        /// it; Unity gives each sorting layer its own unique id, separate from the value that comes
        /// from its order.
        /// </summary>
        public int id;

        public string name { get { return IDToName(id); } }
        public int value { get { return GetLayerValueFromID(id); } }

        public static SortingLayer[] layers
        {
            get
            {
                var r = new SortingLayer[layerNames.Count];
                for (int i = 0; i < r.Length; i++) r[i].id = i;
                return r;
            }
        }

        public static int NameToID(string name)
        {
            int i = layerNames.IndexOf(name);
            return i < 0 ? 0 : i;
        }

        public static string IDToName(int id)
        {
            return id >= 0 && id < layerNames.Count ? layerNames[id] : "<unknown layer>";
        }

        public static bool IsValid(int id) { return id >= 0 && id < layerNames.Count; }
        public static int GetLayerValueFromID(int id) { return id; }
    }
}
