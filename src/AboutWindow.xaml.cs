/*
 * Shows the installed version and checks in the background for update information. The constructor
 * starts a BackgroundWorker whose DoWork creates the updater and reads the update XML if it exists
 * on the server. It then passes the version label, description and update-button changes to the UI
 * thread through the Dispatcher. If the XML is missing or any exception occurs, placeholder text
 * is shown instead. The window also supplies, through IAutoUpdater, the application details the
 * updater reads.
 */
using Vector_Functions_3D;
using AutoUpdater;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace _3dVectorDrawer
{
	public partial class AboutWindow : Window, IAutoUpdater
	{
		/// <summary>
		/// Created on the worker thread; both update click handlers call DoUpdate on it.
		/// </summary>
		AutoUpdater.AutoUpdater thisUpdater;
		BackgroundWorker bgWorker;

		public AboutWindow()
		{
			this.thisUpdater = null;
			InitializeComponent();
			this.lbl_appVersion.Content = "Installed Version: " + this.ApplicationAssembly.GetName().Version;
			// Both update controls stay disabled unless the server version is newer than the
			// installed one.
			this.btn_update.IsEnabled = false;
			this.opt_update.IsEnabled = false;
			this.Closing += (sender, args) =>
			{
				this.Owner.Activate();
			};
			try
			{
				bgWorker = new BackgroundWorker();
				bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
				bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);
				if (bgWorker.IsBusy != true) bgWorker.RunWorkerAsync();
			}
			catch (Exception ex)
			{
				ConfigureToNoUpdateInformationIsAvailable();
			}
		}

		void bgWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				this.thisUpdater = new AutoUpdater.AutoUpdater(this);
				AutoUpdaterXml res = null;
				if (AutoUpdaterXml.ExistsOnServer(this.UpdateXmlLocation))
				{
					res = AutoUpdaterXml.Parse(this.UpdateXmlLocation, this.ApplicationID);
					// DoWork runs off the UI thread, so every control change goes through
					// Dispatcher.Invoke.
					this.Dispatcher.Invoke(() =>
					{
						this.lbl_appUpdateVersion.Content = "Update Available Version: " + res.Version;
						this.txt_description.AppendText(res.Description);
						if (res.IsNewerThan(this.ApplicationAssembly.GetName().Version))
						{
							this.btn_update.IsEnabled = true;
							this.opt_update.IsEnabled = true;
						}
					});
				}
				else
				{
					ConfigureToNoUpdateInformationIsAvailable();
				}
			}
			catch (Exception ex)
			{
				ConfigureToNoUpdateInformationIsAvailable();
			}
		}

		void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Runs after DoWork returns whether or not update info was found, because DoWork
			// catches its own exceptions.
			this.mdn_loading.Visibility = Visibility.Hidden;
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			thisUpdater.DoUpdate(this);
		}

		public void ConfigureToNoUpdateInformationIsAvailable()
		{
			// Dispatcher.Invoke lets this be called both from the worker thread and from the UI
			// thread.
			this.Dispatcher.Invoke(new Action(() =>
			{
				// Selecting everything first makes the Selection.Text assignment replace any
				// existing description rather than add to it.
				this.txt_description.SelectAll();
				this.lbl_appUpdateVersion.Content = "Update Available Version: --";
				this.txt_description.Selection.Text = "No description available.";
			}));
		}

		public string ApplicationName
		{
			get { return "3D Vector Drawer"; }
		}

		public string ApplicationID
		{
			get { return "3D Vector Drawer"; }
		}

		public System.Reflection.Assembly ApplicationAssembly
		{
			// Returns the assembly holding this code, whose version is shown and compared against
			// the update's version.
			get { return System.Reflection.Assembly.GetExecutingAssembly(); }
		}

		public ImageSource ApplicationIcon
		{
			get { return this.Icon; }
		}

		public Uri UpdateXmlLocation
		{
			get { return new Uri("http://apps.vectorupdates.example/3d_vector_drawer/update.xml"); }
		}

		public Window Context
		{
			get { return this; }
		}

		private void opt_close_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void opt_update_Click(object sender, RoutedEventArgs e)
		{
			thisUpdater.DoUpdate(this);
		}
	}
}
