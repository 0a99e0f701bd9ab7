using Foundation;

namespace Pelvedor.Services
{
    /// <summary>
    /// Keeps members for the linker even though the class body is empty; the interface contract is
    /// met with no members.
    /// </summary>
    [Preserve(AllMembers = true)]
    class ValidationService : IValidationService
    {
    }
}
