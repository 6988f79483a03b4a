/*
 * Main window of a ModernUI WPF application: its constructor builds the XAML-defined UI,
 * subscribes to system network-availability changes and hooks the Closing event, which ends the
 * whole process.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Navigation;
using System.Net.NetworkInformation;
using Renci.SshNet;
using System.Windows.Threading;
using System.Diagnostics;
using WF = System.Windows.Forms;
using Renci.SshNet.Common;

namespace DPD6NConfig
{
    public partial class MainWindow : FirstFloor.ModernUI.Windows.Controls.ModernWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(AvailabilityChanged);
            this.Closing += ModernWindow_Closing;
        }
        private void ModernWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Killing the current process stops every thread at once, so closing this window ends
            // the application, not just the window.
            Process.GetCurrentProcess().Kill();
            Environment.Exit(Environment.ExitCode);
        }
        private void AvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
         
        }

    }
}
