using System;
using System.Linq;

namespace Pelvedor
{
    /// <summary>
    /// Keeps all members for the iOS linker, since the methods are reached only through the
    /// PelvedorMethod attribute.
    /// </summary>
    [Foundation.PreserveAttribute(AllMembers = true)]
    [CommandMethod]
    class UICommandMethodLibrary : ICommandMethodLibrary        
    {
        public ExposureLevel LevelOfExposure
        {
            get { return ExposureLevel.FullUserAccess; }
        }

        public string Name
        {
            get { return "ui"; }
        }

        public void Initialize()
        {
        }

        [PelvedorMethod]
        internal void NavigateTo(string destination)
        {
            // Throws if no item has a matching Name, because the lookup then yields null.
            Guid guid = CommandHandler.FindApplicationItem(c => c.Name == destination).Id;
            this.NavigateTo(guid);
        }

        [PelvedorMethod]
        internal void NavigateTo(Guid destination)
        {
            // Navigation without force is the default for the Guid overload.
            this.NavigateTo(destination, false);
        }

        [PelvedorMethod]
        internal void NavigateTo(Guid destination, bool force)
        {
            // An unknown id is ignored silently rather than raising.
            var item = CommandHandler.FindApplicationItem(i => i.Id == destination);
            if (item != null)
            {
                UIManager.NavigateTo(item.Id, force);
            }
        }
    }
}
