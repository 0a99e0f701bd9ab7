/*
 * Holds a builder, key bytes and a marker, exposing only the marker.
 */
using System.Text;

namespace Pelvedor
{
    internal class VerySimpleCrypto
    {
        StringBuilder builder;
        byte[] cryptkey;
        string marker;

        public string Marker {
            get { return marker; }
        }
    }
}
