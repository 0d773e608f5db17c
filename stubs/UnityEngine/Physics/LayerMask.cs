// Stand-in for Unity's LayerMask: a bit per layer, with the layer names taken from the table that
// EngineHost.SetLayers gives (SetTable); before that, Unity's built-in layer names.
namespace UnityEngine
{
    public struct LayerMask
    {
        private static string[] _names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        private int _mask;

        /// <summary>The layer table by index; called by EngineHost.SetLayers.</summary>
        internal static void SetTable(string[] namesByIndex)
        {
            _names = (string[])namesByIndex.Clone();
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask._mask;
        }

        public static implicit operator LayerMask(int mask)
        {
            return new LayerMask { _mask = mask };
        }

        /// <summary>The index of the named layer, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            return System.Array.IndexOf(_names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
