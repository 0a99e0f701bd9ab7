using System;

namespace Pelvedor
{
    /// <summary>
    /// Raised while a paging scroll view scrolls sideways, with the horizontal offset and the page
    /// nearest to it.
    /// </summary>
    delegate void HorizontalScrollPageScroll(nfloat offset, int page);
}
