/*
 * Installs a downloaded update package for one application and handles a few related update jobs.
 * ProcessUpdate is the main path. Under the application's sync object it checks that the
 * application is not deleted and marks it Updating. It then empties the work folder except
 * USERSPACE entries, writes the package back out encrypted, and filters its rows to this drawing
 * number. It hands those rows to the application service's LoadApplication, removes leftover
 * installation files, and copies the version, addresses and flags from the resulting
 * AMDeploymentInfo into the application and the shared ContextService context. CompareApp ranks a
 * candidate against the installed copy, and GetUpdate downloads a package file on a background
 * BootLoader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Diagnostics;

using Pelvedor.Securing;
using Pelvedor.DataModel;
using Pelvedor.Resources;
using Pelvedor.Services.REST.Pelvedor;

namespace Pelvedor.Services {
    /// <summary>
    /// Platform specific implementation of ApplicationDeploymentService
    /// </summary>
    [Foundation.Preserve(AllMembers = true)]
    partial class ApplicationDeploymentService : IApplicationDeploymentService{
        
        #region private memebers
        
        /// <summary>
        /// Used by LoadApplication to rebuild the application from the filtered update set, and by
        /// CompareApp to read the installed applications under the service's own lock.
        /// </summary>
        readonly IApplicationService applicationService;
        readonly IApplicationUpdateService applicationUpdateService;
        /// <summary>
        /// Replaced at the start of each ProcessUpdate package run with one keyed by the drawing
        /// number; SaveEncryptedDataSet uses it for both writes of the package.
        /// </summary>
        private CoffeeEncryption crypto;
        
        #endregion
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Pelvedor.Services.ApplicationDeploymentService"/> class.
        /// </summary>
        /// <param name="applicationService">Application service.</param>
        /// <param name="applicationUpdateService">Application update service.</param>
        public ApplicationDeploymentService(IApplicationService applicationService, IApplicationUpdateService applicationUpdateService)
        {
            this.applicationService = applicationService;
            this.applicationUpdateService = applicationUpdateService;
        }
        
        /// <summary>
        /// Installs the pending update of the application, if any. deploymentInformation is null on
        /// return when the application is null or deleted, when no update is pending, when the
        /// first wipe fails, or when any step throws. Otherwise it holds the AMDeploymentInfo read
        /// from the loaded structure. Updating is true for the whole run and is reset, with the
        /// service flag cleared, in finally on every path past the deleted check.
        /// </summary>
        public void ProcessUpdate(ApplicationInfo application, out AMDeploymentInfo deploymentInformation){
            deploymentInformation = null;
            if (application == null)
                return;
            
            //Check if the application is deleted
            var syncRoot = ContextService.Context.GetDataBaseObject(application.DrawingNumber + "_SYNC");
            // The sync object comes from the context for the key made of the drawing number plus
            // _SYNC, so this check waits for any other holder of that object; the lock covers only
            // the check, not the update itself.
            lock (syncRoot){
                if (application == null || application.IsDeleted)
                    return;
            }
            Debug.Log(MessageType.Service, "Starting Application update | DN:{0} SWF:{1}", application.DrawingNumber, application.Version);
            
            // Both this computed folder and application.WorkFolder are used below: creation and
            // the first wipe use application.WorkFolder, while the server update file, the second
            // wipe and the cleanup list use this path.
            string workFolder = ResourceUtilities.GetWorkFolder(application);
            application.Updating = true;
            try{
                //Prepare the folders;
                if (!Directory.Exists(application.WorkFolder))
                    Directory.CreateDirectory(application.WorkFolder);
                //Delete the update information in case it exists.
                File.Delete(Path.Combine(workFolder, ConstantData.ITEM_ServerUpdate));
                crypto = new CoffeeEncryption(application.DrawingNumber);
                AMEncryptedDataSet updateData = null;
                // UpdatePending reports whether a package waits for the application and gives it
                // in updateData; without one, the method skips to the runtime check with
                // deploymentInformation still null.
                var updatePending = AMEncryptedDataSet.UpdatePending(application, out updateData);
                if (updatePending){
                    // The registered lifecycle listener hears about the start before any file is
                    // removed, so it can release files it holds in the work folder.
                    var lifeCycle = IoC.ServiceLocator.Get<IApplicationLifeCycle>();
                    if (lifeCycle != null)
                        lifeCycle.OnApplicationDeploymentStarted(application);
                    //Ensure update target folder is clean
                    Debug.Log(MessageType.Service, "Removing {0}", application.WorkFolder);
                    try{
                        // Two lists are used: killlist holds one directory listing at a time, and
                        // killList collects what to delete. An entry whose full path contains
                        // USERSPACE in any letter case is kept, for example a folder named
                        // UserSpace; every other subfolder is removed with its contents, and every
                        // other file is deleted.
                        var killList = new List<string>();
                        var killlist = new List<string>(Directory.GetDirectories(application.WorkFolder));
                        foreach (var kill in killlist)
                            //Never kill saved data.
                            if (kill.ToUpper().Contains("USERSPACE"))
                                continue;
                            else
                                killList.Add(kill);
                        killlist = new List<string>(Directory.GetFiles(application.WorkFolder));
                        foreach (var kill in killlist)
                            //Never kill saved data.
                            if (kill.ToUpper().Contains("USERSPACE"))
                                continue;
                            else
                                killList.Add(kill);
                        foreach (var kill in killList)
                            if (Directory.Exists(kill))
                                Directory.Delete(kill, true);
                            else
                                File.Delete(kill);
                    } catch (Exception ex){
                        Debug.LogError(MessageType.Service, ex.Message);
                        // A failed wipe ends the update early with nothing installed; the finally
                        // block still clears Updating and the flag, and deploymentInformation
                        // stays null.
                        return;
                    }
                    // The package's amserializado table is written out as XML and passed to crypto
                    // before the folder is rebuilt; an exception here reaches the outer catch and
                    // ends the run.
                    SaveEncryptedDataSet(updateData.DataSet, UpdateFileNames.amSerializadoTemp, crypto, application);
                    // Integer division truncates: a 1.5 MB file logs as 1M, and anything under 1
                    // MB logs as 0M.
                    var filesizeMB = new FileInfo(UpdateFileNames.amSerializadoTemp).Length / (1024 * 1024);
                    Debug.Log(MessageType.AMUpdate, "Extracting update to '{0}' | file size: {1}M", application.WorkFolder, filesizeMB);
                    
                    // Files to remove once loading is done. The work folder and the apps path are
                    // appended later, and any entry that is not an existing file is skipped at
                    // removal time.
                    List<String> missingInstallationFiles = new List<string>(
                        new[] { UpdateFileNames.amSerializadoServidor,
                            UpdateFileNames.amSerializadoCarpetaEstructura+UpdateFileNames.amSerializadoPlantilla,
                            UpdateFileNames.amSerializadoTemp});
                    // Second wipe: like the first pass, it keeps the USERSPACE entries. The folder
                    // is then recreated if it is missing.
                    if (Directory.Exists(application.WorkFolder))
                        DeleteWorkFolderKeepingUserSpace(application.WorkFolder);
                    workFolder = ResourceUtilities.GetWorkFolder(application);
                    if (!Directory.Exists(application.WorkFolder))
                        Directory.CreateDirectory(application.WorkFolder);
                    
                    // split the update (dsCurrent (in memory))data set into parts
                    //daetaset is loaded.
                    DataSet dsData = new DataSet();
                    // Takes the full update data with its schema, so dsData has the structure and
                    // rows of every table.
                    dsData.Merge(updateData.DataSet);
                    // The computed work folder gets the same USERSPACE-keeping wipe and is
                    // recreated, in case it differs from application.WorkFolder.
                    if(Directory.Exists(workFolder))
                        DeleteWorkFolderKeepingUserSpace(workFolder);
                        
                    if (!Directory.Exists(workFolder))
                        Directory.CreateDirectory(workFolder);
                    
                    // Single quotes are doubled for DataTable filter syntax, so a drawing number
                    // A'1 becomes A''1 and the quote does not end the string literal. A null
                    // drawing number filters on the empty string.
                    string escapedDrawingNumber = (application.DrawingNumber ?? string.Empty).Replace("'", "''");
                    // Rows of the apps table that carry this drawing number name files in the work
                    // folder; those that exist are collected once each and then deleted. A set
                    // without the apps table makes the indexer return null and Select throw.
                    List<string> filesToKill =  deleteFilesFromFolder(dsData.Tables[apps.TableName].Select(apps.appsWorkFolder + "='" + escapedDrawingNumber + "'"),application);
                    if (filesToKill.Count >0)
                        deleteFilesInList(filesToKill.ToArray());
                    
                    
                    // Clone copies the schema only; each table is then refilled with the rows that
                    // belong to this application. Tables without the work-folder column get no
                    // filter and so stay empty in dsUpdate.
                    DataSet dsUpdate = dsData.Clone();
                    foreach (DataTable table in dsData.Tables)
                    {
                        dsUpdate.Tables[table.TableName].Rows.Clear();
                        string filter = string.Empty;
                        if (table.Columns.Contains(UpdateFileNames.xmlmexportacion_WorkFolder))
                            filter = UpdateFileNames.xmlmexportacion_WorkFolder + "='" + escapedDrawingNumber + "' OR " + UpdateFileNames.xmlmexportacion_WorkFolder + " IS NULL OR (" + UpdateFileNames.xmlmexportacion_WorkFolder + " IS NOT NULL AND " + UpdateFileNames.xmlmexportacion_WorkFolder + "=0)"; ;
                        if (!string.IsNullOrEmpty(filter))
                        {
                            DataRow[] rows = table.Select(filter);
                            foreach (DataRow row in rows)
                                dsUpdate.Tables[table.TableName].ImportRow(row);
                        }
                    }
                    missingInstallationFiles.Add(workFolder);
                    DataSet dsCurrentStructure = null;
                    // The full unfiltered set is written and encrypted again after the wipes,
                    // replacing the copy written before them.
                    SaveEncryptedDataSet(dsData, UpdateFileNames.amSerializadoTemp, crypto, application);
                    
                    //Start with the update!
                    AM_state.Current.WriteFlag(MessageType.Service, "Updating application...", AMFlagType.AMUpdate);
                    // LoadApplication rebuilds the runtime data from the filtered set, and
                    // dsCurrentStructure comes from it.
                    LoadApplication(dsUpdate, application, out dsCurrentStructure);
                    // apps.Path joins the cleanup list only after loading, so that file is still
                    // present while LoadApplication runs.
                    missingInstallationFiles.Add(apps.Path);
                    foreach (string path in missingInstallationFiles){
                        if (!System.IO.File.Exists(path))
                            continue;
                        Debug.Log(MessageType.AMUpdate, "Removing " + path);
                        System.IO.File.Delete(path);
                    }
                    
                    //Remove the update packages.
                    updateData.Remove();
                    
                    //Insert version and sWF data into the database.
                    AMDeploymentInfo versioninfo = new AMDeploymentInfo(dsCurrentStructure);
                    // Convert.ToInt32 throws on a version string that is not a whole number; the
                    // catch below then logs the error and the result is null.
                    application.Version = Convert.ToInt32(versioninfo.Version);
                    
                    //Save the information in the form!!
                    AM_state.Current.ClearFlag(MessageType.Service);
                    // Each updated category overwrites forceRestart, so the last one in the order
                    // webservices, resources, init functions wins. For example, webservices
                    // updated with force true and resources updated with force false leave it
                    // false. When no category is updated, it stays false.
                    bool restartRequired = false;
                    bool forceRestart = false;
                    if (application.IsWebservicesUpdated){
                        restartRequired = true;
                        forceRestart = application.WebservicesForceRestart;
                    }
                    if (application.IsResourcesUpdated){
                        restartRequired = true;
                        forceRestart = application.ResourcesForceRestart;
                    }
                    if (application.IsInitFunctionsUpdated){
                        restartRequired = true;
                        forceRestart = application.InitFunctionsForceRestart;
                    }
                    // These copy the usage, image and update addresses to the context only when
                    // the package carries a non-blank value; otherwise the context keeps its
                    // previous address.
                    UpdateUsageUrl(versioninfo);
                    UpdateImageUrl(versioninfo);
                    UpdateUpdateUrl(versioninfo);
                    
                    //Update information that requires notification of the system.
                    UpdatePushNotificationStatus(versioninfo, application);
                    UpdateLoggingEnabled(application, versioninfo);
                    UpdateAnalyticsEnabled(application, versioninfo);
                    
                    //Update settings
                    application.WebservicesForceRestart = forceRestart;
                    
                    Debug.Log(MessageType.AMUpdate, "Installation complete.");
                    // If OnApplicationDeploymentComplete throws, the catch below resets this
                    // result to null, although the installation itself has already happened.
                    deploymentInformation = versioninfo;
                    if (lifeCycle != null)
                        lifeCycle.OnApplicationDeploymentComplete(application, versioninfo);
                    Debug.Log(MessageType.Service, "Completed update process for {0}", application.DrawingNumber);
                }
                // Runs only after a completed install; the package's runtime version becomes the
                // context's library compatibility version.
                if (deploymentInformation != null)
                    CheckRuntimeVersionInfo(deploymentInformation);
            }catch (Exception ex){
                Debug.LogError(MessageType.AMUpdate, ex.Message);
                deploymentInformation = null;
            }finally{
                // Updating is cleared even when the run failed, so a later check is not blocked by
                // a stale flag.
                application.Updating = false;
                AM_state.Current.ClearFlag(MessageType.Service);
            }
        }

        /// <summary>
        /// Loads the application from the update set through the application service; structure is
        /// the set the application was loaded from.
        /// </summary>
        void LoadApplication(DataSet update, ApplicationInfo application, out DataSet structure){
            ApplicationInfo loaded;
            // The loaded application that the service hands back is dropped here, and structure is
            // the same set that was passed in, not a copy.
            applicationService.LoadApplication(update, application, out loaded, null);
            structure = update;
        }

        /// <summary>
        /// The files named by the given rows of the apps table that exist in the working folder of
        /// the application.
        /// </summary>
        internal static List<string> deleteFilesFromFolder(DataRow[] rows, ApplicationInfo application){
            var files = new List<string>();
            foreach (DataRow row in rows){
                // Rows from a table without the file-name column, or with a null name, are
                // skipped; a name that appears in several rows is collected once.
                if (!row.Table.Columns.Contains(apps.appsFileName) || row.IsNull(apps.appsFileName))
                    continue;
                string path = Path.Combine(application.WorkFolder, row[apps.appsFileName].ToString());
                // Only existing files are returned, so deleteFilesInList can delete each one
                // without meeting a missing path.
                if (File.Exists(path) && !files.Contains(path))
                    files.Add(path);
            }
            return files;
        }

        /// <summary>
        /// Deletes each path in order, logging it first. An exception on one file stops the rest
        /// and propagates to the caller.
        /// </summary>
        internal static void deleteFilesInList(string[] files){
            foreach (string file in files){
                Debug.Log(MessageType.AMUpdate, "Removing " + file);
                File.Delete(file);
            }
        }

        void HandleRequiredRuntimeUpdate(ApplicationInfo application, ref bool restartRequired, ref bool forceRestart)
        {
        }

        /// <summary>
        /// Clears one level of the folder: subfolders go with all their contents and files are
        /// deleted. Any entry whose full path contains USERSPACE, in any case, stays with
        /// everything under it. The folder itself is kept.
        /// </summary>
        internal static void DeleteWorkFolderKeepingUserSpace(string folder)
        {
            foreach (var entry in Directory.GetDirectories(folder))
                if (!entry.ToUpper().Contains("USERSPACE"))
                    Directory.Delete(entry, true);
            foreach (var entry in Directory.GetFiles(folder))
                if (!entry.ToUpper().Contains("USERSPACE"))
                    File.Delete(entry);
        }

        /// <summary>
        /// Writes the amserializado table of the set, with its schema, as XML to filename. It then
        /// calls EncryptAndWriteToTargetFile with a key file path, filename with
        /// TempEncryptedExtension added, and the server file name.
        /// </summary>
        void SaveEncryptedDataSet(DataSet dsUpdate, string filename, CoffeeEncryption coffeeEncryption, ApplicationInfo application)
        {
            Debug.Log(MessageType.AMUpdate, "Saving encrypted data to:" +
                                            System.Environment.NewLine +
                                            "{0}" +
                                            "DataSet loaded.",
                      filename);
            // Only the amserializado table is written; a set without it makes the table indexer
            // return null and WriteXml throw.
            dsUpdate.Tables[amserializado.TableName].WriteXml(filename, XmlWriteMode.WriteSchema);
            // Both key file paths are built by plain concatenation of PersonalizationFolder, the
            // drawing number and a suffix, so PersonalizationFolder has to end with a separator.
            string customKeyPath = ContextService.Context.PersonalizationFolder + application.DrawingNumber + "_customKey.key";
            string masterKeyPath = ContextService.Context.PersonalizationFolder + application.DrawingNumber + "_masterKey.key";
            if (File.Exists(customKeyPath))
                coffeeEncryption.EncryptAndWriteToTargetFile(masterKeyPath, filename + afApp.TempEncryptedExtension, UpdateFileNames.amSerializadoServidor);
            else
                coffeeEncryption.EncryptAndWriteToTargetFile(customKeyPath, filename + afApp.TempEncryptedExtension, UpdateFileNames.amSerializadoServidor);
            Debug.Log(MessageType.AMUpdate, "Encryption complete.");
        }
        
        /// <summary>
        /// Applies only a non-null, non-blank usage address, normalized by CleanURI; the catch
        /// rethrows, so a failure reaches the catch of ProcessUpdate.
        /// </summary>
        void UpdateUsageUrl(AMDeploymentInfo versioninfo){
            try{
                if (versioninfo.UsageUrl != null
                    && !string.IsNullOrWhiteSpace(versioninfo.UsageUrl.ToString())){
                    Uri urlToDirectory = ResourceUtilities.CleanURI(versioninfo.UsageUrl);
                    ContextService.Context.ApplicationUsageUrl = urlToDirectory.ToString();
                }
            }catch (Exception ex){
                throw ex;
            }
        }
        
        /// <summary>
        /// Same rule for the image address: a blank value leaves the context's image address
        /// unchanged.
        /// </summary>
        void UpdateImageUrl(AMDeploymentInfo versioninfo){
            try{
                if (versioninfo.ImageUrl != null
                    && !string.IsNullOrWhiteSpace(versioninfo.ImageUrl.ToString())){
                    Uri urlToDirectory = ResourceUtilities.CleanURI(versioninfo.ImageUrl);
                    ContextService.Context.ImageUrl = urlToDirectory.ToString();
                }
            }catch (Exception ex){
                throw ex;
            }
        }
        
        /// <summary>
        /// Same rule for the update address, which GetUpdate later downloads from.
        /// </summary>
        void UpdateUpdateUrl(AMDeploymentInfo versioninfo){
            try{
                if (versioninfo.UpdateUrl != null
                    && !string.IsNullOrWhiteSpace(versioninfo.UpdateUrl.ToString())){
                    Uri urlToDirectory = ResourceUtilities.CleanURI(versioninfo.UpdateUrl);
                    ContextService.Context.UpdateUrl = urlToDirectory.ToString();
                }
            }catch (Exception ex){
                throw ex;
            }
        }
        
        /// <summary>
        /// The package's push setting goes to both the application and the context; a null
        /// application updates the context only.
        /// </summary>
        void UpdatePushNotificationStatus(AMDeploymentInfo versioninfo, ApplicationInfo application){
            try{
                if (application != null)
                    application.PushActive = versioninfo.PushMessageEnabled;
                ContextService.Context.UseAMPushNotifications = versioninfo.PushMessageEnabled;
            }catch (Exception ex){
                throw ex;
            }
        }
        
        /// <summary>
        /// Copies the analytics flag to the application and the context after logging; application
        /// must not be null, since its drawing number is read for the log.
        /// </summary>
        void UpdateAnalyticsEnabled(ApplicationInfo application, AMDeploymentInfo versioninfo){
            try{
                Debug.Log(MessageType.AMUpdate, "UpdateAnalyticsEnabled["+application.DrawingNumber+"]");
                application.IsAnalyticsEnabled = versioninfo.IsAnalyticsEnabled;
                ContextService.Context.AnalyticsEnabled = versioninfo.IsAnalyticsEnabled;
            }catch (Exception ex){
                throw ex;
            }
        }
        
        /// <summary>
        /// The package's logs flag drives both the application's IsLoggingEnabled and the context's
        /// SaveDeviceInformation.
        /// </summary>
        void UpdateLoggingEnabled(ApplicationInfo application, AMDeploymentInfo versioninfo){
            try{
                application.IsLoggingEnabled = versioninfo.IsLogsEnabled;
                ContextService.Context.SaveDeviceInformation = versioninfo.IsLogsEnabled;
            }catch (Exception ex){
                throw ex;
            }
        }

        /// <summary>
        /// Passes the package's runtime version to the context; ProcessUpdate calls this only when
        /// deploymentInformation was set.
        /// </summary>
        void CheckRuntimeVersionInfo(AMDeploymentInfo versioninfo)
        {
            ContextService.Context.SetLibraryCompatibilityVersion(versioninfo.RuntimeVersion);
        }
        
        /// <summary>
        /// Rewinds the stream before reading, because it may be positioned at its end after being
        /// written. Each table's name and row count are then logged.
        /// </summary>
        void ExtractUpdateDataSet(DataSet dsUpdate, MemoryStream memUpdate){
            if (dsUpdate == null)
                dsUpdate = new DataSet();
            memUpdate.Seek(0, SeekOrigin.Begin);
            dsUpdate.ReadXml(memUpdate, XmlReadMode.Auto);
            Debug.Log(MessageType.AMUpdate, "Extracted update data set: {0}", dsUpdate.DataSetName);
            foreach (DataTable table in dsUpdate.Tables)
                Debug.Log(MessageType.AMUpdate, "{0}\t: {1}", table.TableName, table.Rows.Count);
        }

        /// <summary>
        /// Every row overwrites the same two properties, so the last row wins: with rows for two
        /// languages, only the second remains. Enum.Parse throws on a flag name that
        /// TranslationFlags lacks.
        /// </summary>
        void SaveTranslations(DataTable updates, ApplicationInfo app)
        {
            foreach (DataRow dr in updates.Rows)
            {
                app.Translation = dr[translationstore.translation].ToString();
                app.TranslationFlags = (TranslationFlags)Enum.Parse(typeof(TranslationFlags), dr[translationstore.translationFlags].ToString());
            }
        }
        
        /// <summary>
        /// Compares the given application with the installed one of its drawing number: version,
        /// then structure and content stamps. Not installed counts as newer.
        /// </summary>
        public System.Threading.Tasks.Task<ApplicationComparison> CompareApp(ApplicationInfo application){
            ApplicationInfo installed = null;
            if (application.DrawingNumber != null)
                applicationService.PerformSynchronizedOperation(service => service.InstalledApplications.TryGetValue(application.DrawingNumber, out installed));
            // order starts at 1, so an application that is not installed counts as Newer. For
            // example, candidate version 5 against installed 4 gives Newer. Equal versions with a
            // later StructureModified also give Newer, and all three values equal give Same.
            int order = 1;
            if (installed != null){
                order = application.Version.CompareTo(installed.Version);
                if (order == 0)
                    order = application.StructureModified.CompareTo(installed.StructureModified);
                if (order == 0)
                    order = application.ContentModified.CompareTo(installed.ContentModified);
            }
            var result = order > 0 ? CompareResult.Newer : order < 0 ? CompareResult.Older : CompareResult.Same;
            // The comparison runs synchronously; the task returned is already complete.
            return System.Threading.Tasks.Task.FromResult(new ApplicationComparison { Result = result });
        }
        
        /// <summary>
        /// Downloads the update file from the context's update address on a BootLoader and writes
        /// it to the work folder under ITEM_ServerUpdate, then calls afterUpdate. When the
        /// completion reports an error or cancellation, nothing is written and afterUpdate is not
        /// called. Exceptions while setting up the worker are only logged.
        /// </summary>
        public void GetUpdate(ApplicationInfo application, Action afterUpdate){
            try{
                byte[] received = null;
                var worker = new BootLoader();
                // Downloads the update from the context's update url; the download must end within
                // the boot loader time-out.
                worker.WorkAction = (progress, state) =>{
                    var request = System.Net.WebRequest.Create(ContextService.Context.UpdateUrl);
                    // timeOutBootLoader is taken as minutes: a value of 5 gives 300000
                    // milliseconds.
                    request.Timeout = (int)new TimeSpan(0, AM_variables.timeOutBootLoader, 0).TotalMilliseconds;
                    using (var response = request.GetResponse())
                    using (var stream = response.GetResponseStream())
                    using (var data = new MemoryStream()){
                        stream.CopyTo(data);
                        // received is captured by both lambdas; the completion handler writes
                        // whatever bytes the work action stored.
                        received = data.ToArray();
                    }
                    progress(100, ConstantData.ITEM_ServerUpdate);
                };
                worker.Completed += (s, e) =>{
                    
                    Debug.Log(MessageType.Service, "Received boot files | DN:{0} SWF:{1}", application.DrawingNumber, application.Version);
                    if (e.Error != null || e.Cancelled)
                        return;
                    // CreateDirectory does nothing when the folder exists, so creating it both
                    // before start and here leaves one folder.
                    System.IO.Directory.CreateDirectory(ResourceUtilities.GetWorkFolder(application));
                    var path = Path.Combine(ResourceUtilities.GetWorkFolder(application), ConstantData.ITEM_ServerUpdate);
                    File.WriteAllBytes(path, received);
                    if (afterUpdate != null)
                        afterUpdate();
                };
                System.IO.Directory.CreateDirectory(ResourceUtilities.GetWorkFolder(application));
                worker.Progress += (s, progress) =>
                                             Debug.Log(MessageType.Service, "Received boot files | Progress:{0} {1}", progress.Percentage, progress.Message);
                // The anonymous state object carries the application, the worker and the callback;
                // the lambdas above use their own captured variables instead.
                worker.Start(new{application = application, worker = worker, afterUpdate = afterUpdate});
            }catch (Exception ex){
                Debug.LogError(MessageType.Service, ex.Message);
            }
        }
    }
}
