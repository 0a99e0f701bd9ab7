namespace Pelvedor
{
    /// <summary>
    /// One file of a Vimeo video: its quality (higher is better) and its address.
    /// </summary>
    public class VimeoFile
    {
        public int Quality { get; set; }

        public string Uri { get; set; }
    }
}
