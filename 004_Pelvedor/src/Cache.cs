/*
 * Serves items by key from memory, from files under BaseDirectory/Identifier, or from HTTP
 * downloads. The request indexer tries memory, then a file this cache wrote; otherwise it hands
 * the request to BeginRequest and returns the default at once. BeginRequest files the request
 * under its URL in pending, and StartNewRequest downloads each URL once at a time, sending
 * If-Modified-Since when a dated copy exists. The reply goes through ProcessResponse to
 * WriteToDisk, which converts, stores and saves it, and FirePending then completes every request
 * waiting on that URL. A timeout or cancel goes through Fail, which sends a null buffer down
 * before raising Failed; other download errors only raise Failed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using System.Net;
using System.Linq;
using System.Collections.Concurrent;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace Pelvedor
{
    [DebuggerDisplay ("{Count} items")]
    partial class Cache<TKey, TData>
    {
        protected const int MAXWAITTIME = 30000;

        protected const DecompressionMethods DefaultDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
        
        /// <summary>
        /// Held around file reads, deletes and the knownFiles set.
        /// </summary>
        readonly protected Object fileLock = new Object();
        /// <summary>
        /// Guards pending and running.
        /// </summary>
        readonly protected Object requestLock = new Object();
        /// <summary>
        /// Converted items by id, locked on the dictionary itself.
        /// </summary>
        readonly protected Dictionary<TKey, TData> cache;
        /// <summary>
        /// Requests waiting for each URL; all of a URL's requests are completed together when its
        /// download ends.
        /// </summary>
        readonly protected Dictionary<String, List<ICacheRequest<TKey>>> pending;
        /// <summary>
        /// URLs with a download in flight, so a second request for the same URL waits instead of
        /// downloading again.
        /// </summary>
        readonly protected HashSet<String> running;
        /// <summary>
        /// Paths written by WriteToDisk during this run. The request indexer reads only these, so a
        /// file left from an earlier run is downloaded again.
        /// </summary>
        readonly protected HashSet<String> knownFiles;

        
        /// <summary>
        /// Linked into every download. CancelPending cancels it and swaps in a fresh source, so
        /// later downloads are not born cancelled.
        /// </summary>
        protected CancellationTokenSource cancelationTokenSource;
        protected CancellationToken cancelationToken;

        string baseDirectory;
        public String BaseDirectory { get { return baseDirectory; } private set { baseDirectory = value; } }
        
        TData defaultValue;
        public TData DefaultValue { get { return defaultValue; } private set { defaultValue = value; } }

        string identifier;
        public String Identifier { get { return identifier; } private set { identifier = value; } }
        
        bool useMemoryCache;
        public bool UseMemoryCache { set { useMemoryCache = value; } }

		bool waitForDiskCache;
		public bool WaitForDiskCache { set { waitForDiskCache = value; } }

        /// <summary>
        /// Memory-only lookup: an id that is not in memory, or an expired one, gives DefaultValue,
        /// and nothing is fetched.
        /// </summary>
        public virtual TData this [TKey id] {
            get {
                TData item = default (TData);
                bool found;
                lock (cache) {
                    found = useMemoryCache && cache.TryGetValue (id, out item);
                }
                // With a 60 second lifetime, an item stored 61 seconds ago gives DefaultValue
                // although it is still in the dictionary.
                return found && !IsExpired (id) ? item : DefaultValue;
            }
            set {
                // Ignored when the memory cache is off; otherwise Stored records the time and may
                // evict the oldest entry.
                if (useMemoryCache) {
                    cache [id] = value;
                    Stored (id);
                }
            }
        }

        /// <summary>
        /// Returns what is available now and arranges the rest: memory first, then a known file,
        /// else a download whose requests are completed later through FireCompleted.
        /// </summary>
        internal virtual TData this [ICacheRequest<TKey> request] {
            get {
                if (useMemoryCache) {
                    lock (cache) {
                        TData item;
                        if (cache.TryGetValue (request.ID, out item)) {
                            return item;
                        }
                    }
                }

                // Without a directory there is no file to read: with a ByteConvertor the item is
                // downloaded, and without one default(TData) is returned.
                if (!String.IsNullOrWhiteSpace (request.Directory)) {
                    // For BaseDirectory /c, Identifier default, Directory img and FileName a.png,
                    // the path is /c/default/img/a.png.
                    string filePath = String.Join ("/", new String[] {
                        BaseDirectory,
                        Identifier,
                        request.Directory,
                        request.FileName
                    });

                    if (knownFiles.Contains (filePath)) {
						TData item = default (TData);

						var memCache = false;

						if(useMemoryCache)
						{
							lock (cache) {
								memCache = cache.TryGetValue(request.ID, out item);
							}

							if (memCache) {

								if(useMemoryCache)
								{
									lock (cache) {
										cache[request.ID] = item;
									}
								}
							}

							// With WaitForDiskCache the file is read and converted on this thread
							// and the item is returned directly.
							if(waitForDiskCache)
							{
								lock(fileLock)
								{
									byte[] buffer;
									try {
										buffer = File.ReadAllBytes(filePath);
									} catch (Exception) {
										// An unreadable file is forgotten and downloaded again;
										// the caller gets DefaultValue for now.
										knownFiles.Remove(filePath);
										BeginRequest(request);
										return defaultValue;
									}
									
									Exception exception = null;
									
									try {
										item = FileConvertor(request, buffer);
									} catch (Exception e) {
										Debug.WriteLine(" > Failed to convert "+request.ID + " with filebuffer: "+ buffer.Length);
										
										Debug.WriteLine(e);
										
										exception = e;
										
										
										// A file that cannot be converted is deleted, and the code
										// falls through to the asynchronous load below.
										File.Delete(filePath);
									}
									
									if(exception==null){
										// ProcessFromFallback runs only for requests without a
										// follow-on request.
										if(ProcessFromFallback != null && request.ContinueWith == null){
											item = ProcessFromFallback(request, item);
										}
										timer.Tick("from cache - "+ filePath);
										return item;
									}
								}
							}

							if (!memCache) {

								// Loads the file in the background, stores the result in memory
								// and then completes the request; the caller gets DefaultValue
								// right away.
								engine.LoadFileAsync(filePath).ContinueWith(t => {

									if (useMemoryCache)
									{
										lock (cache) {
											item = t.Result;

											cache[request.ID] = item;
										}
									}

									request.FireCompleted();
								});
							}

							return defaultValue;
						}

						// With the memory cache off, the file is read and converted synchronously
						// on every call.
						lock (fileLock) {
							try {
								byte[] buffer = File.ReadAllBytes (filePath);

								Exception exception = null;

								try {
									item = FileConvertor (request, buffer);
								}
								catch (Exception e) {
									Debug.WriteLine (" > Failed to convert " + request.ID + " with filebuffer: " + buffer.Length);

									Debug.WriteLine (e);

									exception = e;


									File.Delete (filePath);
								}

								if (exception == null) {
									if (ProcessFromFallback != null && request.ContinueWith == null) {
										item = ProcessFromFallback (request, item);
									}
									return item;
								}
							}
							catch (Exception ex) {

								// A failed read drops the path and starts a download, and the
								// method then ends with default(TData) rather than DefaultValue.
								// The same ending is reached when conversion failed above.
								knownFiles.Remove (filePath);

								BeginRequest (request);
							}
						}
                    }
                    else{
                        // For a path this cache has not written, the item is downloaded and
                        // DefaultValue is returned meanwhile.
                        BeginRequest (request);
                        return defaultValue;
                    }
                }
                else if (ByteConvertor != null) {
                    BeginRequest (request);
                    return defaultValue;
                }
                return default (TData);
            }
        }

        public DynamicConvertorDelegate<TKey,TData> ByteConvertor { get; private set; }
        public DynamicFromFileDelegate<TKey,TData> FileConvertor { get; private set; }
        public DynamicPreProcessorDelegate<TKey,TData> PreProcessor { get; set; }
        public DynamicProcessFromFallbackDelegate<TKey,TData> ProcessFromFallback { get; set; }
		
        /// <summary>
        /// Used both as the HttpClient timeout and for the token that cancels a download; it is 30
        /// seconds unless set.
        /// </summary>
        public TimeSpan Timeout { set; private get; }

        public int Count { get { return cache.Count; } }

        public Cache(TData defaultValue, DynamicConvertorDelegate<TKey, TData> convertor, DynamicFromFileDelegate<TKey, TData> fileConvertor, string baseDirectory)
            : this(defaultValue, convertor, fileConvertor, "default", baseDirectory, 6) { }

		/// <summary>
		/// Builds empty state and an engine whose loader converts files with FileConvertor, then
		/// registers this cache with WS for TData.
		/// </summary>
		public Cache(TData defaultValue, DynamicConvertorDelegate<TKey, TData> convertor, DynamicFromFileDelegate<TKey, TData> fileConvertor, String identifier, String baseDirectory, int maxConcurencyLevel = 6)
        {
            Identifier = identifier;

            cancelationTokenSource = new CancellationTokenSource();
            cancelationToken = cancelationTokenSource.Token;

            running = new HashSet<string>();
            cache = new Dictionary<TKey, TData>();
            pending = new Dictionary<string, List<ICacheRequest<TKey>>>();
            knownFiles = new HashSet<string>();

            DefaultValue = defaultValue;
            ByteConvertor = convertor;
            FileConvertor = fileConvertor;
            BaseDirectory = baseDirectory;

            Timeout = TimeSpan.FromSeconds(30);

            // The engine's loader passes a null request to FileConvertor, so a FileConvertor used
            // with asynchronous loads must accept null. Without a FileConvertor the loader yields
            // DefaultValue.
            engine = new CacheFileEngine<TData>(buffer => FileConvertor != null ? FileConvertor(null, buffer) : DefaultValue);
            timer = new CacheTimer(identifier);
            ws = new WS();
            WS.Register(typeof(TData), this);
        }

        /// <summary>
        /// An empty cache for a subclass that fills itself: no convertors, kept in the app's cache
        /// folder.
        /// </summary>
        internal Cache() : this(default(TData), null, null, "default", CacheRequestQueue.CacheFolder)
        {
            // Subclass caches keep their items in memory by default.
            useMemoryCache = true;
        }

        readonly CacheFileEngine<TData> engine;
        readonly CacheTimer timer;
        readonly WS ws;

        /// <summary>
        /// Raised when a download or a conversion fails.
        /// </summary>
        internal event EventHandler<CacheFailedEventArgs> Failed;

        public bool UsePreProcessor { get { return PreProcessor != null; } }

        /// <summary>
        /// The shared decryption of encrypted cache files.
        /// </summary>
        internal static readonly CacheEncryption EncryptDecrypt = new CacheEncryption();

        /// <summary>
        /// A short description of the cache's state, for the log.
        /// </summary>
        protected string Message
        {
            get { return String.Format("{0}: {1} items, {2} urls pending", Identifier, Count, pending.Count); }
        }

        /// <summary>
        /// Starts the download of a request, unless one for its URL is already running; the
        /// request waits with the others for that URL.
        /// </summary>
        internal void BeginRequest(ICacheRequest<TKey> request)
        {
            // Both steps always run. AddPending completes the request at once when its id is in
            // memory, yet StartNewRequest still downloads the URL unless a download for it is
            // already running.
            AddPending(request);
            StartNewRequest(request);
        }

        /// <summary>
        /// The item kept in memory for the id; false when there is none.
        /// </summary>
        internal bool TryGetValue(TKey id, out TData data)
        {
            lock (cache)
            {
                return cache.TryGetValue(id, out data);
            }
        }

        /// <summary>
        /// True while a request for the id waits for its download.
        /// </summary>
        internal bool IsRequesting(TKey id)
        {
            lock (requestLock)
            {
                // Scans every waiting list, so the cost grows with the number of pending requests.
                return pending.Values.Any(list => list.Any(r => Equals(r.ID, id)));
            }
        }

        /// <summary>
        /// Marks the request's URL as running; false when it already is.
        /// </summary>
        bool buildNewRequest(ICacheRequest<TKey> request)
        {
            lock (requestLock)
            {
                // HashSet.Add returns false for a URL that is already present, which is what keeps
                // downloads to one per URL.
                return running.Add(request.URL);
            }
        }

        /// <summary>
        /// Drops the requests waiting for an id, so nobody is told when it arrives.
        /// </summary>
        protected void EvictHandlers(TKey id)
        {
            lock (requestLock)
            {
                // Iterates a copy of the keys so that empty lists can be removed during the loop.
                foreach (var url in pending.Keys.ToList())
                {
                    pending[url].RemoveAll(r => Equals(r.ID, id));
                    if (pending[url].Count == 0)
                        pending.Remove(url);
                }
            }
        }

        /// <summary>
        /// Completes the requests that waited for the URL.
        /// </summary>
        void FirePending(string url)
        {
            List<ICacheRequest<TKey>> waiting;
            lock (requestLock)
            {
                if (!pending.TryGetValue(url, out waiting))
                    return;
                // The list is taken out under the lock and completed outside it, so a handler that
                // queues the same URL again starts a new list.
                pending.Remove(url);
            }
            foreach (var waiter in waiting)
                waiter.FireCompleted();
        }

        void fireFailed(Exception exception)
        {
            Debug.LogError(Services.MessageType.Service, "Cache {0}: {1}", Identifier, exception.Message);
            var handler = Failed;
            if (handler != null)
                handler(this, new CacheFailedEventArgs(exception));
        }

        void status(string message)
        {
            timer.Tick(message);
        }

        /// <summary>
        /// A redirect of a request that cannot follow it itself is only traced.
        /// </summary>
        void responseUrl(IResponse response, string url)
        {
            status("redirect of " + response.URL + " to " + url + " not followed");
        }

        /// <summary>
        /// Takes the request off its URL's list without completing or failing it; the download
        /// itself continues for any other waiters.
        /// </summary>
        internal void CancelRequest (ICacheRequest<TKey> request)
        {
            if (pending.ContainsKey (request.URL)) {
                bool changed;
                lock (requestLock) {
                    List<ICacheRequest<TKey>> list;
                    if (pending.TryGetValue (request.URL, out list)) {
                        changed = list.Remove (request);
                        if (changed) {
                            if (list.Count == 0) {
                                pending.Remove (request.URL);
                            }
                        }
                    }
                    else {
                        changed = false;
                    }
                }
            }
        }

        void AddPending (ICacheRequest<TKey> request)
        {
            // An id already in memory completes at once and joins no list.
            if (cache.ContainsKey(request.ID) )
            {
                request.FireCompleted();
            }
            else
			{
                lock(requestLock)
				{
                    List<ICacheRequest<TKey>> list;

                    if ( !pending.TryGetValue(request.URL, out list) )
					{
                        pending[request.URL] = list = new List<ICacheRequest<TKey>>();
                    }

                    list.Add(request);
                }
            }
        }

        public virtual void WriteToDisk (ICacheRequest<TKey> request, byte[] buffer) {
            WriteToDisk (request, buffer, true);
        }
		
		/// <summary>
		/// Turns a downloaded buffer into an item and places it, in order: optional PreProcessor,
		/// ByteConvertor, optional decryption, memory, an asynchronous file save, and a follow-on
		/// request. A null buffer stores nothing and returns without calling Complete; when called
		/// from ProcessResponse, the URL's waiters are still fired afterwards.
		/// </summary>
		public virtual void WriteToDisk(ICacheRequest<TKey> request,  byte[] buffer,  bool retryOnIOException) {
			PreProcessorInformation info = null;

			TData item = default (TData);

			if (buffer == null) {
				item = DefaultValue;
			}
			else {
				bool preprocessed;

				Exception exception=null;

				if (UsePreProcessor) {
					try {
						// A throwing PreProcessor counts as not preprocessed. Its exception is
						// kept so that a FallBackOutputPath can take the buffer.
						PreProcessor (request, buffer, out preprocessed, out info);
					} catch (Exception e) {
						exception = e;
						preprocessed = false;
						info = PreProcessorInformation.Empty;
					}
				}
				else {
					preprocessed = false;
					info = PreProcessorInformation.Empty;
				}

				if (preprocessed) {
					// Preprocessing that reports success but gives no information raises Failed
					// and leaves item at default, which becomes DefaultValue below for reference
					// types.
					if (info == null) {
						fireFailed (new InvalidDataException ("Failed to process request"));
					}
					else {
						// The converter sees the preprocessed bytes, and those bytes are what gets
						// written later.
						buffer = info.Buffer;

						try {
							item = ByteConvertor (request, buffer);
						} catch (Exception e) {
							exception = e;
							item = default (TData);
						}
					}
				}
				else {
					try {
						item = ByteConvertor (request, buffer);
					} catch (Exception e) {
						exception = e;
						item = default (TData);
					}
				}

				// A null item, as from a failed conversion of a reference type, is neither stored
				// nor saved.
				if (item == null) {
					item = DefaultValue;
				}
				else if (buffer != null) {
					if (!String.IsNullOrWhiteSpace (request.OutputPath)) {
						// When a fallback path exists and conversion failed, the buffer goes to
						// the fallback branch instead.
						if (string.IsNullOrEmpty (request.FallBackOutputPath) || exception == null) {
							string filePath = String.Join("/", new String[] {
								BaseDirectory,
								Identifier,
								request.OutputPath
							});

							// The item is in memory before the file exists, since the save below
							// is asynchronous.
							if (useMemoryCache) {
								lock (cache) {
									cache[request.ID] = item;
								}
							}

							lock (fileLock) {
								// The path is known before the save finishes. A read that fails in
								// the meantime drops the path and downloads again.
								knownFiles.Add (filePath);
							}

							if (request.SaveEncrypted == true)
							{
								Exception internalException=null;

								try
								{
									// The raw bytes go to a temporary file under the temp folder,
									// Identifier and the request's directory, and that file is
									// decrypted with the request's token. The decrypted bytes
									// replace the buffer that is saved.
									string path = Path.Combine(Path.GetTempPath(), Identifier);

									if(!string.IsNullOrEmpty(request.Directory))
									{
										path = Path.Combine(path,request.Directory);
									}

									string tempFile = Path.Combine(path, request.FileName);

									lock(fileLock)
									{
										if(!Directory.Exists(path))
										{
											Directory.CreateDirectory(path);
										}

										File.WriteAllBytes(tempFile, buffer);
									}

									byte[] decrypted = Cache<string,object>.EncryptDecrypt.DecryptFile(tempFile, request.EncryptionToken, false);
									
									if(decrypted != null)
										buffer = decrypted;

								}
								catch(Exception bufferException)
								{
									
									// If the temporary file cannot be handled, the failure is
									// ignored when the cached file at the final path can be
									// decrypted.
									bool skip = false;
									
									try{
										byte[] decrypted = Cache<string,object>.EncryptDecrypt.DecryptFile(filePath, request.EncryptionToken, false);
										
										if(decrypted!=null)
											skip = true;
									}
									catch
									{}
									
									if(!skip)
									{
										internalException = bufferException;


									}
								}

								if(internalException!=null)
								{
									// On failure, encryption is turned off for this request, Fail
									// sends a null buffer down and raises Failed, and the path is
									// forgotten. The item already put in memory stays there.
									request.SaveEncrypted = false;

									Fail(request,internalException);

									lock (fileLock)
									{
										knownFiles.Remove (filePath);
									}

									return;
								}
							}


							// Writes unless the request's overwrite argument is false and the file
							// already exists. For example, Arguments {overwrite: false} with an
							// existing file leaves that file untouched.
							if (			(request.Arguments == null
							                 || !request.Arguments.ContainsKey ("overwrite")
							                 || (bool)request.Arguments ["overwrite"] == true
							                 || !File.Exists (filePath))
							    && (exception == null
							        || request.FallBackOutputPath == null)
							    && buffer != null) {
								timer.Tick ("writing to file: " + filePath);

								// A failed save is retried after 5000 ms on a background queue
								// with the same flag, so with retryOnIOException it repeats every
								// 5 seconds until a save succeeds. A successful save is flushed to
								// the OS.
								engine.SaveFile (filePath, buffer).ContinueWith (t =>
								{
									if (!t.Result) {
										if (retryOnIOException) {
											ws.DispatchAfter (5000).DispatchOnBackground (() => {
												lock (fileLock) {
													WriteToDisk (request, buffer, retryOnIOException);
												}
											});
										}
									}
									else {
										ws.DispatchOnBackground (() => {
											ws.FlushToOSAsync (filePath);
										});
									}
								});

							}

							// The follow-on request is completed with this URL and queued under
							// its own URL; AddPending fires it at once when its id is already in
							// memory.
							if (request.ContinueWith != null) {
								request.ContinueWith.Complete(request.URL);
								AddPending (request.ContinueWith);
							}

							IResponse response = request as IResponse;

							if (response != null) {
								DateTime lastModifiedDate;

								Object oLastModified;

								// For mode-aware items, each container in Activities with a mode
								// beyond NoFlags sets the item's Mode, so the last such container
								// wins.
								if (typeof(CacheBaseModeAware).IsAssignableFrom (typeof(TData))) {
									lock (cache) {
										foreach (IViewContainer container in Activities.Values) {
											if (container.Mode > CacheComponentMode.NoFlags) {
												CacheBaseModeAware item2 = item as CacheBaseModeAware;
												if (item2 != null) {
													item2.Mode = container.Mode;
												}
											}
										}
									}
								}

								// A buffer that DownloadedFile recognises as a file is kept in
								// memory as DownloadedFile.Cached rather than as the converted
								// item.
								if (DownloadedFile.IsBufferAFile (buffer)) {
									if (useMemoryCache) {
										lock (cache) {
											cache[request.ID] = (TData)DownloadedFile.Cached;
										}
									}
								}
								else if (response.Headers.TryGetValue ("Last-Modified", out oLastModified)) {

									// A Last-Modified older than the stored item's CacheTimeStamp
									// keeps the stored item and marks the response Cached. For
									// example, a header of 10:00 against a stamp of 11:00 keeps
									// the old item.
									lastModifiedDate = Convert.ToDateTime (oLastModified);

									TData cachedResponse;

									lock (cache) {
										if (cache.TryGetValue (request.ID, out cachedResponse)) {
											DatedCachedResponse previous = cachedResponse as DatedCachedResponse;
											DatedCachedResponse next = item as DatedCachedResponse;

											if (previous != null && next != null && lastModifiedDate < previous.CacheTimeStamp) {

												item = (TData)(Object)previous;

												response.Cached = true;
											}
										}
									}

									if (useMemoryCache) {
										lock (cache) {
											cache[request.ID] = item;
										}
									}
								}
								else if (useMemoryCache) {
									lock (cache) {
										cache[request.ID] = item;
									}
								}
							}
						}
						else {
								// Fallback branch: with the memory cache off or a follow-on
								// request, the raw buffer is saved at FallBackOutputPath;
								// otherwise the item only goes to memory.
								if ((!useMemoryCache) || request.ContinueWith != null) {
									string filePath = String.Join ("/", new String[] {
										BaseDirectory,
										Identifier,
										request.FallBackOutputPath
									});

									if ((request.Arguments == null
									     || !request.Arguments.ContainsKey ("overwrite")
									     || (bool)request.Arguments ["overwrite"] == true
									     || !File.Exists (filePath)) && buffer != null) {
										timer.Tick ("writing (fallback) " + request.ID + " to file: " + filePath);

										engine.SaveFile (filePath, buffer);
									}
								}
								else {
									lock (cache) {
										cache [request.ID] = item;
									}
								}
						}
					}
					else if (useMemoryCache) {
							lock (cache) {
								cache[request.ID] = item;
							}
					}
				} 
				else {
					item = DefaultValue;
				}

				// Complete records the URL as the request's result.
				request.Complete(request.URL);
				request.History += "," + "buffer set";

				if (!useMemoryCache || request.ContinueWith != null) {
					if (ProcessFromFallback != null && request.ContinueWith == null) {
						item = ProcessFromFallback (request, item);
					}
				}
				
				// The file behind a file buffer is deleted once it has been handled.
				if (DownloadedFile.IsBufferAFile (buffer)) {
					engine.DeleteFileAsync (buffer);
				}
			}
		}

        /// <summary>
        /// Declared async void, so callers cannot await it and every exception must be caught
        /// inside. Only the first request for a URL downloads; later ones wait in pending until
        /// FirePending.
        /// </summary>
        protected virtual async void StartNewRequest(ICacheRequest<TKey> request) {
            if (buildNewRequest(request))
			{
                using (var timeoutTokenSource = new CancellationTokenSource())
				{
					var HttpClientHandler = new HttpClientHandler ();
                    // With the default flags, both GZip and Deflate responses are decompressed
                    // automatically.
                    if ((DefaultDecompression & DecompressionMethods.GZip) != DecompressionMethods.None)
					{
                        HttpClientHandler.AutomaticDecompression = DecompressionMethods.GZip;
                    }

                    if ((DefaultDecompression & DecompressionMethods.Deflate) != DecompressionMethods.None)
					{
                        HttpClientHandler.AutomaticDecompression |= DecompressionMethods.Deflate;
                    }

                    // Either this timer or CancelPending ends the download through the linked
                    // token.
                    timeoutTokenSource.CancelAfter (Timeout);
                    
                    CancellationTokenSource linked = CancellationTokenSource.CreateLinkedTokenSource (cancelationToken, timeoutTokenSource.Token);

                    try {


						var HttpClient = new HttpClient(HttpClientHandler);

						HttpClient.Timeout = Timeout;

						var HttpRequestMessage = new HttpRequestMessage (HttpMethod.Get, request.URL);

						// The request's headers (its authorization) go with it.
						if (request.WebHeaderCollection != null)
							foreach (string name in request.WebHeaderCollection)
								HttpRequestMessage.Headers.TryAddWithoutValidation (name, request.WebHeaderCollection [name]);

						IResponse response = request as IResponse;

						if (response != null) {
							DateTime lastCachedWriteTime;

							// first try the memory cache.
							bool inMemoryCache;

							TData cached;

							lock (cache)
							{
								inMemoryCache = cache.TryGetValue(request.ID, out cached);
							}
						
							// The date for If-Modified-Since comes from the item's CacheTimeStamp,
							// else from a Last-Modified header kept from an earlier reply, else
							// there is none.
							if (inMemoryCache) {
								Object oOLastChanged;

								DatedCachedResponse datedCachedResponse = cached as DatedCachedResponse;
								if (datedCachedResponse != null) {
									lastCachedWriteTime = datedCachedResponse.CacheTimeStamp;
								}
								else if (response.Headers.TryGetValue ("Last-Modified", out oOLastChanged)) {
									lastCachedWriteTime = Convert.ToDateTime (oOLastChanged);
								}
								else {
									lastCachedWriteTime = DateTime.MinValue;
								}
							}
							else
							{
								// Looks at the file the download is written to and fills memory
								// with it, so a 304 reply has something to serve.
								bool isFile = File.Exists (Path.Combine (BaseDirectory, Identifier, response.OutputPath));
							
								//ofwel fallback file, ofwel cache file beschikbaar
								if ( isFile )
								{
									status ("pre-caching file " + this.BaseDirectory + "/"+ this.Identifier +"/"+ response.OutputPath);

									// The file's UTC write time becomes the If-Modified-Since
									// date.
									lastCachedWriteTime = File.GetLastWriteTimeUtc (Path.Combine (BaseDirectory, Identifier, response.OutputPath));

									try {
										if (File.Exists (Path.Combine (BaseDirectory, Identifier, response.OutputPath)))
										{

										byte[] fileBuffer = File.ReadAllBytes (Path.Combine (BaseDirectory, Identifier, response.OutputPath));


										// Memory is filled here whether or not useMemoryCache is
										// set.
										if (DownloadedFile.IsBufferAFile (fileBuffer)) {
											lock (cache) {
												cache[request.ID] = (TData)DownloadedFile.Cached;
											}
										}
										else {
											Exception exception = null;

											TData item;

											try {
												item = FileConvertor (request, fileBuffer);
											} catch (Exception e) {
												exception = e;
												item = default (TData);
											}

											if (exception == null) {
												lock (cache) {
													cache [request.ID] = item;
												}
											}
										}

										if (typeof(CacheBaseModeAware).IsAssignableFrom (typeof(TData))) {
											foreach (IViewContainer container in Activities.Values) {
												if (container.Mode > CacheComponentMode.NoFlags) {
													// When conversion failed and a container has a mode,
													// the id is missing from memory, this read throws,
													// and the catch below takes it.
													CacheBaseModeAware item = (CacheBaseModeAware)(Object)cache [request.ID];

													item.Mode = container.Mode;
												}
											}
										}

										}
									}
									catch (Exception ex) {
										// Errors while pre-caching only break into an attached
										// debugger; the download still goes ahead.
										if (Debugger.IsAttached) {
											Debugger.Break ();
										}
									}
								}
								else
								{
									status ("will cache file " + this.BaseDirectory + "/"+ this.Identifier +"/"+ response.OutputPath);

									lastCachedWriteTime = DateTime.MinValue;
								}
							}


							if (lastCachedWriteTime != DateTime.MinValue) {
								// Sent only when a date was found. A 304 reply then needs the item
								// in memory to count as not modified.
								HttpRequestMessage.Headers.IfModifiedSince = new DateTimeOffset (lastCachedWriteTime);
							}
						}



						var HttpResponseMessage = await HttpClient.SendAsync (HttpRequestMessage,HttpCompletionOption.ResponseContentRead,linked.Token);

						var buffer = await HttpResponseMessage.Content.ReadAsByteArrayAsync ();

						bool notModified;
						lock (cache) {
							// Both a 304 and an item in memory are needed. A 304 without one is
							// not a success code, so ProcessResponse gets a null buffer.
							notModified = HttpResponseMessage.StatusCode == HttpStatusCode.NotModified && cache.ContainsKey (request.ID);
						}

						// Not modified: the copy read from the cache stays, and the requests
						// waiting for it are completed with it.
						if (notModified) {
							request.History += ", not modified";
							FirePending (request.URL);
						}
						else {
							// Any status outside 200 to 299 sends a null buffer, so nothing is
							// stored but the waiters are still completed.
							ProcessResponse(request, HttpResponseMessage.IsSuccessStatusCode ? buffer : null);
						}

						if (response != null) {
							IEnumerable<string> val;

							if (HttpResponseMessage.Headers.TryGetValues ("Status", out val) ) {
								request.History += ", status: " + String.Join (",", val);

								// Only the first comma-separated value is parsed, so a Status of
								// 304,200 gives 304. A non-numeric value throws into the general
								// catch.
								response.Headers ["Status"] = Int32.Parse (String.Join (",", val).Split (',') [0]);
							}

							// True for a Status of 304 or 206 when a body was read.
							response.AlwaysDownProccess = (
								response.Headers.ContainsKey ("Status")
								&& (
												(int)response.Headers ["Status"] == 304
											 || (int)response.Headers ["Status"] == 206
								   )
								&& buffer != null
							);
						}

						KeyValuePair<string, IEnumerable<string>>[] headers = HttpResponseMessage.Headers.ToList().ToArray();

						// Each header value is copied into response.Headers, so for a repeated
						// header the last value stays.
						foreach (var pair in headers) {
							foreach (string value in pair.Value) {
								FieldInfo field = typeof(WebHeaderCollection).GetField (pair.Key, BindingFlags.Static | BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.NonPublic);

								if (field != null && response != null) {
									response.Headers [pair.Key] = field.GetValue (request.WebHeaderCollection);
								}
								else if (response != null) {
									response.Headers [pair.Key] = value;
								}

								// A redirect is followed only for an IResponse that has an output
								// path, a location different from its URL and a 302 status, and
								// whose History is not exactly pre_query.
								if (pair.Key.ToLowerInvariant().Contains ("location")
								    && response != null
								    && !String.IsNullOrWhiteSpace (response.OutputPath)
								    && !"pre_query".Equals (response.History, StringComparison.OrdinalIgnoreCase)
								    && !response.URL.Equals (value)
								    && HttpResponseMessage.StatusCode == HttpStatusCode.Redirect) {
									string url2 = value;

									// A relative location is prefixed with the request's scheme,
									// :// and host; any port is dropped.
									if (url2.StartsWith ("/")) {
										Uri item = new Uri (response.URL);

										url2 = item.Scheme + "://" + item.Host + url2;
									}

									InternalDataRequest wsCreator = response as InternalDataRequest;

									if (wsCreator != null) {
										// The new request keeps the id and directory, and its file
										// name gets the serialized id and cache name appended.
										wsCreator = new InternalDataRequest (
											response.ID,
											url2,
											Path.GetFileName (response.OutputPath)
											+ new OutputPathHelper (new KeyValuePair<string,object> ("string-hash", response.ID), new KeyValuePair<string,object> ("cache-id", Path.GetFileName (response.OutputPath))).Serialized
											,
											Path.GetDirectoryName (response.OutputPath)
										);

										if (request.ContinueWith != null) {
											wsCreator.ContinueWith = request.ContinueWith as ICacheRequest<string>;
										}
										else {
											// Without a follow-on request, the redirected download
											// may take up to 3600 seconds.
											wsCreator.Timeout = TimeSpan.FromSeconds (3600);
										}

										wsCreator.History += ", pre_query";


										if (response.Arguments != null) {
											foreach (string key2 in response.Arguments.Keys) {
												wsCreator [key2] = response.Arguments [key2];
											}
										}

										// Looks up WS.GetRequest for the response's ContentSource
										// type and calls BeginRequest on what it returns, passing
										// the new request.
										object request2 = typeof(WS).GetMethod (
											"GetRequest",
											BindingFlags.Static | BindingFlags.Public | BindingFlags.IgnoreCase | BindingFlags.NonPublic
										)
										                                  .MakeGenericMethod (
											new Type[] {
												response.ContentSource
											}
										                                      )
										                                  .Invoke (
											null,
											new object[] {
												wsCreator
											}
										                                      );
										request2.GetType ()
											.GetMethod ("BeginRequest", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
											.Invoke (request2, new object[] { wsCreator });
										// Ends only the loop over this header's values; the
										// remaining headers are still copied.
										break;
									}
									else {
										responseUrl (response, url2);
									}
								}
							}
						}

						if (linked.IsCancellationRequested) {
							// A cancellation that arrived after the reply still fails this
							// request, although its waiters were already completed.
							request.FireFailed (new Exception ("Timeout while connection to " + request.URL));
						}

						HttpResponseMessage.Dispose ();
					}
					catch (HttpRequestException e) {
						Debug.WriteLine ("Http exception ");
						Debug.WriteLine (e);

						// Raises Failed only; the request is not sent down through
						// ProcessResponse.
						fireFailed (e);
					}
					catch (OperationCanceledException e) {
						// True when this download's own timer fired and the cache-wide token was
						// not cancelled, which makes it a timeout rather than a cancel.
						var single = timeoutTokenSource.IsCancellationRequested && cancelationToken.IsCancellationRequested == false;

						Fail (
							request,
							single

							? new TimeoutException (
								String.Format (
									"The http request for \"{0}\" took more then {1} seconds",
									request.URL,
									Timeout.TotalSeconds
								)
							)
							: new Exception (
								String.Format (
									"The http request for \"{0}\" was canceled",
									request.URL
								)
							)
						);
					}
					catch (IOException e) {
						Exception ioExcp = e;

						// Walks the inner exceptions for the first WebException with one of the
						// listed statuses.
						while (ioExcp != null) {
							WebException webExcep = ioExcp as WebException;

							if (webExcep != null
							    && ( webExcep.Status == WebExceptionStatus.ConnectionClosed
							         || webExcep.Status == WebExceptionStatus.ConnectFailure
							         || webExcep.Status == WebExceptionStatus.KeepAliveFailure
							         || webExcep.Status == WebExceptionStatus.NameResolutionFailure
							         || webExcep.Status == WebExceptionStatus.ProtocolError
							         || webExcep.Status == WebExceptionStatus.RequestCanceled
							         || webExcep.Status == WebExceptionStatus.ConnectFailure
							         || webExcep.Status == WebExceptionStatus.ReceiveFailure
							         || webExcep.Status == WebExceptionStatus.RequestCanceled
							         || webExcep.Status == WebExceptionStatus.SecureChannelFailure
							         || webExcep.Status == WebExceptionStatus.SendFailure
							         || webExcep.Status == WebExceptionStatus.Timeout
							         || webExcep.Status == WebExceptionStatus.TrustFailure
							         || webExcep.Status == WebExceptionStatus.ProxyNameResolutionFailure
							         || webExcep.Status == WebExceptionStatus.PipelineFailure
							         || webExcep.Status == WebExceptionStatus.ProtocolError
							         || webExcep.Status == WebExceptionStatus.UnknownError

							       )
							) {

								Debug.WriteLine ("Http exception: ");

								Debug.WriteLine (webExcep);
								try {
									// The error body is read only for the debug log, and any
									// failure while reading it is ignored.
									var response_stream = webExcep.Response.GetResponseStream ();

									var read_buffer = new byte[webExcep.Response.ContentLength];

									MemoryStream ms = new MemoryStream (read_buffer);
									response_stream.CopyTo (ms);
									var response_string = System.Text.Encoding.UTF8.GetString (ms.ToArray ());
									Debug.WriteLine ("Http exception body: " + response_string);
								} catch { }


								string url = request.URL;

								// charat counts the slashes, less one for an http URL. A URL of
								// scheme http with host h and path /a/b/c has 5 slashes, giving 4,
								// so the loop runs twice: it invokes GetRequest for the full URL
								// and then for it without /c.
								int charat = url.Length - url.Replace ("/", "").Length;

								if (url.StartsWith ("http")) {
									charat--;
								}

								while (charat >= 3) {
									charat--;

									int pos = url.LastIndexOf ("/");

									var p =
										this.GetType ()
									    .GetMethod (
											"GetRequest",
											BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase
										)
									    .MakeGenericMethod (typeof (string))
									    .Invoke (
											null,
											new object[] { InternalDataRequest.Create (Convert.ToString (request.ID), url) }
										);

									try {
										url = url.Substring (0, pos);
									} catch {
										url = url.Substring (0, url.LastIndexOf ("/"));
									}
								}
								// Only the first matching WebException is handled; Failed is
								// raised afterwards in every case.
								break;
							}
							ioExcp = ioExcp.InnerException;
						}
						fireFailed (e);
					}
					catch (Exception e) {
						fireFailed (e);
					}
					finally {
						// Frees the URL so that the next request for it can download.
						lock (this.requestLock)
						{
							this.running.Remove ( request.URL );
						}

						HttpClientHandler.Dispose ();
					}
				}
			}
		}

        private void ProcessResponse(ICacheRequest<TKey> request, byte[] blob){
            if (blob != null) {
                request.History += ",buffer set in first stack";
            }
            // History is captured before WriteToDisk so that the log shows both what came before
            // and what WriteToDisk added.
            String firstStack = request.History;

            WriteToDisk (request, blob);
            FirePending (request.URL);
            
            timer.Tick ("http request completed " + request.URL + " in stack: " +firstStack +",continue with:"+ request.History + " ", request);
        }

        protected void Fail(ICacheRequest<TKey> request, Exception exception){
            // Unwraps one level per call: an AggregateException around an IOException is failed as
            // the IOException, but an inner InvalidOperationException is not unwrapped.
            if (exception is InvalidOperationException || exception is AggregateException){
                if (exception.InnerException != null && (exception.InnerException is InvalidOperationException) == false) {
                    Fail (request, exception.InnerException);
                    return;
                }
            }

            // send it down in case of  cache.
            ProcessResponse (request, null);
            fireFailed (exception);
        }

        internal void ClearMemoryCache (bool abortPending = false)
		{
			lock (cache) {
                cache.Clear();
            }

			// Only with abortPending are running downloads cancelled too.
			if (abortPending) {
                CancelPending ();
            }
        }
		
		internal void CancelPending ()
		{
			cancelationTokenSource.Cancel ();

			// A new source follows the cancel so that downloads started afterwards are not
			// cancelled at once.
			cancelationTokenSource = new CancellationTokenSource ();
            cancelationToken = cancelationTokenSource.Token;
        }

		internal void ClearFilesOlderThan (TimeSpan maximumAge, string searchPattern = "*.*")
		{
			// Removes the whole BaseDirectory/Identifier folder recursively under fileLock; errors
			// go to the caller.
			lock (fileLock)
			{
				try {
                    string directory = String.Concat (
                                           BaseDirectory, "/", Identifier
                                       );

					Directory.Delete (directory, true);
                }
                catch (Exception e) {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Entry limit and lifetime for the id indexer; a value of zero or less turns each off.
        /// </summary>
        int capacity;
        TimeSpan lifetime;
        /// <summary>
        /// Store time of each id set through the id indexer.
        /// </summary>
        readonly Dictionary<TKey, DateTime> stored = new Dictionary<TKey, DateTime> ();

        /// <summary>
        /// A memory cache of at most capacity entries, each kept for lifetime seconds.
        /// </summary>
        internal Cache (int capacity, int lifetime) : this ()
        {
            this.capacity = capacity;
            this.lifetime = TimeSpan.FromSeconds (lifetime);
            // A memory cache of text keeps each download as its UTF-8 text.
            if (typeof (TData) == typeof (string))
                ByteConvertor = (request, buffer) => (TData)(object)System.Text.Encoding.UTF8.GetString (buffer);
        }

        /// <summary>
        /// Whether the entry has outlived the cache's lifetime; entries never expire without one.
        /// </summary>
        bool IsExpired (TKey id)
        {
            if (lifetime <= TimeSpan.Zero)
                return false;
            DateTime time;
            lock (stored) {
                // An id with no stored time counts as expired, so items put in memory by downloads
                // are hidden from the id indexer once a lifetime is set.
                return !stored.TryGetValue (id, out time) || DateTime.UtcNow - time >= lifetime;
            }
        }

        /// <summary>
        /// Notes when the entry was stored; beyond the capacity the oldest entry is dropped.
        /// </summary>
        void Stored (TKey id)
        {
            lock (stored) {
                stored [id] = DateTime.UtcNow;
                if (capacity <= 0 || stored.Count <= capacity)
                    return;
                // With capacity 2, storing a, b and then c removes a from both dictionaries.
                var oldest = stored.OrderBy (s => s.Value).First ().Key;
                stored.Remove (oldest);
                lock (cache) {
                    cache.Remove (oldest);
                }
            }
        }
    }

    internal class CacheProcessHandler
    {
    }
}
