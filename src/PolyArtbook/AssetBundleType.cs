/*
 * The four asset bundle kinds; IAP, declared first, is the enum's default value 0.
 */
namespace PolyArtbook
{
    public enum AssetBundleType
    {
        IAP,
        Premium,
        Video,
        Invite,
    }
}
