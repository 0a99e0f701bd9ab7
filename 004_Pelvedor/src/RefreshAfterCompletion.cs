namespace Pelvedor
{
    /// <summary>
    /// InvalidateBtnGUID is the id of the button whose listeners ("ucrefresh_" + id) are told to
    /// refresh.
    /// </summary>
    internal class RefreshAfterCompletion
    {
        internal string InvalidateBtnGUID { get; set; }
    }
}
