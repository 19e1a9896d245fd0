/*
 * Content card layouts: banner, captioned image, classic and text announcement.
 */
namespace Game.Appboy.Model
{
    public enum CardType
    {
        Banner,
        CaptionedImage,
        Classic,
        TextAnnouncement
    }
}
