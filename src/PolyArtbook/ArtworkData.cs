using Newtonsoft.Json;
using PolyArtbook.Serialization;
using UnityEngine;

namespace PolyArtbook
{
    public class ArtworkData
    {
        public string Name;
        public ArtworkType Type;
        public int Locked;                          // Videos to watch before it opens
        public string SocialLink;
        public bool Surprise;
        public bool Big;
        public MeshData MeshData;
        public AssetBundleData AssetBundleData = new AssetBundleData();

        private Mesh _mesh;

        /// <summary>
        /// One triangle a polygon, a colour a vertex; built from MeshData on first use.
        /// </summary>
        [JsonIgnore]
        public Mesh Mesh
        {
            get { return _mesh ?? (_mesh = MeshData.ToMesh()); }
        }
    }
}
