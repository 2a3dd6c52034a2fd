using Newtonsoft.Json;
using UnityEngine;

namespace PolyArtbook
{
    public class AssetBundleData
    {
        public string Name;
        public AssetBundleType Type;
        public bool IsBundle;                       // The bundle's own frame in the gallery
        public bool IsPartOfBundle;                 // An artwork that the bundle unlocks
        public Color BackgroundColor;
        public Color BackgroundGlowColor;

        [JsonIgnore]
        public long UnlockDate;                     // Set by the gallery when it lists the bundle's parts
    }
}
