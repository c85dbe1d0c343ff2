/*
 * The video renderer choices: VMR 9, overlay and VMR 7.
 */
namespace NorveRa
{
    public enum ViewingAttachmentType
    {
        /// <summary>VMR 9</summary>
        VMR9,
        Overlay,
        VMR7
    }
}
