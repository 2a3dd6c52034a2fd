/*
 * The four artwork kinds; Free, declared first, is the enum's default value 0.
 */
namespace PolyArtbook
{
    public enum ArtworkType
    {
        Free,
        Premium,
        Daily,
        Bundle,
    }
}
