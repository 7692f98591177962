/*
 * Singleton, reached through Instance, that controls the main window's visibility. Init must
 * receive the main window before SetMainWindowState or IsNormalState, both of which use the stored
 * window. A close request becomes a minimize. The state codes are 1 (show normal), 2 (minimize)
 * and 3 (hide from screen and taskbar).
 */
using PcConnection.Common;
using PcConnection.ViewModels;
using System;
using System.Windows;

namespace PcConnection.Views
{
    public class MainWindowStateManager
    {
        public static MainWindowStateManager Instance => m_Instance;
        static MainWindowStateManager m_Instance = new MainWindowStateManager();

        /// <summary>
        /// Named values for SetMainWindowState; both show the window (1).
        /// </summary>
        public static class State
        {
            public const int Default = 1;
            public const int Normal = 1;
        }
        private MainWindow mainWindow;

        public void Init(MainWindow _mainWindow)
        {
            mainWindow = _mainWindow;
            mainWindow.StateChanged += MainWindow_StateChanged;
            mainWindow.Closing += MainWindow_Closing;
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling Closing keeps the window alive, so closing it only minimizes; state 3 is
            // what hides it.
            e.Cancel = true;
            mainWindow.WindowState=WindowState.Minimized;
        }

        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            Console.WriteLine("状态改变:"+mainWindow.WindowState.ToString());
        }

        public void SetMainWindowState(int state)
        {
            // State 1 first calls StartupManager.OpenPcConnectionService. It then makes the window
            // visible, in the taskbar and Normal, setting each property only when it differs.
            if(state== 1)
            {
                StartupManager.OpenPcConnectionService();
                if (!mainWindow.IsVisible || mainWindow.Visibility != Visibility.Visible)
                {
                    mainWindow.Visibility = Visibility.Visible;
                }
                if (!mainWindow.ShowInTaskbar)
                {
                    mainWindow.ShowInTaskbar = true;
                }
                if (mainWindow.WindowState != WindowState.Normal)
                {
                    mainWindow.WindowState = WindowState.Normal;
                }
                // With no screen link open, the frame goes back to the BLE connect view; an open
                // link keeps the current page.
                if (!ScreenLinkManager.Instance.IsOpen)
                {
                    DIService.GetService<INavigationFrame>().Navigation<BleConnectView>();
                }
            }
            else if(state == 2)
            {
                if (!mainWindow.IsVisible || mainWindow.Visibility != Visibility.Visible)
                {
                    mainWindow.Visibility = Visibility.Visible;
                }
                if (!mainWindow.ShowInTaskbar)
                {
                    mainWindow.ShowInTaskbar = true;
                }
                if (mainWindow.WindowState != WindowState.Minimized)
                {
                    mainWindow.WindowState = WindowState.Minimized;
                }
            }
            else if (state == 3)
            {
                // The window stays loaded but is off screen and out of the taskbar until state 1
                // or 2 shows it again.
                mainWindow.Hide();
                mainWindow.Visibility=Visibility.Hidden;
                mainWindow.ShowInTaskbar =false;
            }
        }

        /// <summary>
        /// True only when all three hold: Normal state, shown in the taskbar, and visible. A
        /// minimized or hidden window returns false.
        /// </summary>
        public bool IsNormalState()
        {
            if(mainWindow.WindowState == WindowState.Normal&&mainWindow.ShowInTaskbar && mainWindow.IsVisible)
            {
                return true;
            }
            return false;
        }
    }
}
