using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Pelvedor.Services
{
    /// <summary>
    /// A request body read from a stream in chunks of the given size; after every chunk the
    /// progress callback gets the bytes sent so far and the total.
    /// </summary>
    internal class ProgressMessageStreamContent : HttpContent
    {
        private readonly Stream content;
        private readonly Action<int, int> progress;
        private readonly int bufferSize;

        internal ProgressMessageStreamContent(Stream content, Action<int, int> progress, int bufferSize)
        {
            if (content == null)
                throw new ArgumentNullException("content");
            this.content = content;
            this.progress = progress;
            this.bufferSize = bufferSize > 0 ? bufferSize : 4096;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            var buffer = new byte[bufferSize];
            var total = (int)content.Length;
            var sent = 0;
            int read;
            while ((read = await content.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                await stream.WriteAsync(buffer, 0, read);
                sent += read;
                if (progress != null)
                    progress(sent, total);
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            length = content.Length;
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                content.Dispose();
            base.Dispose(disposing);
        }
    }
}
