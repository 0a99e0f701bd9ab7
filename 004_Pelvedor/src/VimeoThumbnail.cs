namespace Pelvedor
{
    /// <summary>
    /// One preview image of a Vimeo video: its width in pixels and its address.
    /// </summary>
    public class VimeoThumbnail
    {
        public int Width { get; set; }

        public string Uri { get; set; }
    }
}
