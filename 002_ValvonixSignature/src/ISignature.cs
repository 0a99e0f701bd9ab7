/*
 * Operations a signature control offers: stroke colour, width and tolerance settings, clearing,
 * and saving or loading strokes as Base64 text or PNG bytes, optionally over a two-line
 * background.
 */
using System.Threading.Tasks;

namespace Valvonix.Signature
{
    interface ISignature
    {
        string StrokeColorString { set; }
        float StrokeWidth { get; set; }
        float TouchTolerance { get; set; }

        void Clear();
        void LoadAsBase64(string data);

        string SaveAsBase64(bool reduceSpace = true);
        Task<byte[]> SaveAsPngBytesAsync(int padding = 10);

        Task<byte[]> SaveAsPngBytesWithAntiCopyBackgroundAsync(int padding = 10, string backgroundLine1 = "anti-copy", string backgroundLine2 = "{0:yyyy-MM-dd HH:mm}", string backgroundLine1Color = "#b0c4de", string backgroundLine2Color = "#ffffe0");
    }
}
