/*
 * Shows a modal prompt asking whether to accept a pairing request from a device. The prompt is
 * centred, stays on top, can be dragged, and closes itself after 25 seconds. ShowWindow runs on
 * the UI dispatcher and builds the dialog through OnShowWindow, which parks it in the static
 * dialogWindow so only one prompt is open at a time. After the window closes, ShowWindow reads
 * IsAccept and IsRemember to add or remove the device's MAC in the remembered list.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ConnectCore;

using PcConnection.Common;
using PcConnection.ViewModels;

namespace PcConnection.Views;

/// <summary>
///     AcceptConnectionDialog.xaml 的交互逻辑
/// </summary>
public partial class AcceptConnectionDialog
{
    /// <summary>
    /// Non-null only while a prompt is showing. ShowWindow clears it once ShowDialog returns, so
    /// the next request can open a new prompt.
    /// </summary>
    private static AcceptConnectionDialog dialogWindow;

    public AcceptConnectionDialog(ConnectResult connectionData)
    {
        InitializeComponent();
        //25秒内无响应，自动关闭
        Task.Delay(25000).ContinueWith(t =>
        {
            // The timer closes the window without setting DialogResult or IsAccept, so a timeout
            // counts as a rejection.
            Application.Current.Dispatcher.Invoke(Close);
        });
        MouseLeftButtonDown += AcceptConnectionDialog_MouseLeftButtonDown;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
        Topmost = true;
        textBlock.Text = MultiLanguageManage.GetString("AcceptPairingRequestText", connectionData.DeviceName);
        // The checkbox starts from whether this MAC is already remembered, so the earlier choice
        // is shown again.
        RememberBox.IsChecked = PcConnection.ViewModels.ConnectedDeviceHelper.Instance.IsRemember(connectionData.Mac);
        Loaded += AcceptConnectionDialog_Loaded;
    }

    private void AcceptConnectionDialog_Loaded(object sender, RoutedEventArgs e)
    {
        
    }

    private void AcceptConnectionDialog_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        DragMove();
    }

    public bool IsRemember { get; private set; }
    public bool IsAccept { get; set; }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        // The checkbox is read before DialogResult is set, because setting DialogResult closes the
        // modal window.
        IsRemember = RememberBox.IsChecked.GetValueOrDefault();
        DialogResult = false;
    }

    private void Button_Click_1(object sender, RoutedEventArgs e)
    {
        IsRemember = RememberBox.IsChecked.GetValueOrDefault();
        // IsAccept is set only here, so ShowWindow sees true only after this button; the other
        // button or a timeout leaves it false.
        DialogResult = IsAccept = true;
    }

    /// <summary>
    /// Blocks the caller until the dialog closes, because Invoke is synchronous and ShowDialog is
    /// modal. A rejection or timeout always removes the remembered MAC, whatever the checkbox says.
    /// A request that arrives while another dialog is open is refused and changes nothing.
    /// </summary>
    public static bool ShowWindow(ConnectResult connectionData)
    {
        AcceptConnectionDialog dialog = null;
        Application.Current.Dispatcher.Invoke(() =>
        {
            if (dialogWindow is not null)
                return;
            OnShowWindow(connectionData);
            // This runs only after ShowDialog has returned, so the closed dialog's properties are
            // already final when it is handed out.
            dialog = dialogWindow;
            dialogWindow = null;
        });
        if (dialog is null)
            return false;

        var connected = dialog.IsAccept;
        if (connected)
        {
            if (dialog.IsRemember)
            {
                PcConnection.ViewModels.ConnectedDeviceHelper.Instance.AddRemember(connectionData.Mac);
            }
            else
            {
                PcConnection.ViewModels.ConnectedDeviceHelper.Instance.RemoveRemember(connectionData.Mac);
            }
        }
        else
        {
            PcConnection.ViewModels.ConnectedDeviceHelper.Instance.RemoveRemember(connectionData.Mac);
        }

        return connected;
    }

    private static bool OnShowWindow(ConnectResult connectionData)
    {
        if (dialogWindow is not null)
            return false;
        dialogWindow = new AcceptConnectionDialog(connectionData);
        // Blocks until the window closes; ShowWindow takes the outcome from IsAccept rather than
        // from this value.
        return dialogWindow.ShowDialog().GetValueOrDefault();
    }
}
