// Stand-in for UnityEngine.LayerMask: a 32-bit layer bit mask plus the project's layer-name table.
namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        static readonly object gate = new object();
        static readonly string[] layerNames = CreateTable();

        static string[] CreateTable()
        {
            string[] t = new string[32];
            t[0] = "Default";
            t[1] = "TransparentFX";
            t[2] = "Ignore Raycast";
            t[4] = "Water";
            t[5] = "UI";
            t[8] = "Anatomy";
            t[9] = "GUI";
            t[10] = "Background";
            t[11] = "Hidden";
            return t;
        }

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        // Unknown names are given the first free slot from 12 up, so names set in scenes still resolve.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (gate)
            {
                for (int i = 0; i < 32; i++)
                    if (layerNames[i] == layerName) return i;
                for (int i = 12; i < 32; i++)
                {
                    if (string.IsNullOrEmpty(layerNames[i]))
                    {
                        layerNames[i] = layerName;
                        return i;
                    }
                }
                return -1;
            }
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= 32) return "";
            lock (gate) { return layerNames[layer] ?? ""; }
        }

    }
}
