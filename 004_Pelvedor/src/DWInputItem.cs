using Pelvedor.DataModel;
using Foundation;
using System;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Carries the binding metadata for one form input field through IControlDataBinding.
    /// </summary>
    internal class DWInputItem : IControlDataBinding
    {
        #region IControlDataBinding

        public string Text { get; set; }
        public string Binding { get; set; }
        public string Control { get; set; }
        public bool IsRequired { get; set; }
        public Type Type { get; set; }
        public string Group { get; set; }

        #endregion

        internal DWInputItem() { }

        /// <summary>
        /// The field definition is accepted but not read, so every property keeps its default.
        /// </summary>
        internal DWInputItem(AMDataField fieldDefinition)
        {
        }
    }
}
