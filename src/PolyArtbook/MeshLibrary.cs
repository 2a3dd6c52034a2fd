/*
 * Loads the artwork list once, lazily, from the Artworks JSON text resource, and counts the daily
 * bundles the player has not unlocked yet.
 */
using System.Linq;
using Hive.IO.StorageFiles;
using Newtonsoft.Json;
using PolyArtbook.Serialization;
using UnityEngine;

namespace PolyArtbook
{
    public class MeshLibrary
    {
        private const string DAILY_BUNDLE_PREFIX = "DailyBundle";

        private static MeshLibrary _instance;

        public static MeshLibrary Instance
        {
            get { return _instance ?? (_instance = new MeshLibrary()); }
        }

        public ArtworkData[] Artworks { get; private set; }

        private MeshLibrary()
        {
            Artworks = JsonConvert.DeserializeObject<ArtworkData[]>(Resources.Load<TextAsset>("Artworks").text);
        }

        /// <summary>
        /// Daily bundles are named DailyBundle0, DailyBundle1... and unlocked in that order.
        /// </summary>
        public int GetNumberOfLockedDailyBundles()
        {
            // Several artworks can share one bundle, so names are deduplicated before counting,
            // and null names are skipped. A bundle counts as locked while its unlock time is 0.
            // Example: three daily bundle names with one of them unlocked give 2.
            return Artworks
                .Select(artwork => artwork.AssetBundleData.Name)
                .Where(name => name != null && name.StartsWith(DAILY_BUNDLE_PREFIX))
                .Distinct()
                .Count(name => StorageFileSingleton<Player>.Instance.GetBundleUnlockTime(name) == 0);
        }
    }
}
