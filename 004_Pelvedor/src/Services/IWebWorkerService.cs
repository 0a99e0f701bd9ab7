using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Pelvedor.Services
{
    /// <summary>
    /// Runs external web calls in a synchronous form or an async Task form. Both return the same
    /// result type.
    /// </summary>
    internal interface IWebWorkerService
    {
        /// <summary>
        /// How a call's payload is sent: as a JSON body or as form fields.
        /// </summary>
        internal enum DataType
        {
            Url,
            Json
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        ExternalWebCallResult Execute(ExternalWebCall webCall);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<ExternalWebCallResult> ExecuteAsync(ExternalWebCall webCall);

    }
}
