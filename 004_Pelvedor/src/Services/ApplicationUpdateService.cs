/*
 * Fetches and installs update packages for installed applications. CheckForUpdate downloads a
 * package for a drawing number into the work folder and reports which tables carry rows.
 * UpdateApplicationInfo then takes the pending package and keeps its server rows. It records the
 * package's tags, writes a filtered copy to the temp file and an encrypted server copy, and clears
 * old content. Finally it loads the rows for this drawing number through the application service
 * and copies the version, addresses and flags to the application and the context. The static
 * drawing number and the 12-hour deletion stamp are shared by all instances, and
 * ContextService.Context supplies the addresses, paths and the cancellation flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Foundation;

using Pelvedor.Securing;
using Pelvedor.Services;
using Pelvedor.Resources;
using Pelvedor.Services.REST;
using Pelvedor.Services.REST.Pelvedor;
using Pelvedor.DataModel;

namespace Pelvedor.Services {
    [Foundation.Preserve(AllMembers = true)]
    partial class ApplicationUpdateService : IApplicationUpdateService {
        /// <summary>
        /// Taken from the context whenever CheckForUpdate or UpdateApplicationInfo finds it null.
        /// </summary>
        private IApplicationService applicationService;
        IPelvedorService client;
        string processing;
        
        /// <summary>
        /// Sets the client.
        /// </summary>
        /// <value>The client.</value>
        public virtual IPelvedorService Client {
            get {
                return client;
            }
            set {
                // A null client is logged as an error but still stored; CheckForUpdate then falls
                // back to the context's update address.
                if (value == null)
                    Debug.LogError(MessageType.Service, "ApplicationUpdateService client set to null!");
                client = value;
            }
        }

        string Processing {
            set {
                processing = value;
            }
        }
        
        public ApplicationUpdateService() {
        }

        /// <summary>
        /// The application whose update runs now; old content of the work folders is deleted at
        /// most once every 12 hours.
        /// </summary>
        static string currentWorkingAppDrawingNumber;
        /// <summary>
        /// Static, so the 12-hour gate applies across every application and instance in the
        /// process; MinValue lets the first update delete.
        /// </summary>
        static DateTime lastDeletedUpdateContent = DateTime.MinValue;

        /// <summary>
        /// Stops the running check: the package it downloads is dropped and CheckForUpdate ends
        /// with an OperationCanceledException.
        /// </summary>
        public void CancelUpdate() {
            Debug.Log(MessageType.AMUpdate, "Update cancelled | DN:{0}", currentWorkingAppDrawingNumber);
            // Only sets the shared flag. CheckForUpdate looks at it after its download has
            // finished, and UpdateApplicationInfo resets it.
            ContextService.Context.AppPelveDorRequestCancellation = true;
        }

        /// <summary>
        /// Downloads the update package of the installed application from the deployment server
        /// (the client's address, else the context's update address, followed by the drawing
        /// number) into its work folder, where UpdateApplicationInfo installs it. Without a server
        /// address a package already waiting there is used. The result names the tables of the
        /// package that carry rows; it is empty when the package has the version and hash of the
        /// installed application, unless forceFullUpdate is set, or when there is no package.
        /// </summary>
        public List<string> CheckForUpdate(string drawingNumber, ProgressCallback progressCallback = null, bool forceFullUpdate = false) {
            var updates = new List<string>();
            // Clearing the flag at the start means a cancel requested before this call has no
            // effect on it.
            ContextService.Context.AppPelveDorRequestCancellation = false;
            ApplicationInfo app = null;
            if (applicationService == null)
                applicationService = ContextService.Context.ApplicationService;
            if (drawingNumber != null && applicationService != null)
                applicationService.PerformSynchronizedOperation(service => service.InstalledApplications.TryGetValue(drawingNumber, out app));
            if (app == null) {
                Debug.LogError(MessageType.AMUpdate, "No installed application {0} to update", drawingNumber);
                return updates;
            }
            currentWorkingAppDrawingNumber = drawingNumber;
            Processing = drawingNumber;
            // A client with a non-blank Url takes precedence over the context's update address.
            var server = client != null && !string.IsNullOrWhiteSpace(client.Url) ? client.Url : ContextService.Context.UpdateUrl;
            if (!string.IsNullOrWhiteSpace(server)) {
                // Trailing slashes are trimmed and the drawing number is escaped: server S/ and
                // drawing number A 1 give S/A%201.
                var address = server.TrimEnd('/') + "/" + Uri.EscapeDataString(drawingNumber);
                Debug.Log(MessageType.AMUpdate, "Checking for update at {0}", address);
                if (progressCallback != null)
                    progressCallback(0, address);
                byte[] package;
                var request = System.Net.WebRequest.Create(address);
                // The boot loader time-out is read as minutes, as in GetUpdate of the deployment
                // service.
                request.Timeout = (int)TimeSpan.FromMinutes(AM_variables.timeOutBootLoader).TotalMilliseconds;
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var data = new MemoryStream()) {
                    stream.CopyTo(data);
                    package = data.ToArray();
                }
                // Cancellation is checked only after the whole package has arrived; the download
                // itself is not interrupted.
                if (ContextService.Context.AppPelveDorRequestCancellation)
                    throw new OperationCanceledException("The update check of " + drawingNumber + " was cancelled");
                // An empty response ends the check with no updates, without looking at a package
                // already in the folder.
                if (package.Length == 0)
                    return updates;
                Directory.CreateDirectory(app.WorkFolder);
                // The downloaded bytes replace any earlier package of the same name in the work
                // folder.
                File.WriteAllBytes(Path.Combine(app.WorkFolder, AMEncryptedDataSet.FileName), package);
            }
            AMEncryptedDataSet update;
            if (!AMEncryptedDataSet.UpdatePending(app, out update) || update == null)
                return updates;
            var info = new AMDeploymentInfo(update.DataSet);
            // Up to date means the package version equals the installed version as text and the
            // package hash equals AmFirstGenerationHash. The package is then removed and the
            // result is empty, unless forceFullUpdate lists its tables as for a new version.
            bool same = info.Version == app.Version.ToString() && info.HashValue == app.AmFirstGenerationHash;
            if (same && !forceFullUpdate) {
                Debug.Log(MessageType.AMUpdate, "{0} is up to date (version {1})", drawingNumber, info.Version);
                update.Remove();
            } else {
                // For example, a package with tables a (3 rows), b (0 rows) and c (1 row) gives a
                // and c.
                foreach (DataTable table in update.DataSet.Tables)
                    if (table.Rows.Count > 0)
                        updates.Add(table.TableName);
            }
            if (progressCallback != null)
                progressCallback(100, string.Join(", ", updates));
            Processing = null;
            return updates;
        }

        /// <summary>
        /// Merges the content updates into the content data of the application; the result is
        /// the number of rows merged.
        /// </summary>
        public int MergeContent(DataSet dsContentUpdates, ApplicationInfo app) {
            // A missing content set is created first, so the first merge copies every table in.
            if (app.contentData == null)
                app.contentData = new DataSet();
            return MergeDataSet(app.contentData, dsContentUpdates);
        }

        /// <summary>
        /// Merges every table of the updates into the source: a table the source lacks is added,
        /// rows with a known primary key replace theirs, others are appended. The result is the
        /// number of rows merged.
        /// </summary>
        public int MergeDataSet(DataSet dsSource, DataSet dsUpdates) {
            if (dsSource == null || dsUpdates == null)
                return 0;
            int merged = 0;
            foreach (DataTable table in dsUpdates.Tables) {
                // Merge with preserveChanges false lets incoming values replace those of rows
                // matched by primary key, and MissingSchemaAction.Add adds columns that the source
                // lacks. The count adds every update row, matched or not: tables of 2, 0 and 5
                // rows give 7.
                if (dsSource.Tables.Contains(table.TableName))
                    dsSource.Tables[table.TableName].Merge(table, false, MissingSchemaAction.Add);
                else
                    dsSource.Tables.Add(table.Copy());
                merged += table.Rows.Count;
            }
            return merged;
        }

        /// <summary>
        /// Drops the rows of the update that belong to another application: in tables with a
        /// work-folder column a row stays when that column holds the drawing number, is empty or
        /// is 0. fullData tells whether nothing was dropped.
        /// </summary>
        static void LimitDataSet(string drawingNumber, DataSet dsUpdate, ref bool fullData) {
            // For example, drawing number A1 with rows holding A1, B2, 0, empty and null keeps all
            // but B2, and fullData becomes false. Tables without the column are left whole. Select
            // returns an array, so removing rows inside the loop is allowed.
            fullData = true;
            foreach (DataTable table in dsUpdate.Tables) {
                if (!table.Columns.Contains(UpdateFileNames.xmlmexportacion_WorkFolder))
                    continue;
                foreach (var row in table.Select().Where(r => !r.IsNull(UpdateFileNames.xmlmexportacion_WorkFolder))) {
                    var folder = row[UpdateFileNames.xmlmexportacion_WorkFolder].ToString();
                    if (folder != drawingNumber && folder != "0" && folder != string.Empty) {
                        table.Rows.Remove(row);
                        fullData = false;
                    }
                }
            }
        }

        /// <summary>
        /// Whether the work folder may be emptied: it must lie inside the installation folder.
        /// </summary>
        static bool ValidateUpdatablePath(string workFolder) {
            // A blank path is never updatable.
            return !string.IsNullOrWhiteSpace(workFolder)
                && IsPathInsideFolder(workFolder, ContextService.Context.InstallationPath);
        }

        private static bool IsPathInsideFolder(string path, string folder) {
            try {
                // A separator is appended, so a sibling such as inst2 does not count as inside
                // inst. The comparison is ordinal, so letter case must match. An empty folder
                // means the current directory, and any path error gives false.
                var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var full = Path.GetFullPath(path);
                return full.StartsWith(root, StringComparison.Ordinal);
            } catch (Exception) {
                return false;
            }
        }
        
        /// <summary>
        /// Adds the order-validation entry to the log, then upper-cases the server hash of every
        /// definition row when the column exists; a null table is only logged.
        /// </summary>
        static void ValidateApplicationState(List<string> updateLog, DataTable dtApplicationInfo) {
            updateLog.Add(UpdateLog.OrderValidation);
            Debug.Log(MessageType.Service, "Validating application state");
            if (dtApplicationInfo != null) {
                Debug.Log(MessageType.Service, "{0} definition rows",dtApplicationInfo.Rows.Count);
                if (dtApplicationInfo.Columns.Contains(deployinformation.appsServerHashValue))
                    foreach (DataRow row in dtApplicationInfo.Rows)
                        row[deployinformation.appsServerHashValue] = row[deployinformation.appsServerHashValue].ToString().ToUpper();
            } else
                Debug.LogError(MessageType.Service, "application_info is null");
        }

        /// <summary>
        /// Updateapplicationinfos the specified apptoupdate and appnew.
        /// </summary>
        /// <returns>The update application results.</returns>
        /// <param name="appIn">App to update.</param>
        /// <param name="appOut">App new.</param>
        public void UpdateApplicationInfo(ApplicationInfo appIn, out ApplicationInfo appOut) {
            // Installs the pending package of appIn. appOut is null when no package is pending,
            // when the package lacks content, or when any step throws; it is appIn itself after a
            // quick work-folder update or a full install. Updating is set for the run and reset in
            // finally, which also writes the update log to the work folder on every path.
            appOut = null;
            Debug.Log(MessageType.Service, "Starting Application update | DN:{0} SWF:{1}", appIn.DrawingNumber, appIn.Version);
            appIn.Updating = true;
            DateTime applicationStart = DateTime.Now;
            string drawingNumber = appIn.DrawingNumber;
            string workFolder = ResourceUtilities.GetWorkFolder(appIn);
            // The log file lives in the work folder; updateLog gathers the steps reached, and
            // finally writes them between the Console and Fin entries.
            var logfile = Path.Combine(workFolder, UpdateLog.LogFile);
            List<string>stats = new List<string> {  };
            var updateLog = new List<string>(new[] { UpdateLog.Init });
            bool halt = false;
            bool fullData = false;
            try {
                if (!Directory.Exists(appIn.WorkFolder))
                    Directory.CreateDirectory(appIn.WorkFolder);
                
                AMEncryptedDataSet update = null;
                var applicationRequiresUpdate = AMEncryptedDataSet.UpdatePending(appIn, out update);
                stats.Add("Must Update: " + applicationRequiresUpdate);
                Debug.Log(MessageType.Service, "Installed SW  Version{0} | DN:{1}", appIn.Version, appIn.DrawingNumber);
                Debug.Log(MessageType.Service, "Server Hash      Value{0} | DN:{1}", ContextService.Context.UpdateUrl, appIn.DrawingNumber);
                
                if (applicationRequiresUpdate && update == null)
                {
                    Debug.LogError(MessageType.Service, "Applicationo requires updated but no content is available");
                    return;
                }
                if (applicationRequiresUpdate) {
                    DataSet dsUpdate = update.DataSet;
                    DataSet dsCurrentStructure = null;
                    int contentChanges = 0;
                    // Rows with IS_CLIENT null or 0 are server rows and are counted; rows with
                    // IS_CLIENT above 0 are client rows and are removed from the package.
                    if (dsUpdate.Tables.Contains(amserializado.TableName)) {
                        var serverupdate = dsUpdate.Tables[amserializado.TableName].Select("IS_CLIENT IS NULL OR IS_CLIENT = 0");
                        var clientupdate = dsUpdate.Tables[amserializado.TableName].Select("IS_CLIENT IS NOT NULL AND IS_CLIENT > 0");
                        
                        if (serverupdate != null && clientupdate != null) {
                            contentChanges = serverupdate.Length;
                            Debug.Log(MessageType.Service, "Server update changes {0} | Client update changes {1}", contentChanges, clientupdate.Length);
                            foreach (var client in clientupdate)
                                dsUpdate.Tables[amserializado.TableName].Rows.Remove(client);
                        }
                    }
                    
                    // The last deployment row supplies the two stamps and the tag columns; both
                    // stamps must parse as unsigned numbers, or the update fails into the catch.
                    var versionserializado = dsUpdate.Tables[AMDeploymentInfo.TableName].Rows[dsUpdate.Tables[AMDeploymentInfo.TableName].Rows.Count - 1];
                    ulong[] serverTimestamps = new ulong[] { 
                            ulong.Parse(versionserializado[deployinformation.appsServerStatusStamp].ToString()), 
                            ulong.Parse( versionserializado[deployinformation.appsServerPushNotificationTimestamp].ToString()) };
                    //Hastags
                    var tagserializado = (from DataColumn tagfield in versionserializado.Table.Columns
                        where tagfield.ColumnName.Contains(deployinformation.aaNTAGS) || tagfield.ColumnName.Contains(deployinformation.aaMTAGS)
                        select versionserializado[tagfield].ToString()).ToList();
                    // Tags come from the last deployment row's columns whose names contain the
                    // aaNTAGS or aaMTAGS values. They also include the tags of the previous
                    // encrypted server copy when that file exists: it is decrypted with the
                    // drawing number's CoffeeEncryption, and the first deployment row's tag value
                    // is added.
                    if (File.Exists(UpdateFileNames.amSerializadoServidor)) {
                        var amSerializadoServidor = UpdateFileNames.amSerializadoServidor;
                        var memUpdate = new MemoryStream(File.ReadAllBytes(amSerializadoServidor));
                        var memSerial = new MemoryStream();
                        var encrypto = new CoffeeEncryption(drawingNumber);
                        encrypto.DecryptStream(memUpdate, memSerial);
                        memSerial.Seek(0, SeekOrigin.Begin);
                        memUpdate.Dispose();
                        if (memSerial.Length > 0) {
                            var currentUpdate = new DataSet();
                            currentUpdate.ReadXml(memSerial, XmlReadMode.Auto);
                            if (currentUpdate.Tables.Contains(AMDeploymentInfo.TableName) && currentUpdate.Tables[AMDeploymentInfo.TableName].Rows.Count > 0
                                && currentUpdate.Tables[AMDeploymentInfo.TableName].Columns.Contains(deployinformation.appsAppTags)) {
                                var updateTags = currentUpdate.Tables[AMDeploymentInfo.TableName].Rows[0][deployinformation.appsAppTags];
                                tagserializado.Add(updateTags.ToString());
                            }
                        }
                    }
                    // Each non-blank value is a comma list, and each tag is lower-cased, trimmed
                    // and matched case-insensitively to the stored tags. A new tag is created for
                    // this drawing number, and a known one gets the drawing number appended. For
                    // example, Sale, news with a stored NEWS adds sale and appends to NEWS. The
                    // tag store is saved once per list.
                    if (tagserializado != null && tagserializado.Count() > 0)
                        foreach (var listtags in tagserializado.ToList<string>())
                            if (!string.IsNullOrWhiteSpace(listtags)) {
                                var tags = listtags.Split(new char[] { ',' });
                                Debug.Log(MessageType.Service, "Found TAGS {0}", string.Join(", ", tags));
                                var tgs = AMDriveTag.Load();
                                foreach (var tag in tags) {
                                    var searchTag = tag.ToLower().Trim();
                                    var sametag = tgs.Where(t => t.Text.ToLower() == searchTag).FirstOrDefault();
                                    if (sametag == null) {
                                        sametag = new AMDriveTag(searchTag, appIn.DrawingNumber);
                                        tgs.Add(sametag);
                                    } else {
                                        sametag.AppendApplication(appIn.DrawingNumber);
                                    }
                                }
                                AMDriveTag.Save(tgs);
                            }
                    
                    //Nop out the removable data
                    LimitDataSet(appIn.DrawingNumber, dsUpdate, ref fullData);
                    //Put the count
                    if (dsUpdate.Tables.Contains(storageinformation.TableName))
                        dsUpdate.Tables[storageinformation.TableName].PrimaryKey = new []{dsUpdate.Tables[storageinformation.TableName].Columns[storageinformation.appsDBInformation]};
                    //Quick save on the update information.
                    var dsUpdateSaveRows = from row in dsUpdate.Tables[amserializado.TableName].Rows.Cast<DataRow>()
                        where row != null && (row.IsNull(amserializado.IS_CLIENT) || Convert.ToInt64(row[amserializado.IS_CLIENT]) == 0)
                        select row;
                    // No server rows left fails the whole update.
                    if (!dsUpdateSaveRows.Any())
                        throw new InvalidOperationException("The update of " + drawingNumber + " has no server rows");
                    // The save copy holds only server rows. Relations and constraints are cleared
                    // on the clone, so importing rows cannot fail on keys or missing parents.
                    var saveTable = dsUpdate.Tables[amserializado.TableName].Clone();
                    foreach (var row in dsUpdateSaveRows)
                        saveTable.ImportRow(row);
                    var saveSet = dsUpdate.Clone();
                    saveSet.Relations.Clear();
                    foreach (DataTable table in saveSet.Tables)
                        table.Constraints.Clear();
                    saveSet.Tables.Remove(amserializado.TableName);
                    saveTable.TableName = amserializado.TableName;
                    saveSet.Tables.Add(saveTable);
                    foreach (DataTable table in dsUpdate.Tables)
                        if (table.TableName != amserializado.TableName)
                            foreach (DataRow row in table.Rows)
                                saveSet.Tables[table.TableName].ImportRow(row);
                    
                    var newSaveSet = new DataSet();
                    // Tables without rows are left out, and ToTable(true) keeps distinct rows
                    // only, so two identical rows become one.
                    foreach (DataTable table in saveSet.Tables)
                        if (table.Rows.Count > 0)
                            newSaveSet.Tables.Add(table.DefaultView.ToTable(true));
                    var dnws = new DataView(newSaveSet.Tables[AMDeploymentInfo.TableName], string.Empty, string.Empty, DataViewRowState.CurrentRows);
                    if (dnws != null && dnws.Table.Columns.Contains(deployinformation.appsAppPriority))
                        dnws.Sort = deployinformation.appsAppPriority;
                    
                    // The filtered set is written as XML with schema to the temp file, which this
                    // method reads back later for the install.
                    newSaveSet.WriteXml(UpdateFileNames.amSerializadoTemp, XmlWriteMode.WriteSchema);
                    var filesizeMB = new FileInfo(UpdateFileNames.amSerializadoTemp).Length / (1024 * 1024);
                    // Encrypts the plain temp file into the server copy, which the next update
                    // reads back for its tags; the temp file is read again by the install below.
                    // The size logged is the plaintext size, truncated to MB.
                    using (var plain = File.OpenRead(UpdateFileNames.amSerializadoTemp))
                    using (var cypher = File.Create(UpdateFileNames.amSerializadoServidor)) {
                        new CoffeeEncryption(drawingNumber).EncryptStream(plain, cypher);
                        cypher.Flush();
                    }
                    Debug.Log(MessageType.AMUpdate, "Saved offline copy | file size : {0}M", filesizeMB);
                    // With NeedsUpdateWorkfolder the run ends here: only the version and the
                    // library compatibility version are taken from the package, and appOut is
                    // appIn. Nothing is deleted or loaded, and Finish is not added to the log.
                    if (appIn.NeedsUpdateWorkfolder) {
                        appIn.Updating = false;
                        appIn.Version = 0;
                        var packageInfo = new AMDeploymentInfo(dsUpdate);
                        appIn.Version = Convert.ToInt32(packageInfo.Version);
                        appOut = appIn;
                        
                        ContextService.Context.SetLibraryCompatibilityVersion(packageInfo.RuntimeVersion);
                        return;
                    }
                    var PROGRESS = 0f;
                    updateLog.Add(UpdateLog.RemoveOld);
                    // Deletes a folder with its contents, or a file, only when the path resolves
                    // inside the work folder; other paths are logged and skipped. A relative path
                    // is resolved against the current directory.
                    Action<string> trashFunction = path =>{
                        Debug.Log(MessageType.AMUpdate, "--> {0}", path);
                        if (!IsPathInsideFolder(path, workFolder)) {
                            Debug.LogError(MessageType.AMUpdate, "Skipping {0}: outside of {1}", path, workFolder);
                            return;
                        }
                        if (Directory.Exists(path))
                            Directory.Delete(path, true);
                        else if (File.Exists(path))
                            File.Delete(path);
                    };
                    // Removes the update folder inside the work folder and the first file there
                    // that ends with the hash extension; only that first match is deleted.
                    Action trashScript = () =>{
                        var ib = DateTime.Now;
                        if (Directory.Exists(Path.Combine(workFolder, UpdateFileNames.amUpdateDIR)))
                            Directory.Delete(Path.Combine(workFolder, UpdateFileNames.amUpdateDIR), true);
                        var erro = from killable in Directory.GetFiles(appIn.WorkFolder) // remove the old hash values.
                                   where killable.EndsWith(ConstantData.EXTENSION_HASH)
                                   select killable;
                        if (erro != null && erro.FirstOrDefault() != null)
                            File.Delete(erro.FirstOrDefault());
                        Debug.Log(MessageType.AMUpdate, "Trashed old update content in {0}", DateTime.Now - ib);
                    };
                    ContextService.Context.AppPelveDorRequestCancellation = false;
                    Debug.Log(MessageType.AMUpdate, "Total heap size {0}MB",
                                 GC.GetTotalMemory(false) / (1024 * 1024));
                    currentWorkingAppDrawingNumber = appIn.DrawingNumber;
                    AM_state.Current.WriteFlag(MessageType.Service, "Updating for Pelvedor Service", AMFlagType.AMUpdate);

                    // Old previews and objects listed in the runtime data with a work folder are
                    // deleted through trashFunction. Preview paths have the work folder prefix and
                    // separator removed first.
                    if (appIn.RuntimeData != null && appIn.RuntimeData.Tables.Contains(amserializado.TableName)) {
                        if (appIn.RuntimeData.Tables.Contains(amserializado.ampreview)) {
                            var previewRows = from preview in appIn.RuntimeData.Tables[amserializado.ampreview].Rows.Cast<DataRow>()
                                      where !string.IsNullOrEmpty(preview[amserializado.amWorkFolder] as string)
                                      select preview;
                            if (previewRows != null)
                                foreach (var needsDelete in previewRows) {
                                    Debug.Log(MessageType.AMUpdate, "Removing drash {0} from {1}",
                                                 needsDelete[amserializado.amObjectURL], needsDelete[amserializado.amWorkFolder]);
                                    var toreplaceit = string.Concat(ResourceUtilities.GetWorkFolder(appIn), Path.DirectorySeparatorChar);
                                    trashFunction(needsDelete[amserializado.amObjectURL].ToString().Replace(toreplaceit, ""));
                                }
                        }
                        var deleteRows = from objects in appIn.RuntimeData.Tables[amserializado.TableName].Rows.Cast<DataRow>()
                                 where !string.IsNullOrEmpty(objects[amserializado.amWorkFolder] as string)
                                 select objects;
                        foreach (var killing in deleteRows) {
                            Debug.Log(MessageType.AMUpdate, "OBJECT-update-given {0} from {1}",
                                         killing[amserializado.amObjectURL], killing[amserializado.amWorkFolder]);
                            var objectURL = killing[amserializado.amObjectURL] as string;
                            if (!string.IsNullOrWhiteSpace(objectURL))
                                trashFunction(objectURL);
                        }
                    }
                    
                    //Delete any already installed content.
                    var isvalid = ValidateUpdatablePath(workFolder);
                    // Old content is cleared at most once per 12 hours, process-wide: a run at
                    // 08:00 clears it, and one at 14:00 the same day does not. halt is reset just
                    // below, so the install goes on in either branch.
                    if (isvalid && (DateTime.Now - lastDeletedUpdateContent) > new TimeSpan(12, 0, 0)) {
                        lastDeletedUpdateContent = DateTime.Now;
                        PROGRESS = 0f;
                        updateLog.Add(UpdateLog.DeleteExisting);
                        if (Directory.Exists(workFolder)) {
                            trashScript();
                        }
                    } else {
                        Debug.LogError(MessageType.AMUpdate, "Bad path {0}", workFolder);
                        halt = true;
                    }
                                     
                    Debug.Log(MessageType.AMUpdate, "Installing {0}", appIn.DrawingNumber);
                    updateLog.Add(UpdateLog.UpdateRunning);
                    halt = false;
                    var missingInstallationFiles = new List<string>(
                        new[] { UpdateFileNames.amSerializadoServidor,
                            UpdateFileNames.amSerializadoCarpetaEstructura + UpdateFileNames.amSerializadoPlantilla,
                            UpdateFileNames.amSerializadoTemp});
                    // The work folder is cleared, keeping the USERSPACE entries, and recreated
                    // if missing before the temp file is read back.
                    if (Directory.Exists(appIn.WorkFolder))
                        ApplicationDeploymentService.DeleteWorkFolderKeepingUserSpace(appIn.WorkFolder);
                    workFolder = ResourceUtilities.GetWorkFolder(appIn);
                    if (!Directory.Exists(appIn.WorkFolder))
                        Directory.CreateDirectory(appIn.WorkFolder);
                    AM_state.Current.WriteFlag(MessageType.Service, "Updating application...", AMFlagType.AMUpdate);
                    // dsData is read back, with its schema, from the temp file written above;
                    // dsCurrent takes the runtime schema when there is one.
                    var dsData = new DataSet();
                    var dsCurrent = dsUpdate.Clone();
                    if (appIn.RuntimeData != null)
                        dsCurrent = appIn.RuntimeData.Clone();
                    // split the update (dsCurrent (in memory))data set into parts
                    //daetaset is loaded.
                    dsData.ReadXml(UpdateFileNames.amSerializadoTemp, XmlReadMode.ReadSchema);
                    
                    //deleted filed to be deleted
                    foreach (DataTable table in dsData.Tables)
                        Debug.Log(MessageType.Service,"Update Resource {0}",table.TableName);
                    // Quotes are doubled for the filter syntax, as in the deployment service, so
                    // O'K becomes O''K.
                    string escapedDrawingNumber = (drawingNumber ?? string.Empty).Replace("'", "''");
                    if (dsData.Tables.Contains(apps.TableName)) {
                        // Files named by this drawing number's apps rows that exist in the work
                        // folder are deleted before the load.
                        var killlist =  ApplicationDeploymentService.deleteFilesFromFolder(dsData.Tables[apps.TableName].Select(apps.appsWorkFolder + "='" + escapedDrawingNumber + "'"),appIn);
                        if (killlist.Count >0)
                            ApplicationDeploymentService.deleteFilesInList(killlist.ToArray());
                    }
                    
                    // Each table keeps the rows for this drawing number, a null work folder or 0;
                    // tables without the column end up empty in dsUpdateSet.
                    var dsUpdateSet = dsData.Clone();
                    foreach (DataTable table in dsData.Tables) {
                        dsUpdateSet.Tables[table.TableName].Rows.Clear();
                        string filter = string.Empty;
                        if (table.Columns.Contains(UpdateFileNames.xmlmexportacion_WorkFolder))
                            filter = UpdateFileNames.xmlmexportacion_WorkFolder + "='" + escapedDrawingNumber + "' OR " + UpdateFileNames.xmlmexportacion_WorkFolder + " IS NULL OR (" + UpdateFileNames.xmlmexportacion_WorkFolder + " IS NOT NULL AND "
                                + UpdateFileNames.xmlmexportacion_WorkFolder + "=0)"
                                ;
                        if (!string.IsNullOrEmpty(filter)) {
                            DataRow[] rows = table.Select(filter);
                            foreach (DataRow row in rows)
                                dsUpdateSet.Tables[table.TableName].ImportRow(row);
                        }
                    }
                    missingInstallationFiles.Add(workFolder);
                    Debug.Log(MessageType.AMUpdate, "Loading update package...");
                    if (applicationService == null)
                        applicationService = ContextService.Context.ApplicationService;
                    // The package is the application's last update; without runtime data yet the
                    // application's data starts from the package's tables.
                    appIn.UpdateData = dsUpdateSet;
                    if (appIn.RuntimeData == null)
                        appIn.RuntimeData = dsUpdateSet.Clone();
                    // LoadApplication returns appIn itself as appOut, so later changes to either
                    // apply to the same object.
                    applicationService.LoadApplication(dsUpdateSet, appIn, out appOut, null);
                    missingInstallationFiles.Add(apps.Path);
                    // Delete Update Files
                    Debug.Log(MessageType.AMUpdate, "Removing installation files");
                    // Only existing files are deleted; the work folder in the list is a directory
                    // and is therefore skipped.
                    foreach (var path in missingInstallationFiles) {
                        if (!System.IO.File.Exists(path))
                            continue;
                        Debug.Log(MessageType.AMUpdate, "Removing " + path);
                        System.IO.File.Delete(path);
                    }
                    //Save the information in the form!!
                    AM_state.Current.ClearFlag(MessageType.Service);
                    bool forceRestart = false;
                    // The version, the addresses and the compatibility version come from the
                    // update package; forceRestart from what the load changed.
                    var versioninfo = new AMDeploymentInfo(dsUpdate);
                    var defInfo = new AMDeploymentInfo(dsUpdate);
                    // forceRestart is true when any of the three restart flags of the loaded
                    // application is set, and it is stored in WebservicesForceRestart.
                    forceRestart = appOut.WebservicesForceRestart || appOut.ResourcesForceRestart || appOut.InitFunctionsForceRestart;
                    appOut.Version = Convert.ToInt32(versioninfo.Version);
                    try {
                        // Each address is copied to the context only when it is non-blank, after
                        // CleanURI.
                        if (versioninfo.UsageUrl != null &&
                        !string.IsNullOrWhiteSpace(versioninfo.UsageUrl.ToString())) {
                            Uri urlToDirectory = ResourceUtilities.CleanURI(versioninfo.UsageUrl);
                            ContextService.Context.ApplicationUsageUrl = urlToDirectory.ToString();
                        }
                        if (versioninfo.ImageUrl != null
                            && !string.IsNullOrWhiteSpace(versioninfo.ImageUrl.ToString())) {
                            Uri urlToDirectory = ResourceUtilities.CleanURI(versioninfo.ImageUrl);
                            ContextService.Context.ImageUrl = urlToDirectory.ToString();
                        }
                        if (versioninfo.UpdateUrl != null
                            && !string.IsNullOrWhiteSpace(versioninfo.UpdateUrl.ToString())) {
                            Uri urlToDirectory = ResourceUtilities.CleanURI(versioninfo.UpdateUrl);
                            ContextService.Context.UpdateUrl = urlToDirectory.ToString();
                        }
                    } catch (Exception ex) {
                        throw ex;
                    }
                    
                    //Update information that requires notification of the system.
                    try {
                        // Push, logging and analytics flags go to both appIn and the context.
                        if (appIn != null) {
                            appIn.PushActive = versioninfo.PushMessageEnabled;
                        }
                        ContextService.Context.UseAMPushNotifications = versioninfo.PushMessageEnabled;
                        appIn.IsLoggingEnabled = versioninfo.IsLogsEnabled;
                        appIn.IsAnalyticsEnabled = versioninfo.IsAnalyticsEnabled;
                        ContextService.Context.SaveDeviceInformation = versioninfo.IsLogsEnabled;
                        ContextService.Context.AnalyticsEnabled = versioninfo.IsAnalyticsEnabled;
                    } catch (Exception ex) {
                        throw ex;
                    }
                    appIn.WebservicesForceRestart = forceRestart;
                    ContextService.Context.SetLibraryCompatibilityVersion(defInfo.RuntimeVersion);
                    Debug.Log(MessageType.AMUpdate, "Installation complete.");
                } else
                    Debug.Log(MessageType.AMUpdate, "Update disabled...");
                Debug.Log(MessageType.AMUpdate, "Update took {0}", DateTime.Now - applicationStart);
                updateLog.Add(UpdateLog.Finish);
            } catch (StackOverflowException ex) {
                Debug.LogError(MessageType.AMUpdate, "Application update SO: {0}", ex.Message);
                appOut = null;
            } catch (Exception ex) {
                // Any failure is logged with its message only and leaves appOut null.
                Debug.LogError(MessageType.AMUpdate, "Application update: {0}", ex.Message);
                appOut = null;
            } finally {
                // Both the input and the output are marked as not updating; after a successful
                // install they are the same object.
                appIn.Updating = false;
                if (appOut != null)
                    appOut.Updating = false;
                var log = new List<string>();
                log.Add(UpdateLog.Console);
                log.AddRange(updateLog);
                log.Add(UpdateLog.Fin);
                // WriteAllLines replaces the previous log; an exception here escapes the finally
                // block.
                File.WriteAllLines(logfile, log.ToArray());
                AM_state.Current.ClearFlag(MessageType.Service);
            }
        }
    }
}
