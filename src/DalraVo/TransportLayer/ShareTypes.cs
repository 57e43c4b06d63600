/*
 * Share targets for each platform; the screenshot screen passes InstagramShareType.CHOOSER when
 * sharing.
 */
namespace DalraVo.TransportLayer
{
    public enum InstagramShareType
    {
        CHOOSER,
        FEED,
        STORY
    }

    public enum TwitterShareType
    {
        CHOOSER,
        TWEET,
        DM
    }

    public enum FacebookShareType
    {
        CHOOSER,
        POST,
        STORY
    }
}
