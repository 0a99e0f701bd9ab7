using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Foundation;

using Pelvedor.Diagnostics;
using Pelvedor.Services;
using Pelvedor.Resources;
using Pelvedor.Services.REST;
using Pelvedor.Services.REST.Pelvedor;
using Pelvedor.DataModel;

namespace Pelvedor.Services {
    [Foundation.Preserve(AllMembers = true)]
    partial class ApplicationUpdateService : IApplicationUpdateService {
        private IApplicationService applicationService;
        IPelvedorService client;
        string processing;
        
        /// <summary>
        /// Sets the client.
        /// </summary>
        /// <value>The client.</value>
        public virtual IPelvedorService Client {
            set {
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
        /// The folder is normalized and ends with a separator, so /a/b does not match /a/bc. An
        /// empty folder means the current directory. Any path error counts as outside.
        /// </summary>
        private static bool IsPathInsideFolder(string path, string folder) {
            try {
                var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var full = Path.GetFullPath(path);
                return full.StartsWith(root, StringComparison.Ordinal);
            } catch (Exception) {
                return false;
            }
        }
        
        static void ValidateApplicationState(List<string> updateLog, DataTable dtApplicationInfo) {
            updateLog.Add(Comp.OrderValidation);
            Debug.Log(MessageType.Service, "Validating application state");
            if (dtApplicationInfo != null) {
                Debug.Log(MessageType.Service, "{0} definition rows",dtApplicationInfo.Rows.Count);
                // Hash values are upper-cased so that comparisons elsewhere do not depend on case.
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
            appOut = null;
            Debug.Log(MessageType.Service, "Starting Application update | DN:{0} SWF:{1}", appIn.DrawingNumber, appIn.Version);
            appIn.Updating = true;
            DateTime applicationStart = DateTime.Now;
            string drawingNumber = appIn.DrawingNumber;
            string workFolder = ResourceUtilities.GetWorkFolder(appIn);
            var logfile = Path.Combine(workFolder, consoleLog.consoleLog);
            List<string>stats = new List<string> {  };
            var updateLog = new List<string>(new[] { Comp.Init });
            bool halt = false;
            bool fullData = false;
            try {
                if (!Directory.Exists(appIn.WorkFolder))
                    Directory.CreateDirectory(appIn.WorkFolder);
                
                AMEncryptedDataSet update = null;
                var applicationRequiresUpdate = AMEncryptedDataSet.UpdatePending(appIn, out update);
                stats.Add("Must Update: " + applicationRequiresUpdate);
                Debug.Log(MessageType.Service, "Installed SW  Version{0} | DN:{1}", appIn.Version, appIn.DrawingNumber);
                Debug.Log(MessageType.Service, "Server Hash      Value{0} | DN:{1}", appIn.UpdateUri.ToString(), appIn.DrawingNumber);
                
                // The pending check can report an update with no package. The run stops then, but
                // finally still resets the flags and writes the log.
                if (applicationRequiresUpdate && update == null)
                {
                    Debug.LogError(MessageType.Service, "Applicationo requires updated but no content is available");
                    return;
                }
                if (applicationRequiresUpdate) {
                    DataSet dsUpdate = update.DataSet;
                    DataSet dsCurrentStructure = null;
                    int contentChanges = 0;
                    if (dsUpdate.Tables.Contains(amserializado.amserializado)) {
                        // Client rows (IS_CLIENT > 0) are removed from the update. Only the server
                        // rows count as content changes.
                        var serverupdate = dsUpdate.Tables[amserializado.amserializado].Select("IS_CLIENT IS NULL OR IS_CLIENT = 0");
                        var clientupdate = dsUpdate.Tables[amserializado.amserializado].Select("IS_CLIENT IS NOT NULL AND IS_CLIENT > 0");
                        
                        if (serverupdate != null && clientupdate != null) {
                            contentChanges = serverupdate.Length;
                            Debug.Log(MessageType.Service, "Server update changes {0} | Client update changes {1}", contentChanges, clientupdate.Length);
                            foreach (var client in clientupdate)
                                dsUpdate.Tables[amserializado.amserializado].Rows.Remove(client);
                        }
                    }
                    
                    // The last deployinformation row holds the version. The stamp fields must
                    // parse as ulong, otherwise the update fails.
                    var versionserializado = dsUpdate.Tables[deployinformation.deployinformation].Rows[dsUpdate.Tables[deployinformation.deployinformation].Rows.Count - 1];
                    ulong[] serverTimestamps = new ulong[] { 
                            ulong.Parse(versionserializado[deployinformation.appsServerStatusStamp].ToString()), 
                            ulong.Parse( versionserializado[deployinformation.appsServerPushNotificationTimestamp].ToString()) };
                    //Hastags
                    var tagserializado = from tagfield in DataModelBase.ReadFieldValuePairs(versionserializado[deployinformation.deployinformation].ToString())
                        where tagfield.Key.Contains(customproperties.aaNTAGS) || tagfield.Key.Contains(customproperties.aaMTAGS)
                        select tagfield.Value;
                    using (var units = ContextService.Context.StoreService.InitUnitOfWork()) {
                        var amSerializadoServidor = affn.amSerializadoServidor;
                        var memUpdate = new MemoryStream(File.ReadAllBytes(amSerializadoServidor));
                        var memSerial = new MemoryStream();
                        // Decrypts the server file into memory to read its tags. The first
                        // deployinformation row provides the tags that are saved for the
                        // application.
                        using (var encrypto = new StreamCrypter(drawingNumber, memUpdate)){
                            encrypto.WriteTo(memSerial);
                            memSerial.Seek(0, SeekOrigin.Begin);
                            memUpdate.Dispose();
                            var currentUpdate = new DataSet();
                            ExtractUpdateDataSet(currentUpdate, memSerial);
                            var updateTags = currentUpdate.Tables[deployinformation.deployinformation].Rows[0][deployinformation.appsAppTags];
                            (ContextService.Context.StoreService as Db3StoreService).SaveTagsForApplication(app: appIn, tags: updateTags);
                        }

                    }
                    if (tagserializado != null && tagserializado.Count() > 0)
                        foreach (var listtags in tagserializado.ToList<string>())
                            if (!string.IsNullOrWhiteSpace(listtags)) {
                                var tags = listtags.Split(new char[] { ',' });
                                Debug.Log(MessageType.Service, "Found TAGS {0}", string.Join(", ", tags));
                                using (var tgs = ContextService.Context.StoreService.GetTagService(DataModelBase.INFINITE_STATUS_DATE)) {
                                    foreach (var tag in tags) {
                                        // Tags are matched and stored after trimming and
                                        // lowercasing. A tag that already exists is only linked to
                                        // this application.
                                        var searchTag = tag.ToLower().Trim();
                                        var sametag = tgs.Search(t => t.Text.ToLower() == searchTag).FirstOrDefault();
                                        if (sametag == null) {
                                            sametag = new AMDriveTag(searchTag, appIn.DrawingNumber);
                                            tgs.Insert(sametag);
                                        } else {
                                            sametag.AppendApplication(appIn.DrawingNumber);
                                        }
                                    }
                                }
                            }
                    
                    //Nop out the removable data
                    if (!sqlWhere.Default.ToLower().Equals("default"))
                        DataModelBase.LimitDataSet(appIn.DrawingNumber, dsUpdate, null, ref fullData);
                    else
                        Debug.LogError(MessageType.Service, "select where not loaded");
                    //Put the count
                    if (dsUpdate.Tables.Contains(storageinformation.storageinformation))
                        dsUpdate.Tables[storageinformation.storageinformation].PrimaryKey = new []{dsUpdate.Tables[storageinformation.storageinformation].Columns[appsDBInformation.appsDBInformation]};
                    //Quick save on the update information.
                    var dsUpdateSaveRows = from row in dsUpdate.Tables[amserializado.amserializado].AsEnumerable()
                        where row != null && (row.Field<object>(amserializado.IS_CLIENT) == null || row.Field<long>(amserializado.IS_CLIENT) == 0)
                        select row;
                    // CopyToDataTable throws when no server rows are left, and that fails the
                    // whole update.
                    var saveTable = dsUpdateSaveRows.CopyToDataTable();
                    var saveSet = dsUpdate.Clone();
                    saveSet.Tables.Remove(amserializado.amserializado);
                    saveSet.Tables.Add(saveTable);
                    
                    saveSet.EvaluationOrder();
                    var newSaveSet = new DataSet();
                    foreach (DataTable table in saveSet.Tables)
                        if (table.Rows.Count > 0)
                            newSaveSet.Tables.Add(table.DistinctRows());
                    var dnws = new DataView(newSaveSet.Tables[deployinformation.deployinformation], string.Empty, string.Empty, DataViewRowState.CurrentRows);
                    if (dnws != null)
                        dnws.Sort = deployinformation.appsAppPriority;
                    
                    newSaveSet.Tables[affn.xmlmexportacion].WriteXml(affn.amSerializadoTemp, XmlWriteMode.WriteSchema);
                    var filesizeMB = new FileInfo(affn.amSerializadoTemp).Length / (1024 * 1024);
                    var memTemp = new MemoryStream();
                    // Replaces the plain temp file with its encrypted form, then deletes the temp
                    // path. The size logged is the plaintext size, truncated to MB.
                    using (var encrypto = new StreamCrypter(drawingNumber, memTemp)) {
                        encrypto.FromFile(affn.amSerializadoTemp);
                        encrypto.WriteToFile(affn.amSerializadoTemp);
                        encrypto.Flush();
                    }
                    File.Delete(affn.amSerializadoTemp);
                    Debug.Log(MessageType.AMUpdate, "Saved offline copy | file size : {0}M", filesizeMB);
                    // When only the work folder needs updating, the version is refreshed from the
                    // package and the run returns before anything is deleted.
                    if (appIn.NeedsUpdateWorkfolder) {
                        appIn.Updating = false;
                        appIn.Version = "0";
                        var defInfo = new AMDeploymentInfo(dsUpdate);
                        appIn.Version = defInfo.Version;
                        appOut = appIn;
                        
                        ContextService.Context.SetLibraryCompatibilityVersion(defInfo.LibraryCompatibilityVersion);
                        return;
                    }
                    var PROGRESS = 0f;
                    updateLog.Add(Comp.Drash);
                    // Deletes a file or directory only when it lies inside the work folder. Other
                    // paths are logged and skipped.
                    Action<string> trashFunction = path =>{
                        Debug.Log(MessageType.AMUtility, "--> {0}", path);
                        if (!IsPathInsideFolder(path, workFolder)) {
                            Debug.LogError(MessageType.AMUtility, "Skipping {0}: outside of {1}", path, workFolder);
                            return;
                        }
                        if (Directory.Exists(path))
                            Directory.Delete(path, true);
                        else if (File.Exists(path))
                            File.Delete(path);
                    };
                    Action trashScript = () =>{
                        var ib = DateTime.Now;
                        Directory.Delete(Path.Combine(workFolder, affn.amUpdateDIR), true);
                        var erro = from killable in Directory.GetFiles(appIn.WorkFolder) // remove the old hash values.
                                   where killable.EndsWith(ConstantData.EXTENSION_HASH)
                                   select killable;
                        if (erro != null && erro.FirstOrDefault() != null)
                            File.Delete(erro.FirstOrDefault());
                        Debug.Log(MessageType.AMUpdate, "Trashed old update content in {0}", DateTime.Now - ib);
                    };
                    ContextService.Context.AppPelveDorRequestCancellation = false;
                    Debug.Log(MessageType.AMUpdate, "Total heap size {0}MB",
                                 AllocationInfo.Default.HeapSizeBytes / (1024 * 1024));
                    currentWorkingAppDrawingNumber = appIn.DrawingNumber;
                    AM_state.Current.WriteFlag(MessageType.Service, "Updating for Pelvedor Service", AMFlagType.AMUpdate);

                    if (appIn.RuntimeData.Tables.Contains(amserializado.amserializado)) {
                        if (appIn.RuntimeData.Tables.Contains(amserializado.ampreview)) {
                            var previewRows = from preview in appIn.RuntimeData.Tables[amserializado.ampreview].AsEnumerable()
                                      where !string.IsNullOrEmpty(preview.Field<string>(ampreview.amWorkFolder))
                                      select preview;
                            if (previewRows != null)
                                foreach (var needsDelete in previewRows) {
                                    Debug.Log(MessageType.AMServiceReply, "Removing drash {0} from {1}",
                                                 needsDelete[amserializado.amObjectURL], needsDelete[amserializado.amserializado_WorkFolder]);
                                    var toreplaceit = string.Concat(ResourceUtilities.GetWorkFolder(appIn), ConstantData.SEPARATOR_AMA);
                                    trashFunction(needsDelete[amserializado.amObjectURL].ToString().Replace(toreplaceit, ""));
                                }
                        }
                        var deleteRows = from objects in appIn.RuntimeData.Tables[amserializado.amserializado].AsEnumerable()
                                 where !string.IsNullOrEmpty(objects.Field<string>(amserializado.amWorkFolder))
                                 select objects;
                        foreach (var killing in deleteRows) {
                            Debug.Log(MessageType.AMServiceReply, "OBJECT-update-given {0} from {1}",
                                         killing.Field<string>(amserializado.amObjectURL), killing.Field<string>(amserializado.amWorkFolder));
                            var objectURL = killing.Field<string>(amserializado.amObjectURL);
                            if (!string.IsNullOrWhiteSpace(objectURL))
                                trashFunction(objectURL);
                        }
                    }
                    
                    //Delete any already installed content.
                    var isvalid = ValidateUpdatablePath(workFolder);
                    // Old content is deleted at most once every 12 hours across all applications.
                    // Halt is set here but is reset right after and is never read.
                    if (isvalid && (DateTime.Now - lastDeletedUpdateContent) > new TimeSpan(12, 0, 0)) {
                        lastDeletedUpdateContent = DateTime.Now;
                        PROGRESS = 0f;
                        updateLog.Add(Comp.DeleteExisting);
                        if (Directory.Exists(workFolder)) {
                            trashScript();
                        }
                    } else {
                        Debug.LogError(MessageType.AMUpdate, "Bad path {0}", workFolder);
                        halt = true;
                    }
                                     
                    Debug.Log(MessageType.AMUpdate, "Installing {0}", appIn.DrawingNumber);
                    updateLog.Add(Comp.UpdateRunning);
                    halt = false;
                    var missingInstallationFiles = new List<string>(
                        new[] { affn.amSerializadoServidor,
                            drawingNumber + affn.amSerializadoEstructura,
                            drawingNumber + affn.amSerializadoPlantilla,
                            affn.amSerializadoTemp});
                    // The work folder is removed entirely and recreated before the temp file is
                    // read back.
                    if (Directory.Exists(appIn.WorkFolder))
                        Directory.Delete(appIn.WorkFolder, true);
                    workFolder = ResourceUtilities.GetWorkFolder(appIn);
                    if (!Directory.Exists(appIn.WorkFolder))
                        Directory.CreateDirectory(appIn.WorkFolder);
                    AM_state.Current.WriteFlag(MessageType.Service, "Updating application...", AMFlagType.AMUpdate);
                    var dsData = new DataSet();
                    var dsCurrent = dsUpdate.Clone();
                    if (appIn.RuntimeData != null)
                        dsCurrent = appIn.RuntimeData.Clone();
                    // split the update (dsCurrent (in memory))data set into parts
                    //daetaset is loaded.
                    dsData.ReadXml(affn.amSerializadoTemp, XmlReadMode.ReadSchema);
                    
                    //deleted filed to be deleted
                    foreach (DataTable table in dsData.Tables)
                        Debug.Log(MessageType.Service,"Update Resource {0}",table.TableName);
                    // Quotes are doubled so the drawing number can be used in the Select filters.
                    string escapedDrawingNumber = (drawingNumber ?? string.Empty).Replace("'", "''");
                    var killlist =  deleteFilesFromFolder(dsData.Tables[apps.apps].Select(apps.appsWorkFolder + "='" + escapedDrawingNumber + "'"),appIn);
                    if (killlist.Count >0)
                        deleteFilesInList(killlist.ToArray());
                    
                    var dsUpdateSet = dsData.Clone();
                    foreach (DataTable table in dsData.Tables) {
                        dsUpdateSet.Tables[table.TableName].Rows.Clear();
                        string filter = string.Empty;
                        // A row is kept when its work folder equals the drawing number, is NULL,
                        // or equals 0. Tables without that column contribute no rows.
                        if (table.Columns.Contains(affn.xmlmexportacion_WorkFolder))
                            filter = affn.xmlmexportacion_WorkFolder + "='" + escapedDrawingNumber + "' OR " + affn.xmlmexportacion_WorkFolder + " IS NULL OR (" + affn.xmlmexportacion_WorkFolder + " IS NOT NULL AND "
                                + affn.xmlmexportacion_WorkFolder + "=0)"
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
                    applicationService.LoadApplication(dsUpdateSet, appIn, out appOut);
                    missingInstallationFiles.Add(appIn.SerialFilePath);
                    // Delete Update Files
                    Debug.Log(MessageType.AMUpdate, "Removing installation files");
                    foreach (var path in missingInstallationFiles) {
                        if (!System.IO.File.Exists(path))
                            continue;
                        Debug.Log(MessageType.AMUpdate, "Removing " + path);
                        System.IO.File.Delete(path);
                    }
                    //Save the information in the form!!
                    AM_state.Current.ClearFlag(MessageType.Service);
                    bool forceRestart = false;
                    // The version is read from the pre-update runtime schema clone, while
                    // forceRestart and the compatibility version come from the update package.
                    var versioninfo = new AMDeploymentInfo(dsCurrent);
                    var defInfo = new AMDeploymentInfo(dsUpdate);
                    forceRestart = defInfo.ForceRestart;
                    appOut.Version = versioninfo.Version;
                    try {
                        if (versioninfo.ApplicationUsageUrl != null &&
                        !string.IsNullOrWhiteSpace(versioninfo.ApplicationUsageUrl.ToString())) {
                            Uri urlToDirectory = ResourceUtilities.CleanURI(versioninfo.ApplicationUsageUrl);
                            ContextService.Context.ApplicationUsageUrl = urlToDirectory;
                        }
                        if (versioninfo.ImageUrl != null
                            && !string.IsNullOrWhiteSpace(versioninfo.ImageUrl.ToString())) {
                            Uri urlToDirectory = ResourceUtilities.CleanURI(versioninfo.ImageUrl);
                            ContextService.Context.ImageUrl = urlToDirectory;
                        }
                        if (versioninfo.UpdatesUrl != null
                            && !string.IsNullOrWhiteSpace(versioninfo.UpdatesUrl.ToString())) {
                            Uri urlToDirectory = ResourceUtilities.CleanURI(versioninfo.UpdatesUrl);
                            ContextService.Context.UpdateUrl = urlToDirectory;
                        }
                    } catch (Exception ex) {
                        throw ex;
                    }
                    
                    //Update information that requires notification of the system.
                    try {
                        if (appIn != null) {
                            appIn.PushActive = versioninfo.SetUseAMPushNotifications;
                        }
                        ContextService.Context.UseAMPushNotifications = versioninfo.SetUseAMPushNotifications;
                        appIn.SendLog = versioninfo.SetExceptionsLogActive;
                        appIn.AnalyticsActive = versioninfo.AnaliticasActive;
                        ContextService.Context.SaveDeviceInformation = versioninfo.SetExceptionsLogActive;
                        ContextService.Context.AnalyticsEnabled = versioninfo.AnaliticasActive;
                    } catch (Exception ex) {
                        throw ex;
                    }
                    appIn.WebservicesForceRestart = forceRestart;
                    ContextService.Context.SetLibraryCompatibilityVersion(defInfo.LibraryCompatibilityVersion);
                    Debug.Log(MessageType.AMUpdate, "Installation complete.");
                } else
                    Debug.Log(MessageType.AMUpdate, "Update disabled...");
                Debug.Log(MessageType.AMUpdate, "Update took {0}", ApplicationInfo.GetElapsedTime(applicationStart));
                updateLog.Add(Comp.Finish);
            } catch (StackOverflowException ex) {
                ex.Message.CrashLog("Application update SO");
                appOut = null;
            } catch (Exception ex) {
                ex.Message.CrashLog("Application update");
                appOut = null;
            } finally {
                // Both objects are cleared because appOut is usually the same instance as appIn,
                // and both must never stay marked as updating.
                appIn.Updating = false;
                if (appOut != null)
                    appOut.Updating = false;
                var log = new List<string>();
                log.Add(Comp.Console);
                log.AddRange(updateLog);
                log.Add(Comp.Fin);
                File.WriteAllLines(logfile, log.ToArray());
                AM_state.Current.ClearFlag(MessageType.Service);
            }
        }
    }
}
