/*
 * Keeps the installed applications keyed by drawing number and drives their loading, cache
 * clearing, deletion and update checks, plus user account calls to the backend portal.
 * installedApplications is guarded by syncRoot, the object the context returns for the sync_apps
 * key, and PerformSynchronizedOperation lets other services run code under that same lock.
 * LoadApplications fills the dictionary from the XML applications file at start-up or resets the
 * installation, and SaveApplications writes it back. LoadApplication copies an update set into a
 * temp XML in the work folder and runs the lock, web service and order steps on the application.
 * The user members post form-encoded calls to the portal and treat HTTP status 200 as success.
 */
using System;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Foundation;
using CoreGraphics;
using System.Xml.Serialization;

using Pelvedor.Services;
using Pelvedor.Resources;
using Pelvedor.Services.REST.Pelvedor;
using Pelvedor.DataModel;


namespace Pelvedor.Services{
    /// <summary>
    /// Platform specific implementation of IApplicationService
    /// </summary>
    [Foundation.Preserve(AllMembers = true)]
    partial class ApplicationService : IApplicationService{
        #region members

        /// <summary>
        /// Lazy, so the deployment service, which receives this instance as its application
        /// service, is built on first access to Value.
        /// </summary>
        private Lazy<IApplicationDeploymentService> applicationDeploymentService;
        /// <summary>
        /// Returned by CurrentApplication; DeleteApplication marks it deleted when the removed
        /// application is the one the context identifies.
        /// </summary>
        ApplicationInfo currentApplication;
        ApplicationItem currentApplicationItem;
        /// <summary>
        /// Static and created on first use by whichever sort needs it; RestoreMissingNodes and
        /// LoadApplications share it.
        /// </summary>
        static OrderComparer TheOrderComparer;
        #endregion

        /// <summary>
        /// Gets the installed applications.
        /// </summary>
        /// <value>
        /// The installed applications.
        /// </value>
        public Dictionary<string, ApplicationInfo> InstalledApplications{
            // Returns the live dictionary, not a copy, and takes no lock; CompareApp and
            // CheckForUpdate read it inside PerformSynchronizedOperation.
            get { return installedApplications; }
        }

        /// <summary>
        /// Gets the current application.
        /// </summary>
        /// <value>
        /// The current application.
        /// </value>
        public ApplicationInfo CurrentApplication{
            get{ return currentApplication; }
        }

        /// <summary>
        /// Gets the current application item.
        /// </summary>
        /// <value>
        /// The current application item.
        /// </value>
        public ApplicationItem CurrentApplicationItem{
            get { return currentApplicationItem;}
        }

        /// <summary>
        /// Sets the current application item and fires CurrentApplicationItemChanged when it changes.
        /// </summary>
        public ApplicationItem CurrentItem{
            set{
                // Compares by reference: setting the same item again raises nothing, and the event
                // carries both the previous and the new item.
                var old = currentApplicationItem;
                if (old == value)
                    return;
                currentApplicationItem = value;
                var handler = CurrentApplicationItemChanged;
                if (handler != null)
                    handler(this, new ApplicationItemChangedEventArgs(old, value));
            }
        }

