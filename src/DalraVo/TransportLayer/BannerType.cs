/*
 * Four banner sizes, each named by its dimensions.
 */
namespace DalraVo.TransportLayer
{
    public enum BannerType
    {
        Size320x50,
        Size300x250,
        Size728x90,
        Size160x600
    }
}
