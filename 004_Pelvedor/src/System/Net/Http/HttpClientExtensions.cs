/*
 * A static list of restricted header names that holds only content-length.
 */
using System.Net.Http;

namespace System.Net.Http
{
    public static class HttpClientExtensions
    {
        public static readonly string[] RestrictedHeaders = new [] {
            "content-length"
        };
    }
}
