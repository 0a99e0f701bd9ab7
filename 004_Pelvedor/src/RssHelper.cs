/*
 * Turns an RSS item's HTML into the page that LoadHtml shows. ParsHTML picks an image URL from an
 * img tag, the item's imageurl tag or the data source's media groups, and strips the media
 * markers. It then wraps the HTML in the item's link if it has one and has the image downloaded
 * before an img tag is added. While markers cannot be resolved, it reruns itself on the main
 * thread every 100 ms, keeping the try count per item in parsHtmlRetries.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using UIKit;
using CoreGraphics;
using System.Web;
using System.Collections.Generic;

namespace Pelvedor
{
	partial class RssHelper
	{
		internal delegate void DownloadImageToCacheDelegate(string url, System.Action<string,string> onDone);
		/// <summary>
		/// Try count per item between runs: read and removed on entry, and written back just before
		/// a retry is scheduled.
		/// </summary>
		private static readonly Dictionary<CMSListContent,int> parsHtmlRetries = new Dictionary<CMSListContent,int>();
		internal enum RssImageTypes{
		None = 0,
		NormalImage,
		EnclosureImage,
		HTMLImage
		}
		public static void ParsHTML (CMSListContent activeItem, bool showImage, DownloadImageToCacheDelegate makeImageLocal, Action<string> LoadHtml, bool isClickable = true)
		{
			var webviewAlreadyLoaded = false;

			if (activeItem == null)
				return;
			string html = activeItem.Value.ToString();
			if (html == null)
				return;
			// Iframe media is rewritten first; the flag keeps the imageurl tag from being used for
			// such HTML.
			if(html.ToLower ().Contains ("<iframe"))
			{
				WebViewWithJavascriptProvider jsprovider = new WebViewWithJavascriptProvider();
				html = jsprovider.ParseHtmlWithIFrameMedia(html);
				webviewAlreadyLoaded = true;
			}
		    //download image to local image file if needed

			//Check share image
			var imageUrl = string.Empty;
			var iframeMediaVideo = string.Empty;
			if(html.Contains("<img")){
				// Takes the last img src value up to its quote: <p>x</p><img src="a.jpg" /> gives
				// a.jpg.
				imageUrl = html.Split(new string[] { "<img src=\"" }, StringSplitOptions.RemoveEmptyEntries).Last().Split('"')[0].Replace("\" /></a></div>",string.Empty).Replace("\" alt=\"",string.Empty).Replace("\" style=\"max-width:1024px;\"","");
				// The URL, the src prefix and every /> are removed, so the image is shown only by
				// the tag added after download.
				html = html.Replace (imageUrl, string.Empty).Replace("<img src=\"",string.Empty).Replace("/>",string.Empty);
				Console.WriteLine ("["+imageUrl +"]");
				Console.WriteLine ("["+html+"]");
			}
			else if(!webviewAlreadyLoaded && showImage && activeItem.Tags.ContainsKey ("imageurl")) {
			    
				imageUrl = activeItem.Tags ["imageurl"].ToString ();    
				// A URL already in the image cache becomes the /IMAGES?FILE= form; it then no
				// longer starts with http, so no download is queued for it below.
				if(RemoteImageDownloader.Current.IsURLInCache(imageUrl))
				    imageUrl = "/IMAGES?FILE=" + imageUrl;
			}
			else
			{
			    //Check HTML for image tags and enclure
				var reg = "<img([\\w\\W]+?)[\\\"\\\']>";
				var xreg = "<(embed|iframe|FLASH|TFD)[\\w\\W]+?(?!<\\/(embed|iframe)>)<\\/(embed|iframe)>";
				
				
				// HTML still holding an iframe is loaded as it is, skipping markers, link and
				// image handling.
				if (html.ToLower ().Contains ("<iframe")) {
					LoadHtml (html);
					return;
				}
				var _imageMatch = System.Text.RegularExpressions.Regex.Match (html, reg);
				var _imagemedieMatch = System.Text.RegularExpressions.Regex.Match (html, xreg);

				if (_imageMatch.Success) {
					var arrImageString = _imageMatch.Value.Split (new string[] { "src=\"" }, StringSplitOptions.None);
					var arrsource = new string[2];

					RssImageTypes imageType;

					if (arrImageString.Length > 1) {
						arrsource = arrImageString [1].Split (new string[] { "\"" }, StringSplitOptions.None);
						var arralt = _imageMatch.Value.Split (new string[] { "alt=\"" }, StringSplitOptions.None);
						imageType = RssImageTypes.EnclosureImage;
						imageUrl = arrsource [0];
					} else {
						arrImageString = _imageMatch.Value.Split (new string[] { "<img" }, StringSplitOptions.None);
						imageType = RssImageTypes.HTMLImage;

						imageUrl = arrImageString [1].
							Replace ("\"", "").
							Replace (" src=", "").
							Replace ("&amp;", "&").
							Replace (">", "").Replace ("\\", "");

					}

					if (RemoteImageDownloader.Current.IsURLInCache (imageUrl))
						imageUrl = "/IMAGES?FILE=" + imageUrl;
				} else {
					imageUrl = string.Empty;
				}
					
			}

			int teller;
			parsHtmlRetries.TryGetValue (activeItem, out teller);
			parsHtmlRetries.Remove (activeItem);
			TordalixXMLDataSource ds = activeItem.ParentDataSource as TordalixXMLDataSource;
			if(ds != null)
			{

				// Markers look like tordalixmedia=&quot;Type|Id&quot;; this first pass uses only
				// the first marker to pick the image URL.
				var posMedia = html.IndexOf ("tordalixmedia=");
				if(posMedia!=-1)
				{

					var html2 = html.Substring(posMedia);
					while (!string.IsNullOrEmpty(html2))
					{
						Console.WriteLine("Looking for more...");
						Console.WriteLine(html2);
						if ( html2.IndexOf ("tordalixmedia=")!=-1)
						{
							// Example: tordalixmedia=&quot;Photo|17&quot; class=x gives the token
							// &quot;Photo|17&quot;, then "Photo|17", so type Photo and id 17.
							var media = html2.Split (new string[]{"tordalixmedia="}, StringSplitOptions.RemoveEmptyEntries)[0];
							media = media.Split (' ') [0];
							
							media = media.Replace ("&quot;", "\"");
							var split = media.Split ('|');

							var type = split [0].Trim().Trim('"');
							var id = split [1].Trim().Trim('"');
							
							var dsm = ds.AudioAndImageGroups.Where (a => a.Type == type && a.Id == id).FirstOrDefault ();
							if (dsm != null)
							{
								// The group's best match for the screen size becomes the image;
								// VideoTiles groups get it wrapped in a thumbnail address.
								imageUrl = dsm.GetBestMatch (UIScreen.MainScreen.GetBestScreenSize());
								switch(dsm.Type)
								{
									case "VideoTiles":
										imageUrl = "http://backend.example/VideoThumbnails/Get.ashx?stream="+imageUrl;
										break;
								}
							}
							break;
							
						}
						html2 = html2.Substring(1);
					}
				}

			}


			// With a content link that starts with http and is not an mp3, the whole HTML becomes
			// a white, undecorated link to it.
			if (isClickable && activeItem.Tags.ContainsKey ("content link")) {

				var imageClickableLink = activeItem.Tags ["content link"] as string;
				if (!string.IsNullOrEmpty (imageClickableLink) && imageClickableLink.StartsWith ("http") && !imageClickableLink.ToLower ().Contains (".mp3")) {
					html = "<a style=\"text-decoration:none;\" href=\"" +
						imageClickableLink + "\">" + "<font color=#FFFFFF>" + html + "</font>" + "</a>";

				}

			}

			if(ds!=null && html.Contains("tordalixmedia="))
			{
				while (true) {
					// teller counts passes across retries; once it is over 20, an unresolved
					// marker stops the loop and the HTML is used as it stands.
					++teller;
					if (html.IndexOf ("tordalixmedia=") == -1)
						break;
					var split = html.Split (new string[]{"tordalixmedia="}, StringSplitOptions.RemoveEmptyEntries);
					var replace = split [1].Split (' ') [0];
					replace = replace.Replace ("&quot;", "\"");
					var split2 = replace.Split ('|');

					var type = split2 [0].Trim().Trim('"');
					var id = split2 [1].Trim().Trim('"');
					// An empty id means the marker is not filled in yet, so the parse reruns after
					// 100 ms on the main thread and this run ends without calling LoadHtml.
					if(string.IsNullOrEmpty(id))
					{
					    if(teller > 20)
							break;
						else
						{
							parsHtmlRetries[activeItem] = teller;
							Task.Run(async ()=>{
								await Task.Delay(100);
								UIApplication.SharedApplication.InvokeOnMainThread(()=>{
									ParsHTML(activeItem,showImage,makeImageLocal,LoadHtml,isClickable);
								});
							});
							return;
						}

					}
					Console.WriteLine ("[" + teller + "][" + type + "][" + id + "]");
					// Markers not in the escaped &quot; form are left to a later run, in the same
					// way as an empty id.
					if (!html.Contains ("tordalixmedia=&quot;" + type + "|" + id + "&quot;"))
					{
						
						if (teller > 20)
							break;

						Console.WriteLine("WILL REPLACE AUTO LOADED");
						parsHtmlRetries[activeItem] = teller;
						Task.Run(async ()=>{
							await Task.Delay(100);
							UIApplication.SharedApplication.InvokeOnMainThread(()=>{
								ParsHTML(activeItem,showImage,makeImageLocal,LoadHtml,isClickable);
							});
						});
						return;
						
					}

					// An unknown group stops the loop and leaves its marker in the HTML.
					var dsm = ds.AudioAndImageGroups.Where (a => a.Type == type && a.Id == id).FirstOrDefault ();
					if (dsm == null) {
						break;
					}
					if (dsm != null) {
						// Each resolved marker is removed, so the loop ends once none remain.
						html = html.Replace ("tordalixmedia=&quot;" + type + "|" + id + "&quot;","");
						
						// An image exactly as wide as CalcHeight's value is preferred; otherwise
						// GetBestImage chooses from all sources.
						var imageUrlAr = dsm.Images.Where (d => d.Width == UIScreen.MainScreen.CalcHeight());
						if (imageUrlAr.Any()) {
							imageUrl = imageUrlAr.FirstOrDefault ().Src;
						} else {
							imageUrl = GetBestImage (showImage, dsm.Images.Select (d => d.Src).ToList ());
														
						}

						// The largest audio is recorded, and its presence appends the fixed
						// offline notice to the loaded HTML.
						var audioUrlAr = dsm.Audios.Where (d => d.Size == dsm.Audios.Max (d2 => d2.Size));
						if (audioUrlAr.Any ())
							iframeMediaVideo = audioUrlAr.FirstOrDefault ().Src;
						
					}
				}
			}


			// Only http URLs are downloaded; otherwise the HTML is loaded at once.
			if (!string.IsNullOrEmpty (imageUrl) && imageUrl.StartsWith ("http"))
			{
				RemoteImageDownloader.Current.AddImageForDownloadToCache (imageUrl, image => {
					UIApplication.SharedApplication.InvokeOnMainThread (() => {
						// On the main thread the item's image file becomes the cached file when it
						// exists, else the remote URL.
						if(File.Exists(image))
							activeItem.ActiveRssItem.ImageFile = image;
						else
							activeItem.ActiveRssItem.ImageFile = imageUrl;
					});
					string url = imageUrl;
					if(url.StartsWith("/"))
						url = AppDelegate.LocalServerUrl + url;
					html = "<html><body style='margin:0px;padding:0px;'><img src='"+url+"' /></body></html>"+html;
					if (makeImageLocal != null) {
						// makeImageLocal's callback loads the HTML with the URL replaced by the
						// /IMAGES?FILE= form.
						makeImageLocal (imageUrl, (file, content) => {
							var oldUrl = (imageUrl.StartsWith ("/") ? AppDelegate.LocalServerUrl : "") + imageUrl;
							html = html.Replace ("" + oldUrl + "", "/IMAGES?FILE=" + imageUrl);
							if (string.IsNullOrEmpty (iframeMediaVideo)) {
								LoadHtml(html);
							} else {
								LoadHtml(html + 
									"Dit artikel bevat een bestand dat niet beschikbaar is in de offline modus. Activeer de app online om het artikel te kunnen bekijken.");
							}
						});
					} else {
						// Without makeImageLocal, the URL points into the cache under the
						// downloader's generated name plus .jpg.
						html = html.Replace (imageUrl, "/IMAGES://Cache/"+RemoteImageDownloader.Current.GenerateLocalFileName(imageUrl)+".jpg");
						if (string.IsNullOrEmpty (iframeMediaVideo)) {
							LoadHtml(html);
						} else {
							LoadHtml(html + 
								"Dit artikel bevat een bestand dat niet beschikbaar is in de offline modus. Activeer de app online om het artikel te kunnen bekijken.");
						}
					}


				});
			}
			else
			{
				if (string.IsNullOrEmpty (iframeMediaVideo)) {
					LoadHtml(html);
				} else {
					LoadHtml(html + 
						"Dit artikel bevat een bestand dat niet beschikbaar is in de offline modus. Activeer de app online om het artikel te kunnen bekijken.");
				}
			}



		}
	}
}
