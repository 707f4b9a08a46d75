// Stand-in for the AutoUpdater library that AboutWindow uses (IAutoUpdater, AutoUpdater, AutoUpdaterXml), which no
// package registry here serves. It holds only what AboutWindow calls. The update XML it reads, from an http(s) or
// file address, holds one entry per application id:
//
//   <updates>
//     <update appId="3D Vector Drawer">
//       <version>1.2.0.0</version>
//       <description>What the new version brings.</description>
//       <url>3dVectorDrawerSetup.exe</url>
//     </update>
//   </updates>
//
// <url> is the file to download and start; a relative url is taken relative to the XML's address.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using System.Xml;

namespace AutoUpdater
{
	/// <summary>
	/// The application that is updated, as the updater needs it.
	/// </summary>
	public interface IAutoUpdater
	{
		string ApplicationName { get; }
		string ApplicationID { get; }
		Uri UpdateXmlLocation { get; }
		Window Context { get; }
	}

	/// <summary>
	/// One application's entry in the update XML.
	/// </summary>
	public class AutoUpdaterXml
	{
		public Version Version;
		public string Description;
		public Uri DownloadUri;

		/// <summary>
		/// True when the update XML can be reached: the file exists, or an HTTP HEAD request succeeds.
		/// </summary>
		public static bool ExistsOnServer(Uri location)
		{
			if (location.IsFile)
				return File.Exists(location.LocalPath);
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(location);
				request.Method = "HEAD";
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					return (int)response.StatusCode < 300;
				}
			}
			catch (WebException)
			{
				return false;
			}
		}

		/// <summary>
		/// Reads the update XML at location and returns the entry whose appId is appId.
		/// </summary>
		public static AutoUpdaterXml Parse(Uri location, string appId)
		{
			XmlDocument doc = new XmlDocument();
			using (WebClient client = new WebClient())
			{
				doc.LoadXml(client.DownloadString(location));
			}
			foreach (XmlElement update in doc.DocumentElement.SelectNodes("update"))
			{
				if (update.GetAttribute("appId") != appId)
					continue;
				AutoUpdaterXml res = new AutoUpdaterXml();
				res.Version = new Version(update["version"].InnerText.Trim());
				res.Description = update["description"] == null ? "" : update["description"].InnerText.Trim();
				res.DownloadUri = new Uri(location, update["url"].InnerText.Trim());
				return res;
			}
			throw new XmlException("The update XML at " + location + " has no entry for " + appId + ".");
		}

		public bool IsNewerThan(Version version)
		{
			return this.Version > version;
		}
	}

	/// <summary>
	/// Downloads the update that the update XML names, starts it and closes the program.
	/// </summary>
	public class AutoUpdater
	{
		readonly string downloadFolder;

		public AutoUpdater(IAutoUpdater application)
		{
			// Each application's downloads go to a folder of its own under the temp folder.
			downloadFolder = Path.Combine(Path.GetTempPath(), application.ApplicationID + " update");
		}

		public void DoUpdate(IAutoUpdater application)
		{
			try
			{
				AutoUpdaterXml update = AutoUpdaterXml.Parse(application.UpdateXmlLocation, application.ApplicationID);
				Directory.CreateDirectory(downloadFolder);
				string file = Path.Combine(downloadFolder, Path.GetFileName(update.DownloadUri.LocalPath));
				using (WebClient client = new WebClient())
				{
					client.DownloadFile(update.DownloadUri, file);
				}
				Process.Start(file);
			}
			catch (Exception ex)
			{
				MessageBox.Show(application.Context, "The update could not be installed: " + ex.Message, application.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
			// The started setup replaces the program's files, so the program closes.
			Application.Current.Shutdown();
		}
	}
}