        /// <summary>
        /// The installed, not deleted application with the highest version that holds the item.
        /// </summary>
        public ApplicationInfo FindLatestPublishedApplicationInfo(Guid applicationItemId){
            // For example, two installed copies holding the item at versions 3 and 4, where the
            // version 4 copy is deleted, give the version 3 copy. No match gives null.
            lock (syncRoot){
                return installedApplications.Values
                    .Where(a => !a.IsDeleted && a.Items != null && a.Items.Any(i => i.Id == applicationItemId))
                    .OrderByDescending(a => a.Version)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// The installed, not deleted application with the given drawing number; null when there is none.
        /// </summary>
        public System.Threading.Tasks.Task<ApplicationInfo> ApplicationInformation(string drawingNumber){
            ApplicationInfo app;
            lock (syncRoot){
                // A null drawing number, an unknown one or a deleted application all give null;
                // the task is already completed when returned.
                if (drawingNumber == null || !installedApplications.TryGetValue(drawingNumber, out app) || app.IsDeleted)
                    app = null;
            }
            return System.Threading.Tasks.Task.FromResult(app);
        }

        /// <summary>
        /// Builds the data table name for the given kind: the drawing number of the current
        /// application, an underscore and the name.
        /// </summary>
        public string BuildTableName(string name){
            // For example, drawing number D7 and name items give D7_items. Without a current
            // application, or with an empty drawing number, the name is returned unchanged.
            var app = CurrentApplication;
            if (app == null || string.IsNullOrEmpty(app.DrawingNumber))
                return name;
            return app.DrawingNumber + "_" + name;
        }
        
        /// <summary>
        /// Fires when the current application changes.
        /// </summary>
        public event EventHandler<ApplicationChangedEventArgs> CurrentApplicationChanged;

        /// <summary>
        /// Fires when the current application item changes.
        /// </summary>
        public event EventHandler<ApplicationItemChangedEventArgs> CurrentApplicationItemChanged;

        /// <summary>
        /// Sets the next update check.
        /// </summary>
        /// <value>
        /// The next update check.
        /// </value>
        public DateTime NextUpdateCheck{
            set{
                // Needs a current item held by an installed, non-deleted application, since app is
                // dereferenced. The value goes to every non-deleted application except those with
                // the same client identification but a different ApplicationUuid. For example, A
                // (client 1, uuid x, current), B (client 1, uuid y) and C (client 2) give A and C
                // the value, but not B.
                var app = FindLatestPublishedApplicationInfo(CurrentApplicationItem.Id);
                var allApps = new List<ApplicationInfo>(from a in InstalledApplications.Values
                                                        where !a.IsDeleted
                                                        select a);
                var relatedApps = new List<ApplicationInfo>(from a in allApps
                                                            where a.ClientIdentification.ToString().Equals(app.ClientIdentification.ToString())
                                                            && string.Equals(a.ApplicationUuid, app.ApplicationUuid)
                                                            select a);
                allApps.RemoveAll(a => a.ClientIdentification == app.ClientIdentification);
                foreach (var a in relatedApps)
                    allApps.Add(a);
                foreach (var a in allApps){
                    a.NextUpdateCheck = value;     
                }
            }
        }
        
        /// <summary>
        /// Sets the next update check interval.
        /// </summary>
        /// <value>
        /// The next update check interval.
        /// </value>
        public TimeSpan NextUpdateCheckInterval{
            set{
                // Same selection as the NextUpdateCheck setter, applied to the interval instead of
                // the time.
                var app = FindLatestPublishedApplicationInfo(CurrentApplicationItem.Id);
                var allApps = new List<ApplicationInfo>(from a in InstalledApplications.Values
                                                        where !a.IsDeleted
                                                        select a);
                var relatedApps = new List<ApplicationInfo>(from a in allApps
                                                            where a.ClientIdentification.ToString().Equals(app.ClientIdentification.ToString())
                                                            && string.Equals(a.ApplicationUuid, app.ApplicationUuid)
                                                            select a);
                allApps.RemoveAll(a => a.ClientIdentification == app.ClientIdentification);
                foreach (var a in relatedApps)
                    allApps.Add(a);
                foreach (var a in allApps){
                    a.NextUpdateCheckInterval = value;
                    
                }
            }
        }

        /// <summary>
        /// *
        /// * Initializes a new instance of the <see cref="Pelvedor.Services.ApplicationService"/> class.
        /// *
        /// * NOTE: This constructor should never be called from the platform specific code at any level. We should use ContextService.RegisterService to inform the system that we require a platform specific implementation of IApplicationService. Then, all calls should be made through ContextService.Context.GetRegisteredObject<IApplicationService>().  
        /// </summary>
        ApplicationService(){
            throw new Exception("Default construtor not supported!");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationService"/> class.
        /// </summary>
        /// <param name="cmsDataService">
        /// A <see cref="ICMSDataService"/>
        /// </param>
        public ApplicationService(ICMSDataService cmsDataService){
            this.cmsDataService = cmsDataService;
            // One serializer for the list type is created here and reused by LoadAppsFromFile and
            // SaveApplications.
            serializer = new XmlSerializer(typeof(List<ApplicationInfo>));
            // syncRoot is whatever the context hands out for the sync_apps key, so any other code
            // taking that object shares this lock.
            syncRoot = ContextService.Context.GetDataBaseObject("sync_apps");
            applicationDeploymentService = new Lazy<IApplicationDeploymentService>(
                () => new ApplicationDeploymentService(this, ContextService.Context.GetRegisteredObject<IApplicationUpdateService>()));
            // Every item change is logged as a usage. An event with Version 0 logs the new item's
            // initial video usage, and nothing when the item is null or no installed application
            // holds it. Any other version logs an access with the client of the application
            // holding CurrentApplicationItem, whose ClientIdentification is read without a null
            // check.
            CurrentApplicationItemChanged += (s, e) =>{
                if (e.Version == 0){
                    var related = e.NewApplicationItem == null ? null : FindLatestPublishedApplicationInfo(e.NewApplicationItem.Id);
                    if (related == null)
                        return;
                    AddUsage(e.NewApplicationItem.Id, AmUsageType.USUARIO_VIDEO_INICIAL, null, related.ClientIdentification);
                }else
                    AddUsage(e.Version, AmUsageType.USUARIO_ACCESO, null, FindLatestPublishedApplicationInfo(CurrentApplicationItem.Id).ClientIdentification);
            };
        }
        
        /// <summary>
        /// Logs a usage of the given kind: the item or version used, an optional detail and the
        /// client id of the application it belongs to.
        /// </summary>
        void AddUsage(object usedId, AmUsageType usageType, string detail, int clientIdentification){
            // Only writes a log line; nothing is stored or sent.
            Debug.Log(MessageType.Service, "Usage {0} | {1} | {2} | client {3}", usageType, usedId, detail, clientIdentification);
        }

        /// <summary>
        /// Assigns the custom properties.
        /// </summary>
        /// <param name='applicationInstance'>
        /// Application instance.
        /// </param>
        /// <param name='properties'>
        /// Properties.
        /// </param>
        void AssignCustomProperties(ApplicationInfo applicationInstance, List<AMCustomPropertyItem> properties){
            // Pairs each public instance property marked with AMCustomPropertyAttribute with the
            // entries whose Key equals the attribute's ColumnName; a key with no property, or a
            // property with no key, is ignored. All is used to run the pairs and always gets true,
            // so every pair is applied. A null properties list makes Join throw.
            Type 		appInfoType = typeof(ApplicationInfo);
            PropertyInfo[] props = appInfoType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            if (props != null){
                props.Where(p => p.GetCustomAttribute(typeof(AMCustomPropertyAttribute)) != null)
                    .Join(properties, p => ((AMCustomPropertyAttribute)p.GetCustomAttribute(typeof(AMCustomPropertyAttribute))).ColumnName, pr => pr.Key, 
                          (p, pr) => new{Prop = p, PropValue = pr.Value}).All(pre =>{
                              // Only string, int? and bool? properties are set. An int? value is
                              // parsed with int.Parse, and a bool? from a short, so 1 or -1 gives
                              // true and 0 gives false. A value that does not parse throws out of
                              // the method.
                              if (pre.Prop.PropertyType == typeof(System.String))
                                  pre.Prop.SetValue(applicationInstance, pre.PropValue, null);
                        if (pre.Prop.PropertyType == typeof(System.Nullable<int>))
                            pre.Prop.SetValue(applicationInstance, int.Parse(pre.PropValue), null);
                        if (pre.Prop.PropertyType == typeof(System.Nullable<bool>))
                            pre.Prop.SetValue(applicationInstance, short.Parse(pre.PropValue) != 0, null);
                        return true;
                    });
            }
        }
        
        #region moving resources
        
        /// <summary>
        /// Moves the webservices.
        /// </summary>
        /// <param name='applicationInstance'>
        /// Application instance.
        /// </param>
        void MoveWebservices(ApplicationInfo applicationInstance){
            // Copies web service tables from UpdateData into RuntimeData with DataTable.Merge. The
            // optional table is merged only when the update has rows for it, and each mandatory
            // table whenever the update contains it. RuntimeData needs every table merged into,
            // since a missing one comes back null from the indexer.
            if (applicationInstance == null)
                throw new NullReferenceException("Could not move webservices. The provided application is null.");
            Debug.Log(MessageType.Service, "MoveWebServices | DN:{0}", applicationInstance.DrawingNumber);
            //Optional templates
            string[] optionalTables = new string[]{erpConditionTemplates.TableName};
            //Mandatory templates
            string[] mandatoryTables = new string[]{cmsDataTemplates.TableName,
                propertydefinitions.TableName,
                proxies.TableName,
                proxyparametersvalues.TableName,
                propertyvalues.TableName,
                filtertemplates.TableName,
                propertydefinitionfiltervalues.TableName,
                filtertemplatedrawingnumber.TableName,
                filtertemplateItemsContent.TableName,
                filtertemplatelevels.TableName,
                cmsdatatemplateitems.TableName,
                cmsdatatemplatemapping.TableName,
                erptables.TableName,
                erpOperations.TableName,
                webservicestable.TableName,
                servicearguments.TableName,
                webservicescolumnmapping.TableName,
                servicesData.servicesDataTableName,
                querycolumnbyservice.TableName};
            foreach (var table in optionalTables)
                if (applicationInstance.UpdateData.Tables.Contains(table) && applicationInstance.UpdateData.Tables[erpConditionTemplates.TableName].Rows.Count > 0)
                    applicationInstance.RuntimeData.Tables[table].Merge(applicationInstance.UpdateData.Tables[table]);
            foreach (var table in mandatoryTables)
                if (applicationInstance.UpdateData.Tables.Contains(table))
                    applicationInstance.RuntimeData.Tables[table].Merge(applicationInstance.UpdateData.Tables[table]);
        }
        
        /// <summary>
        /// Moves the service providers.
        /// </summary>
        /// <param name='applicationInstance'>
        /// Application instance.
        /// </param>
        void MoveServiceProviders(ApplicationInfo applicationInstance){
            // Only checks the argument and logs; no data is moved.
            if (applicationInstance == null)
                throw new NullReferenceException("Could not move service providers. The provided application is null.");
            Debug.Log(MessageType.Service,"MoveServiceProviders | DN:{0}", applicationInstance.DrawingNumber);
        }
        
        /// <summary>
        /// Moves the lock content widgets.
        /// </summary>
        /// <param name='applicationInstance'>
        /// Application instance.
        /// </param>
        public void MoveLockContentWidgets(ApplicationInfo applicationInstance){
            if (applicationInstance == null)
                throw new NullReferenceException("Could not move locking content widgets. The provided application is null.");
            Debug.Log(MessageType.Service,"MoveLockContentWidgets | DN:{0}", applicationInstance.DrawingNumber);
            // A LockContent item locks the page or item it is in: its settings become that item's
            // lock, and it leaves the item's children.
            foreach (var lockItem in (applicationInstance.Pages != null ? applicationInstance.Items : new List<ApplicationItem>()).Where(i => i.Widget == "LockContent" && i.Parent != null && i["LockType"] != null).ToList()){
                // The query is materialized with ToList before the loop, so removing the lock item
                // from its parent's children below does not disturb the iteration. Items are
                // scanned only when Pages is not null.
                var locked = lockItem.Parent;
                Environment.ContentLockType type;
                // An item whose LockType is not a ContentLockType name is left as it is and stays
                // among the children.
                if (!Enum.TryParse(lockItem["LockType"], out type))
                    continue;
                foreach (var name in new[] { "LockCode", "LockDescription", "LockImage", "Latitude", "Longitude", "Radius" })
                    locked[name] = lockItem[name];
                locked.ContentLockType = type;
                // The hash is the Base64 form of the lock type's integer value, as text, encrypted
                // with a CoffeeEncryption keyed by the locked item's Id.
                locked.ContentLockCipherHash = Convert.ToBase64String(new CoffeeEncryption(locked.Id.ToString()).Encrypt(((int)type).ToString()));
                // A missing AuthorizationLevel counts as 0; a non-numeric one throws.
                locked.LockAuthorizationLevel = int.Parse(lockItem["AuthorizationLevel"] ?? "0");
                // UserGroups is a comma list of Guids. Empty entries are dropped, so two Guids
                // with an extra comma between them still give two Guids, and a missing value gives
                // an empty list. An entry that is not a Guid throws.
                locked.LockUserGroups = (lockItem["UserGroups"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Guid.Parse).ToList();
                locked.ContentLock = new ContentLock(locked);
                // The setup arguments reuse the location settings and pass the lock code as
                // PinCode. Initial setup runs only when the lock has a user-bound part that asks
                // for it, and always before Lock.
                var setup = new ArgumentStore();
                foreach (var name in new[] { "Latitude", "Longitude", "Radius" })
                    setup[name] = lockItem[name];
                setup["PinCode"] = lockItem["LockCode"];
                if (locked.ContentLock.UserBoundLock != null && locked.ContentLock.UserBoundLock.RequiredInitialUserSetup)
                    locked.ContentLock.UserBoundLock.PerformInitialSetup(setup);
                locked.ContentLock.Lock();
                locked.Children.Remove(lockItem);
            }
        }
        
        /// <summary>
        /// Moves the custom widgets.
        /// </summary>
        /// <param name='app'>
        /// App.
        /// </param>
        public void MoveCustomWidgets(ApplicationInfo app){
            // Logs whether the runtime data has the custom widget table, then only restores the
            // container order; the missing and kill lists are handled inside RestoreOrder.
            Debug.Log(MessageType.Service,"MoveCustomWidgets | DN:{0} (application.contains({1})==\"{2}\")", app.DrawingNumber, 
                         customwidget.TableName, app.RuntimeData.Tables.Contains(customwidget.TableName));

            // check for proper order
            List<ApplicationItem> killList;
            List<ApplicationItem> missing;
                
            Debug.Log(MessageType.Service,"Restoring container orders");
            RestoreOrder(app, out missing, out killList);
        }
        
        void PrepareItem(ApplicationItem item){
            // Resets the item to a leaf with order 0 and its Uuid equal to its Id.
            item.Uuid = item.Id;
            item.Order = 0;
            item.IsLeaf = true;
        }
        
        void RemoveFromApplicationHierarchy(ApplicationItem root, ApplicationItem applicationItem){
            // Depth-first: children are removed before their parent, walking the list backwards
            // because each recursive call removes that child from applicationItem.Children. With a
            // null root, the subtree is cleared but the item itself is not detached from anything.
            for (int i = applicationItem.Children.Count - 1; i >= 0; i--)
                RemoveFromApplicationHierarchy(applicationItem, applicationItem.Children[i]);
            if (root == null)
                return;
            if (root.Children == null)
                return;
            if (root.Children.Contains(applicationItem))
                root.Children.Remove(applicationItem);
        }

        #endregion moving resources
        
        #region get orphan
        
        void RestoreOrder(ApplicationInfo app, out List<ApplicationItem> missing, out List<ApplicationItem> killList){
            // app.RestoreOrder fills missing and killList. When nodes are missing, killList is
            // replaced by the list RestoreMissingNodes builds, so the caller receives that one.
            app.RestoreOrder(out missing, out killList);
            if (missing != null && missing.Count > 0){
                Debug.LogError(MessageType.Service, "App {0} has {1} missing nodes", app.DrawingNumber, missing.Count);
                ApplicationService.RestoreMissingNodes(app, missing, out killList);
                if (killList != null && killList.Count > 0)
                    DeleteOrphanedItems(app, killList);
            }
        }

        /// <summary>
        /// Re-inserts missing items into the application. An item without a service provider or
        /// LocalIdentification is skipped, and one without Order goes to the kill list. The others
        /// are rebuilt as new ApplicationItems and added to the runtime item table and to Items,
        /// which is sorted again. Killed items are deleted at the end.
        /// </summary>
        static void RestoreMissingNodes(ApplicationInfo app, List<ApplicationItem> missing, out List<ApplicationItem> killList){
            Debug.Log(MessageType.Service,"Attempting to restore {0} missing nodes from {1}|{2}",
                         missing.Count, app.DrawingNumber, app.Name);
            if (app == null)
                throw new ArgumentException("No application specified");
            if (missing == null)
                throw new ArgumentException("No missing items specified");
            killList = new List<ApplicationItem>();
            foreach (var item in missing){
                if (item.ServiceProvider == null || string.IsNullOrWhiteSpace(item.ServiceProvider.LocalIdentification)){
                    Debug.Log(MessageType.Service,"Skipping item since it has no servce provider");
                    continue;
                }
                // LocalIdentification must be a whole number, or Int32.Parse throws and ends the
                // whole restore. When no provider matches, parentProvider is null.
                int clientid = Int32.Parse(item.ServiceProvider.LocalIdentification);
                var parentProvider = app.ServiceProviders.FirstOrDefault(sp => sp.ClientIdentification == clientid);
                if (item.Order == null){
                    Debug.LogError(MessageType.Service,"Killing {0}|{1}|{2} for being outside the tree!", 
                                  item.Id, item.ServiceProvider.ApplicationItem?.Id, item.ServiceProvider.ApplicationItem?.Caption);
                    killList.Add(item);
                    continue;
                }
                int order = (int)item.Order;
                
                var applicationItem = new ApplicationItem(item, parentProvider, app.DrawingNumber);
                applicationItem.ParentHierarchyData("DB");
                applicationItem.IsFilterParent = true;

                // The item at order minus one is taken as the container, and its children from the
                // new item's order upward move one place down. For example, with the new item at
                // order 5, children at 3, 5 and 6 become 3, 6 and 7.
                var obj = app.Items.FindAll(a => a.Order == order - 1).FirstOrDefault();
                if (obj != null){
                    var childs = obj.Children.OrderBy(a => a.Order);
                    for (int i = 0; i < childs.Count(); i++){
                        if (childs.ElementAt(i).Order < applicationItem.Order)
                            continue;
                        childs.ElementAt(i).Order++;
                    }
                }else
                    Debug.Log(MessageType.Service,"Failed to retrieve EID {0}", order - 1);
                applicationItem.Order = order;
                applicationItem.AmFirstGenerationHash = applicationItem.GetBaseHashGuid();
                // The item is removed first so that re-adding it to the table and Items leaves
                // no duplicate. Items is then put back in order.
                app.RemoveById(applicationItem.Id);
                app.RuntimeData.Tables[AMUtility.APPLICATION_ITEMS_TABLE_NAME].Rows.Add(applicationItem.GetDataRow(app.RuntimeData.Tables[AMUtility.APPLICATION_ITEMS_TABLE_NAME]));
                app.Items.Add(applicationItem);
                // OrderComparer sorts by Order with missing orders last, then by caption.
                app.Items.Sort(TheOrderComparer ?? (TheOrderComparer = new OrderComparer()));
                Debug.Log(MessageType.Service,"Order is possibly restored for {0}|{1}", parentProvider?.ClientIdentification, applicationItem.Caption);
            }
            Debug.Log(MessageType.Service,"{0} items to be killed",killList.Count);
            if (killList.Count > 0)
                DeleteOrphanedItems(app, killList);
        }
        /// <summary>
        /// Takes every item of the kill list out of the application: out of its items, out of the
        /// children of its parent and out of the runtime item table.
        /// </summary>
        static void DeleteOrphanedItems(ApplicationInfo app, List<ApplicationItem> killList){
            // Each item leaves Items, its parent's children and the runtime item table. A missing
            // runtime set, table or Id column skips only the table step. The filter quotes the Id,
            // so for an Id g it selects rows where Id = 'g'.
            foreach (var item in killList){
                Debug.Log(MessageType.Service, "Deleting orphan {0}|{1}", item.Id, item.Caption);
                app.RemoveById(item.Id);
                if (item.Parent != null && item.Parent.Children != null)
                    item.Parent.Children.Remove(item);
                var table = app.RuntimeData == null ? null : app.RuntimeData.Tables[AMUtility.APPLICATION_ITEMS_TABLE_NAME];
                if (table == null || !table.Columns.Contains("Id"))
                    continue;
                // Select returns an array, so removing rows while looping does not change what is
                // iterated.
                foreach (var row in table.Select("Id = '" + item.Id + "'"))
                    table.Rows.Remove(row);
            }
        }
        #endregion get orphan
        #region cache

        /// <summary>
        /// Clears the application cache.
        /// </summary>
        /// <param name="cacheType">
        /// A <see cref="ApplicationCacheType"/>
        /// </param>
        public void ClearApplicationCache(ApplicationCacheType cacheType){
            // Every ClearApplicationCache overload ends in ClearCacheData; the four with a try
            // catch and log any exception instead of throwing.
            try{
                ClearCacheData(cacheType, null, null);
            }catch (Exception ex){
                Debug.LogError(MessageType.Service,ex.ToString());
            }
        }
        
        /// <summary>
        /// Clears the application cache.
        /// </summary>
        /// <param name="cacheType">
        /// A <see cref="ApplicationCacheType"/>
        /// </param>
        /// <param name="fileTimeOut">
        /// A <see cref="TimeSpan"/>
        /// </param>
        public void ClearApplicationCache(ApplicationCacheType cacheType, TimeSpan fileTimeOut){
            try{
                ClearCacheData(cacheType, null, fileTimeOut);
            }catch (Exception ex){
                Debug.LogError(MessageType.Service,ex.ToString());
            }
        }

        /// <summary>
        /// Clears the application cache for the given application.
        /// </summary>
        /// <param name="application">
        /// A <see cref="ApplicationInfo"/>
        /// </param>
        /// <param name="cacheType">
        /// A <see cref="ApplicationCacheType"/>
        /// </param>
        public void ClearApplicationCache(ApplicationInfo application, ApplicationCacheType cacheType){
            try{
                ClearCacheData(cacheType, application, null);
            }catch (Exception ex){
                Debug.LogError(MessageType.Service,ex.ToString());
            }
        }
        
        /// <summary>
        /// Clears the application cache for the given application.
        /// </summary>
        /// <param name="application">
        /// A <see cref="ApplicationInfo"/>
        /// </param>
        /// <param name="cacheType">
        /// A <see cref="ApplicationCacheType"/>
        /// </param>
        /// <param name="fileTimeOut">
        /// A <see cref="TimeSpan"/>
        /// </param>
        public void ClearApplicationCache(ApplicationInfo application, ApplicationCacheType cacheType, TimeSpan fileTimeOut){
            try{
                ClearCacheData(cacheType, application, fileTimeOut);
            }catch (Exception ex){
                Debug.LogError(MessageType.Service,ex.ToString());
            }
        }
        
        /// <summary>
        /// Clears the application cache for the application identified by its drawing number.
        /// </summary>
        /// <param name="applicationDrawingNumber">
        /// A <see cref="System.String"/>
        /// </param>
        /// <param name="cacheType">
        /// A <see cref="ApplicationCacheType"/>
        /// </param>
        public void ClearApplicationCache(string applicationDrawingNumber, ApplicationCacheType cacheType){
            // The indexer throws KeyNotFoundException for an unknown drawing number, before the
            // catching overload is reached.
            ApplicationInfo app = installedApplications[applicationDrawingNumber];
            ClearApplicationCache(app, cacheType);
        }
        
        /// <summary>
        /// Clears the application cache for the application identified by its drawing number.
        /// </summary>
        /// <param name="applicationDrawingNumber">
        /// A <see cref="System.String"/>
        /// </param>
        /// <param name="cacheType">
        /// A <see cref="ApplicationCacheType"/>
        /// </param>
        /// <param name="fileTimeOut">
        /// A <see cref="TimeSpan"/>
        /// </param>
        public void ClearApplicationCache(string applicationDrawingNumber, ApplicationCacheType cacheType, TimeSpan fileTimeOut){
            // Same lookup as the overload without a time-out; an unknown drawing number throws
            // here.
            ApplicationInfo app = installedApplications[applicationDrawingNumber];
            ClearApplicationCache(app, cacheType, fileTimeOut);
        }
        
        void ClearCacheData(ApplicationCacheType cacheType, ApplicationInfo application, TimeSpan? fileTimeOut){
            // Nothing happens when the resource folder is missing, even for the object cache,
            // which lives at ObjectPath.
            string cachePath = ContextService.Context.ResourcePath;
            bool cacheExists = System.IO.Directory.Exists(cachePath);
            if (!cacheExists)
                return;
            Predicate<string> filter = null;
            // Each type picks the root folder and a filter on folder paths. ALL runs the object
            // and multimedia passes for the same application through the catching overloads,
            // without the file time-out.
            switch (cacheType){
            case ApplicationCacheType.OBJECTS:
                cachePath = ContextService.Context.ObjectPath;
                filter = n => n.Contains(ResourceUtilities.OBJECTS_KEY);
                break;
            case ApplicationCacheType.MULTIMEDIA:
                cachePath = ContextService.Context.ResourcePath;
                filter = n => n.Contains(ResourceUtilities.MULTIMEDIA_KEY);
                break;
            case ApplicationCacheType.ALL:
                ClearApplicationCache(application, ApplicationCacheType.OBJECTS);
                ClearApplicationCache(application, ApplicationCacheType.MULTIMEDIA);
                return;
            }
            // With an application, the search moves to its work folder, and a folder's full path
            // must also contain the drawing number.
            if (application != null){
                cachePath = ResourceUtilities.GetWorkFolder(application);
                if (filter == null)
                    filter = n => true;
                Predicate<string> restrictToApplication = n => n.Contains(application.DrawingNumber);
                Predicate<string> baseFilter = filter;
                filter = (n) => restrictToApplication(n) && baseFilter(n);
            }
            System.IO.DirectoryInfo cacheFolder = new System.IO.DirectoryInfo(cachePath);
            // Only the top-level subfolders whose full path passes the filter are cleaned; files
            // directly in the root folder are not touched.
            List<DirectoryInfo> drawFolders = cacheFolder.GetDirectories().Where(fol => filter(fol.FullName)).ToList();
            foreach (DirectoryInfo folder in drawFolders){
                var cacheFiles = folder.GetFiles("*", SearchOption.AllDirectories);
                //Criteria used to delete not used objects) and old objects
                if (application != null){
                    string installationPath = ContextService.Context.InstallationPath;
                    List<string> appFilePaths = new List<string>();
                    // With an application, files in the chosen folders that no item of the
                    // application refers to are deleted. A file's path is compared after removing
                    // the installation path from it, so GetObjectResourcePath has to give paths in
                    // that same relative form for a file to be kept.
                    foreach (ApplicationItem item in application.Items){
                        string resource = ResourceUtilities.GetObjectResourcePath(application, item);
                        if (!appFilePaths.Contains(resource))
                            appFilePaths.Add(resource);
                    }
                    foreach (FileInfo fileToErase in cacheFiles){
                        string filePath = fileToErase.FullName.Replace(installationPath, "");
                        if (!appFilePaths.Contains(filePath))
                            fileToErase.Delete();
                    }
                }
                // With a time-out, the listing is taken again and files created at least that long
                // ago are deleted. For example, a 7-day time-out deletes a file created 8 days ago
                // and keeps one created yesterday.
                if (fileTimeOut != null){
                    cacheFiles = folder.GetFiles("*", SearchOption.AllDirectories);
                    foreach (FileInfo fileToErase in cacheFiles)
                        if (DateTime.Now - fileToErase.CreationTime >= (TimeSpan)fileTimeOut)
                            fileToErase.Delete();                    
                }
            }
        }

        /// <summary>
        /// Deletes the specified application.
        /// </summary>
        /// <param name="drawingNumber">The application drawing number.</param>
        public void DeleteApplication(string drawingNumber){
            // Under the lock, every installed entry with the drawing number is marked deleted but
            // stays in the dictionary. The work folder of the first entry is emptied by deleting
            // and recreating it. An unknown drawing number has no first entry and throws.
            lock (syncRoot){
                Debug.Log(MessageType.Service, "Deleting application | DN:{0}", drawingNumber);
                var toDelete = from app in ContextService.Context.ApplicationService.InstalledApplications.Values
                    where app.DrawingNumber == drawingNumber
                    select app;
                var app_wf = toDelete.FirstOrDefault().WorkFolder;
                foreach (var item in toDelete)
                    item.IsDeleted = true;
                if (Directory.Exists(app_wf))
                    Directory.Delete(app_wf, true);
                Directory.CreateDirectory(app_wf);

                // The foreground state changes only when the deleted application is the one the
                // context identifies. The current application is marked deleted, the context's
                // drawing number and the badge are cleared, and the landing callback gets the
                // large icon address, or a name built from this type when there is none.
                string identification = ContextService.Context.ApplicationIdentification;
                if (identification != drawingNumber)
                    return;
                CurrentApplication.IsDeleted = true;
                ContextService.Context.DrawingNumber = "";
                AMUtility.ClearNotificationBadge();
                string landingImage = "AMIconLarge_" + GetType().Name;
                if (CurrentApplication.LargeIconUrl != null)
                    landingImage = CurrentApplication.LargeIconUrl.ToString();
                if (ContextService.Context.OnApplicationLanding != null)
                    ContextService.Context.OnApplicationLanding(landingImage);
            }
        }
        #endregion
        
        #region updates
        /// <summary>
        /// Determines whether application updates are available for the known apps, invoking OnUpdateAvailable if true
        /// </summary>
        public void IsApplicationUpdateAvailable(){
            // Same as passing force false: only applications whose check is due are looked at.
            IsApplicationUpdateAvailable(false);
        }
        
        /// <summary>
        /// Is the application update available.
        /// </summary>
        /// <param name='force'>
        /// Force.
        /// </param>
        public void IsApplicationUpdateAvailable(bool force){
            Debug.Log(MessageType.Service, "Checking for update for {0} installed applications", installedApplications.Count);
            // An application is skipped when its drawing number equals the context's
            // identification and the context's drawing number matches that identification,
            // ignoring case. Both context values must be non-null, since Equals is called on them.
            var foregroundAppDN = ContextService.Context.ApplicationIdentification;
            var foregroundApp = ContextService.Context.DrawingNumber;
            foreach (ApplicationInfo app in installedApplications.Values){
                if (foregroundAppDN.Equals(app.DrawingNumber) && foregroundApp.Equals(ContextService.Context.ApplicationIdentification, StringComparison.InvariantCultureIgnoreCase))
                    continue;
                // A check is due once NextUpdateCheck plus the interval has passed. For example,
                // last check 10:00 with a 30-minute interval is due at 10:45 but not at 10:20,
                // unless force is set. NextUpdateCheck is then set to now, so it holds the time of
                // the last check.
                if (app.NextUpdateCheck.AddMilliseconds(app.NextUpdateCheckInterval.TotalMilliseconds) < DateTime.Now || force){
                    app.NextUpdateCheck = DateTime.Now; // check this app
                    app.CheckDeploymentInfo(); // force registration of active state for apps that where installed but never activated
                    if (app.IsDeleted)
                        continue;
                    if (app.Updating)
                        continue;
                    Debug.Log(MessageType.Service, "{0}", app.DrawingNumber);
                    try{
                        AMDeploymentInfo info = app.CheckDeploymentInfo();
                        if (info != null){
                            // serverUpdate is true when the server version is non-null, not 0 and
                            // differs from the local one, when the application has no drawing
                            // number but the server gives one, or when the hashes differ ignoring
                            // case. The update below needs a hash difference and a non-null
                            // version, so a version change with equal hashes does not start it.
                            bool serverUpdate = info.LocalVersion != info.Version && info.Version != null;
                            serverUpdate = serverUpdate && info.Version != "0";
                            serverUpdate = serverUpdate || (app.DrawingNumber == null && info.DrawingNumber != null);
                            bool mustUpdate = (info.HashValue.ToString().ToUpper() != info.LocalHashValue.ToString().ToUpper());
                            serverUpdate = serverUpdate || mustUpdate;
                            if (info.HashValue.ToString().ToUpper() != info.LocalHashValue.ToString().ToUpper())
                                Debug.Log(MessageType.Service,
                                    "{0} VS {1}",
                                    info.HashValue.ToString().ToUpper(),
                                    info.LocalHashValue.ToString().ToUpper());
                            if (serverUpdate && mustUpdate && info.Version != null){
                                ApplicationInfo updatedApp;
                                // The update runs synchronously inside the loop; afterwards the
                                // application's first-generation hash is recomputed from its
                                // current state.
                                ContextService.Context.ApplicationUpdateService.UpdateApplicationInfo(app, out updatedApp);
                                app.AmFirstGenerationHash = app.GetBaseHashGuid();
                            }
                        }
                    }catch (Exception ex){
                        // A failure on one application is logged, and the loop moves on to the
                        // next.
                        Debug.LogError(MessageType.Service, "{0}", ex.Message);
                    }
                }
            }
            // The applications file is written after every check, whether or not anything was
            // updated.
            SaveApplications();
        }
        
        /// <summary>
        /// Determines whether application updates are available for the known apps, invoking onUpdateAvailable if true
        /// </summary>
        /// <param name="onUpdateAvailable">
        /// A <see cref="Action"/>
        /// </param>
        public void IsApplicationUpdateAvailable(Action onUpdateAvailable){
            IsApplicationUpdateAvailable(onUpdateAvailable, false);
        }
        
        /// <summary>
        /// Determines whether an application update is available for the application supplied, invoking onUpdateAvailable if true
        /// </summary>
        /// <param name="onUpdateAvailable">
        /// A <see cref="Action"/>
        /// </param>
        /// <param name="force">
        /// A <see cref="System.Boolean"/>
        /// </param>
        public void IsApplicationUpdateAvailable(Action onUpdateAvailable, bool force){
            // This overload does not change NextUpdateCheck. The foreground application is
            // skipped.
            Debug.Log(MessageType.Service,"Checking for update for {0} installed applications", installedApplications.Count);
            // The foreground application is matched by the context's drawing number, ignoring
            // case; that value must not be null.
            string foregroundapp = ContextService.Context.DrawingNumber;
            foreach (ApplicationInfo app in installedApplications.Values){
                if (foregroundapp.Equals(app.DrawingNumber, StringComparison.InvariantCultureIgnoreCase))
                    continue;
                if (app.NextUpdateCheck.AddMilliseconds(app.NextUpdateCheckInterval.TotalMilliseconds) < DateTime.Now || force){
                    var info = app.CheckDeploymentInfo();
                    if (info != null){
                        bool serverUpdate = info.LocalVersion != info.Version && info.Version != null;
                        bool mustUpdate = info.HashValue.ToString().ToUpper() != info.LocalHashValue.ToString().ToUpper();
                        serverUpdate = serverUpdate || mustUpdate;
                        // onUpdateAvailable is called once for each application with an update, so
                        // it can run several times in one check. Unlike the other overload, a
                        // server version of 0 also counts here.
                        if (serverUpdate && onUpdateAvailable != null)
                            onUpdateAvailable();
                    }
                }
            }
        }
        #endregion
        
        #region Load Application
        
        /// <summary>
        /// Loads the application.
        /// </summary>
        /// <param name='structure'>
        /// Structure.
        /// </param>
        /// <param name='current'>
        /// Current.
        /// </param>
        /// <param name='loaded'>
        /// Loaded.
        /// </param>
        /// <param name='progress'>
        /// Progress.
        /// </param>
        public void LoadApplication(DataSet structure, ApplicationInfo current, out ApplicationInfo loaded, ProgressCallback progress){
            // Copies the rows of structure into a set shaped like the application's runtime data,
            // writes that set with its schema to the temp XML file in the work folder, and
            // disposes it. The application object is changed by ProcessCustomUpdates, custom
            // property assignment and the Move steps. loaded is the same instance as current.
            var gate = new Db3Gateway();
            loaded = null;
            var workFolder = ResourceUtilities.GetWorkFolder(current);
            var tempDBPath = UpdateFileNames.sqlliteTemporalLoadDB + UpdateFileNames.sqlliteExtension;
            if (!Directory.Exists(workFolder))
                Directory.CreateDirectory(workFolder);
            // Without runtime data yet, the package's structure gives the tables.
            DataSet dsData = current.RuntimeData != null ? current.RuntimeData.Clone() : structure.Clone();
            Debug.Log(MessageType.Service, "Rebuilding app data from update package");
            foreach (DataTable table in structure.Tables){
                Debug.Log(MessageType.Service, "Rebuilding {0}", table.TableName);
                // A table that the runtime schema lacks is added with the package's schema. Each
                // table is emptied before copying, so rows from an earlier load do not remain.
                if (!dsData.Tables.Contains(table.TableName))
                    dsData.Tables.Add(table.Clone());
                dsData.Tables[table.TableName].Rows.Clear();
                foreach (DataRow row in table.Rows){
                    var dataRow = dsData.Tables[table.TableName].NewRow();
                    // Values are copied by column name; a package column that the target table
                    // lacks throws.
                    foreach (DataColumn column in table.Columns)
                        dataRow[column.ColumnName] = row[column.ColumnName];
                    dsData.Tables[table.TableName].Rows.Add(dataRow);
                }
            }
            // AcceptChanges marks the copied rows as unchanged before the set is written.
            dsData.AcceptChanges();
            
            // take the custom information
            current.ProcessCustomUpdates();

            Debug.Log(MessageType.Service, "Finalizing object store");
            // The temporary database is set on this gateway and in the static
            // Db3StoreService.baseName, so later store calls use it too; ClearFirestTable then
            // runs on it.
            gate.SetBaseName(tempDBPath, workFolder);
            Db3StoreService.baseName = tempDBPath;
            gate.ClearFirestTable();
                                            
            // Assign properties to the object.
            Debug.Log(MessageType.Service, "Setting application properties");
            // MoveWebservices reads current.UpdateData, so that has to be set before this call;
            // UpdateApplicationInfo sets it just before loading.
            AssignCustomProperties(current, current.Properties);
            MoveLockContentWidgets(current);
            MoveServiceProviders(current);
            MoveWebservices(current);
            MoveCustomWidgets(current);
            Debug.Log(MessageType.Service, "Started {0}", current.DrawingNumber);
            loaded = current;
            // The file is named amSerializadoTemp inside the work folder and is written after the
            // Move steps finished.
            dsData.WriteXml(Path.Combine(ResourceUtilities.GetWorkFolder(current), UpdateFileNames.amSerializadoTemp), XmlWriteMode.WriteSchema);
            dsData.Clear();
            dsData.Dispose();
            Debug.Log(MessageType.Service, "Completed {0}", loaded.DrawingNumber);
        }
        
        /// <summary>
        /// Loads the applications.
        /// </summary>
        public void LoadApplications(){
            try{
                // Decides the start-up state from the installation folder, the applications file,
                // the CMS registration flag and a cached dn.xml. An unregistered device only
                // triggers the registration callback. With folder and file present, the saved
                // applications are loaded; with the folder but no file, the installation is wiped
                // only when dn.xml exists or in local development; with no folder, it is created.
                bool installationExists = System.IO.Directory.Exists(ContextService.Context.InstallationPath);
                bool installedAppsFile = System.IO.File.Exists(ContextService.Context.ApplicationsFilePath);
                bool registeredInCMS = ContextService.Context.ClientPhoneRegisteredStatus.HasFlag(ClientPhoneRegisteredStatus.REGISTERED);
                bool drawingNumberCache = System.IO.File.Exists(ContextService.Context.InstallationPath + "dn.xml");
                bool drawingNumberOverride = string.IsNullOrEmpty(ContextService.Context.DrawingNumberOverride) == false;
                bool drawingNumber = string.IsNullOrEmpty(ContextService.Context.DrawingNumber) == false;
                // A missing security key makes the context secure the environment before anything
                // else runs.
                if (ContextService.Context.SecurityKey == null)
                    ContextService.Context.SecureEnvironment();
                if (!registeredInCMS){
                    ContextService.Context.OnCmsNeedsRegistration();
                    return;
                }
                //If we are local development and have a drawing number, delete the old installation.
                bool isLocalDevelopment = ContextService.Context.PelvedorLevel.Equals(PelvedorLevels.LOCALHOST) 
                            && ContextService.Context.ClientIdentification.Equals(AM_variables.IOS_CODE)
                            || ContextService.Context.PelvedorLevel.Equals(PelvedorLevels.DEV) 
                            && ContextService.Context.ClientIdentification.Equals(AM_variables.ANDROID_TABLET_CODE);
                //Load Cached Applications
                List<ApplicationInfo> apps = new List<ApplicationInfo>();
                if (installationExists){
                    Debug.Log(MessageType.Service, "Installation exists");
                    if (installedAppsFile){
                        Debug.Log(MessageType.Service, "Installation file exists");
                        apps = LoadAppsFromFile();
                        // Items are sorted right after loading, so their order follows
                        // OrderComparer.
                        foreach (ApplicationInfo app in apps)
                            app.Items?.Sort(TheOrderComparer ?? (TheOrderComparer = new OrderComparer()));
                        if (apps != null){
                            foreach (var app in apps){
                                // An application already in the dictionary is kept and the file's
                                // copy is dropped, so the first entry for a drawing number wins.
                                if (installedApplications.ContainsKey(app.DrawingNumber))
                                    continue;
                                installedApplications.Add(app.DrawingNumber, app);
                                MoveLockContentWidgets(app);
                            }
                            // The iOS backup flag for the installation folder is set to false,
                            // then OnUpdateFinished is called with null; an unset callback is
                            // replaced by one that does nothing.
                            var onUpdate = ContextService.Context.OnUpdateFinished ?? ((dn) =>{});
                            ResourceUtilities.UpdateIOSBackupFlag(ContextService.Context.InstallationPath, false);
                            onUpdate(null);
                            
                        }else{
                            installedApplications.Clear();
                            Debug.Log(MessageType.Service, "void installation discard old data");
                        }
                        return;
                    }else{
                        // isLocalDevelopment is localhost with the iOS client code, or dev with
                        // the Android tablet code, because && binds tighter than ||.
                        if (drawingNumberCache || isLocalDevelopment){
                            try{
                                Debug.Log(MessageType.Service, "Cleaning installation...");
                                //clean installation
                                DirectoryInfo dir = new DirectoryInfo(ContextService.Context.InstallationPath);
                                // Everything in the installation folder is deleted except entries
                                // whose name contains apps.db3 in any case. A failure stops the
                                // method before the drawing number is cleared.
                                foreach (DirectoryInfo folderChild in dir.GetDirectories())
                                    if (folderChild.Name != ".." && !folderChild.Name.ToLower().Contains("apps.db3"))
                                        Directory.Delete(folderChild.FullName, true);
                                foreach (FileInfo fileInDir in dir.GetFiles())
                                    if (!fileInDir.Name.ToLower().Contains("apps.db3"))
                                        File.Delete(fileInDir.FullName);
                                installedApplications.Clear();
                                Debug.Log(MessageType.Service, "Installation is now clean.");
                            }catch (Exception ex){
                                Debug.LogError(MessageType.Service, "Could not properly clean installation.\r\n" + ex.Message);
                                return;
                            }
                            ContextService.Context.DrawingNumber = "";
                        }else{
                            Debug.Log(MessageType.Service, "Application files don't exist.");
                            return;
                        }
                    }
                }else{
                    Debug.Log(MessageType.Service, "Installation not detected");
                    // A cached dn.xml together with an override clears the context's drawing
                    // number before the main folder is created.
                    if (drawingNumberCache && drawingNumberOverride)
                        ContextService.Context.DrawingNumber = "";
                    Debug.Log(MessageType.Service, "Creating main folder");
                    Directory.CreateDirectory(ContextService.Context.InstallationPath);
                }
            }catch (Exception ex){
                Debug.LogError(MessageType.Service, "Could not return installation to a known state.\r\n{0}", ex.StackTrace);
            }
        }

        /// <summary>
        /// The applications saved in the applications file; an empty list when the file is missing.
        /// </summary>
        List<ApplicationInfo> LoadAppsFromFile(){
            // A file holding another list type, or broken XML, makes Deserialize throw;
            // LoadApplications logs that with the stack trace.
            string path = ContextService.Context.ApplicationsFilePath;
            if (!File.Exists(path))
                return new List<ApplicationInfo>();
            using (var stream = File.OpenRead(path))
                return (List<ApplicationInfo>)serializer.Deserialize(stream);
        }

        /// <summary>
        /// Writes the installed applications, deleted ones included, to the applications file.
        /// </summary>
        void SaveApplications(){
            // The dictionary is copied under the lock and the file is written outside it, so the
            // lock is not held during the disk write. File.Create replaces the whole file.
            List<ApplicationInfo> apps;
            lock (syncRoot)
                apps = new List<ApplicationInfo>(installedApplications.Values);
            Directory.CreateDirectory(ContextService.Context.InstallationPath);
            using (var stream = File.Create(ContextService.Context.ApplicationsFilePath))
                serializer.Serialize(stream, apps);
        }

        #endregion
        
        
        #region Synchronization Controls
        readonly ICMSDataService cmsDataService;
        /// <summary>
        /// Keyed by drawing number; deleted applications stay in it with IsDeleted set and are
        /// saved with the rest.
        /// </summary>
        readonly Dictionary<string, ApplicationInfo> installedApplications = new Dictionary<string, ApplicationInfo>();
        readonly XmlSerializer serializer;
        readonly object syncRoot;
        
        /// <summary>
        /// Performs a synchronized operation.
        /// </summary>
        /// <param name='operation'>
        /// The operation Delegate.
        /// </param>
        public void PerformSynchronizedOperation(Action<IApplicationService> operation){
            // Monitor locks are re-entrant, so operation may call members that lock syncRoot
            // again, such as FindLatestPublishedApplicationInfo, without blocking itself.
            lock (syncRoot){
                operation(this);
            }
        }
        #endregion

        partial class OrderComparer : IComparer<ApplicationItem>{
            /// <summary>
            /// By Order, items without an order last; then by caption.
            /// </summary>
            public int Compare(ApplicationItem x, ApplicationItem y){
                // Null items sort after all others, and a missing Order counts as int.MaxValue.
                // For example, orders 2, none and 1 sort as 1, 2, none. Equal orders fall back to
                // an ordinal caption compare, where B comes before a.
                if (x == y)
                    return 0;
                if (x == null)
                    return 1;
                if (y == null)
                    return -1;
                int result = (x.Order ?? int.MaxValue).CompareTo(y.Order ?? int.MaxValue);
                return result != 0 ? result : string.Compare(x.Caption, y.Caption, StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Per address, the UTC time of the last MarkAsUpdated call; locked on itself, apart from
        /// syncRoot.
        /// </summary>
        readonly Dictionary<string, DateTime> updated = new Dictionary<string, DateTime>();

        /// <summary>
        /// Notes the time (UTC) at which the data of the address was fetched again.
        /// </summary>
        public void MarkAsUpdated(string url){
            if (url == null)
                return;
            lock (updated){
                // A second mark for the same address overwrites the time; a null address was
                // ignored above.
                updated[url] = DateTime.UtcNow;
            }
        }

        public IEnumerable<T> GetApplications<T>() where T : ApplicationInfo
        {
            // Returns a list snapshot of the installed applications of type T, deleted ones
            // included, read without taking syncRoot.
            return InstalledApplications.Values.OfType<T>().ToList();
        }

        public event EventHandler ApplicationUserDidUpdate;

        /// <summary>
        /// The user being registered, kept from the registration form for its confirmation.
        /// </summary>
        public ApplicationUser NewUser { get; set; }

        /// <summary>
        /// The signed-in user (a device without one: the null user).
        /// </summary>
        public IEnumerable<CampaignCMSListContent> GetChildContent(Guid pageId, object state){
            // Looks the page up by Id among the context application's items and returns its CMS
            // child objects that are CampaignCMSListContent; an unknown page gives an empty
            // sequence.
            var page = (ContextService.Context.Application.ApplicationItems).FirstOrDefault(item => item.Id == pageId);
            return page == null ? Enumerable.Empty<CampaignCMSListContent>() : page.Source.CMSChildObjects.OfType<CampaignCMSListContent>().ToList();
        }

        public void InvalidateAllCaches(string environment){
            // Only records the environment key as updated now.
            MarkAsUpdated(environment);
        }

        public System.Threading.Tasks.Task<bool> UpdateRegisteredUser(ApplicationUser user){
            return System.Threading.Tasks.Task.Run(() => {
                // A signed-out user loads the card with a null address. Without a card the task
                // gives false and the user is unchanged; otherwise the coupons are copied and
                // marked dirty, and the points go into a new CustomerInfo.
                var card = Pelvedor.Widgets.CCCardView.LoadCard(user.IsLoggedIn ? user.Email : null);
                if (card == null)
                    return false;
                user.Coupons = card.Coupons;
                user.CouponsAreDirty = true;
                user.CustomerInfo = new CustomerInfo { TotalPoints = card.Points };
                return true;
            });
        }

        /// <summary>
        /// Never null: without a signed-in user, the null user from CreateNull is returned.
        /// </summary>
        public ApplicationUser CurrentUser { get { return ContextService.Context.GetCurrentUser() ?? ApplicationUser.CreateNull(); } }

        /// <summary>
        /// Posts the new user's registration (e-mail, name, password, phone, account type) to the
        /// backend's RegisterUser, which mails the confirmation code; a refusal goes to the error
        /// handler (status, title, the backend's message) and gives false.
        /// </summary>
        public bool ValidateRegisterInfo(ApplicationUser user, Action<int, string, string> errorHandler){
            // The body is form-encoded: each value is escaped and a null becomes empty, so a value
            // a+b is sent as a%2Bb.
            var result = PostToPortal("RegisterUser", "Email=" + Uri.EscapeDataString(user.Email ?? string.Empty) + "&FullName=" + Uri.EscapeDataString(user.FullName ?? string.Empty)
                + "&Password=" + Uri.EscapeDataString(user.NewPassword ?? string.Empty) + "&Phone=" + Uri.EscapeDataString(user.Phone ?? string.Empty) + "&AccountType=" + Uri.EscapeDataString(user.AccountType ?? string.Empty));
            // Only status 200 counts as success; any other status, such as 201, goes to the error
            // handler.
            if (result.StatusCode == 200)
                return true;
            if (errorHandler != null)
                errorHandler(result.StatusCode, "Registration", result.Result ?? (result.Error != null ? result.Error.Message : null));
            return false;
        }

        /// <summary>
        /// Asks the backend for an account of the type for the address in the tenant's application;
        /// true when it took the request.
        /// </summary>
        public System.Threading.Tasks.Task<bool> RequestInformationForAccountType(string email, string accountType, Guid tenantId){
            // The tenant Guid is appended in its default hyphenated form without escaping.
            return System.Threading.Tasks.Task.Run(() => PostToPortal("RequestInformationForAccountType", "Email=" + Uri.EscapeDataString(email ?? string.Empty) + "&AccountType=" + Uri.EscapeDataString(accountType ?? string.Empty) + "&TenantId=" + tenantId).StatusCode == 200);
        }

        /// <summary>
        /// Posts the new user's e-mail and the code to the backend's ConfirmRegisterNewUser; true
        /// when it accepts the code.
        /// </summary>
        public System.Threading.Tasks.Task<bool> ConfirmRegisterNewUser(string confirmationCode){
            // The e-mail is read before the task starts, so a later change of NewUser does not
            // affect this call; without NewUser, an empty e-mail is sent.
            var email = NewUser == null ? null : NewUser.Email;
            return System.Threading.Tasks.Task.Run(() => PostToPortal("ConfirmRegisterNewUser", "Email=" + Uri.EscapeDataString(email ?? string.Empty) + "&Code=" + Uri.EscapeDataString(confirmationCode ?? string.Empty)).StatusCode == 200);
        }

        /// <summary>
        /// Signs in through the account service; the current user when it succeeds.
        /// </summary>
        public System.Threading.Tasks.Task<ApplicationUser> LoginExistingUser(string email, string password){
            return System.Threading.Tasks.Task.Run(() => {
                // Any login result other than Success gives null.
                var result = IoC.ServiceLocator.Get<IApplicationUserAccountService>().Login(email, password);
                return result == Pelvedor.Environment.LoginResult.Success ? ContextService.Context.GetCurrentUser() : null;
            });
        }

        public void RaiseApplicationUserDidUpdate(){
            // The handler is copied first, so the null check and the call see the same delegate
            // even if a listener is removed in between.
            var handler = ApplicationUserDidUpdate;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Asks the backend to mail a new confirmation code to the address; true when it did.
        /// </summary>
        public bool RequestConfirmationCode(string email){
            // Runs on the calling thread, unlike the Task-returning account calls.
            return PostToPortal("RequestConfirmationCode", "Email=" + Uri.EscapeDataString(email ?? string.Empty)).StatusCode == 200;
        }

        static ExternalWebCallResult PostToPortal(string call, string body){
            // The call name is appended directly to PortalUrl with no separator added. The result
            // of Execute is returned as is, and callers read its StatusCode.
            var request = new ExternalWebCall(LaunchHelper.PortalUrl + call, Pelvedor.Environment.DataProviderMethod.POST) {
                Body = body
            };
            return IoC.ServiceLocator.Get<IWebWorkerService>().Execute(request);
        }

        public System.Threading.Tasks.Task UpdateAttachment(Guid messageId, bool force, bool as_thumbnail = false){
            // Attachments are cached in the Attachments folder under the message id, with
            // _thumbnail added for the thumbnail. Without force, an existing file is kept and a
            // completed task is returned; otherwise the download replaces it.
            var folder = Path.Combine(ContextService.Context.CacheLocation, "Attachments");
            var file = Path.Combine(folder, messageId + (as_thumbnail ? "_thumbnail" : string.Empty));
            if (!force && File.Exists(file))
                return System.Threading.Tasks.Task.FromResult(0);
            return System.Threading.Tasks.Task.Run(() => {
                using (var client = new System.Net.WebClient()) {
                    // The folder is created only after the download succeeds; a failed download
                    // faults the task and writes nothing.
                    var data = client.DownloadData(LaunchHelper.PortalUrl + "ImageDownload?id=" + messageId + (as_thumbnail ? "&thumbnail=true" : string.Empty));
                    Directory.CreateDirectory(folder);
                    File.WriteAllBytes(file, data);
                }
            });
        }

        /// <summary>
        /// Saves the user's name, email address and phone number as the signed-in user's: with the
        /// Remote strategy through the account service, which keeps what the backend answers; then
        /// tells the observers of ApplicationContext.ApplicationUserDidUpdateNotification.
        /// </summary>
        public async System.Threading.Tasks.Task<ApplicationUserUpdateResult> CreateUpdateLocalApplicationUserAsync(DataStrategy strategy, DataModel.ApplicationUser applicationUser, bool showLoadingIndicator)
        {
            // Without a signed-in user, the result is Failed before any progress indicator is
            // shown.
            var current = ContextService.Context.ApplicationUser;
            if (current == null)
                return new ApplicationUserUpdateResult { Status = Environment.LoginResult.Failed };
            if (showLoadingIndicator)
                UserMessage.RunProgress("Saving...", UserMessage.MaskType.Clear, 0);
            if (strategy == DataStrategy.Remote)
            {
                // Remote saves through the account service on a worker thread. A refusal returns
                // Failed without posting the notification and without changing the local user
                // here.
                var saved = await System.Threading.Tasks.Task.Run(() => IoC.ServiceLocator.Get<IApplicationUserAccountService>().UpdateUserProfile(applicationUser.FullName, applicationUser.EmailAddress, applicationUser.PhoneNumber));
                if (!saved)
                    return new ApplicationUserUpdateResult { Status = Environment.LoginResult.Failed };
            }
            else
            {
                // Any other strategy copies the three fields onto the local user directly.
                current.FullName = applicationUser.FullName;
                current.EmailAddress = applicationUser.EmailAddress;
                current.PhoneNumber = applicationUser.PhoneNumber;
            }
            // Both successful paths post the notification with no sender object.
            Foundation.NSNotificationCenter.DefaultCenter.PostNotificationName(ApplicationContext.ApplicationUserDidUpdateNotification, null);
            return new ApplicationUserUpdateResult { Status = Environment.LoginResult.Success };
        }

        /// <summary>
        /// One queue per service instance, created under the applicationservice.events name.
        /// </summary>
        readonly EventQueue eventQueue = new EventQueue("applicationservice.events");

        public EventQueue EventQueue{
            get { return eventQueue; }
        }

        /// <summary>
        /// The application service registered with the service locator.
        /// </summary>
        internal static IApplicationService Instance{
            // Resolved on every access, so it returns whatever instance is registered at that
            // moment, not necessarily this one.
            get { return Pelvedor.IoC.ServiceLocator.Get<IApplicationService>(); }
        }

        /// <summary>
        /// Created with the service and kept for its lifetime.
        /// </summary>
        readonly RootNavigation root = new RootNavigation();

        /// <summary>
        /// The app's root screen and its trail.
        /// </summary>
        public RootNavigation Root { get { return root; } }
    }
}
