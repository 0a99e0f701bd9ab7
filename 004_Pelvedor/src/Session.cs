/*
 * Holds the process-wide current session and its per-session data. Current is read and replaced
 * under a static lock, and every assignment raises SessionChanged. Each session keeps a keyed
 * object store guarded by its own lock, its own encryption object and several references that are
 * set by other code.
 */
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
    #region Session class
    internal sealed class Session
    {
        // Session static members
        private static object contextLock = new object();
        private static Session currentContext;
        private object syncRoot = new object();
        private object syncApplications = new object();

        internal static event EventHandler SessionChanged;

        internal static Session Current
        {
            get
            {
                lock (contextLock)
                {
                    return currentContext;
                }
            }
            set
            {
                lock (contextLock)
                {
                    currentContext = value;
                }
                // The event fires outside the lock and with a null sender. It fires on every
                // assignment, including a repeat of the same session or null.
                if (SessionChanged != null)
                {
                    SessionChanged(null, new EventArgs());
                }
            }
        }

        public Session()
        {
            // Runs for every new session and registers converters that turn stored strings back
            // into Guid and DateTime values. The DateTime parse uses the current culture.
            DataContractConverter.RegisterActivationHandler(
                typeof(Guid),
                (guidString) => new Guid(guidString as string));
            DataContractConverter.RegisterActivationHandler(
                typeof(DateTime),
                (dateTimeString) => DateTime.Parse(dateTimeString as string));
        }

        // Session members definition
        #region Session members

        internal Guid SessionId { get; private set; }

        private Dictionary<string, object> sessionObjects = new Dictionary<string, object>();

        /// <summary>
        /// Keyed with a fresh GUID in its 32-digit form, so each session encrypts with a different
        /// key.
        /// </summary>
        internal CoffeeEncryption Crypto { get; } = new CoffeeEncryption(Guid.NewGuid().ToString("N"));

        internal CoffeeEncryption DesignerCrypto { set; private get; }

        internal CoffeeEncryption CurrentCrypto { set; private get; }

        internal object this[string key]
        {
            set
            {
                lock (this.syncRoot)
                {
                    // Assignment overwrites an existing key and adds a missing one.
                    this.sessionObjects[key] = value;
                }
            }
        }

        internal Pelvedor.DataModel.AMUser User { private get; set; }

        internal DesignerManager DesignerManager { set; private get; }

        internal ApplicationInfo CurrentApplication { set; private get; }

        internal UpdateArguments CurrentUpdateArguments { set; private get; }
        #endregion

        #region ShoppngCart
        internal List<CMSListContent> ShoppingCart { set; private get; }
        #endregion

        internal void RemoveAllWhere(Func<KeyValuePair<string, object>, bool> expression)
        {
            lock (this.syncRoot)
            {
                // The matches are copied first so the dictionary can be changed inside the loop.
                // Matching keys keep their entry with a null value rather than being removed.
                foreach (var instance in this.sessionObjects.Where(expression).ToList())
                    this.sessionObjects[instance.Key] = null;
            }
        }
    }
    #endregion
}
