/*
 * Outcome of a registration: completed, or an invalid operation.
 */
using MitaDex;
using Newtonsoft.Json;
using Pelvedor;

namespace Pelvedor.Services {
    internal enum RegistrationStatus
    {
        RegistrationCompleted,
        InvalidOperation
    }
}
