// Stand-in for DevExpress WPF (DevExpress.Xpf.Core), which is not served here: plain WPF windows and
// message boxes.
namespace DevExpress.Xpf.Core {
    using System.Windows;

    public class DXWindow : Window {
        public bool ShowIcon { get; set; } = true;
    }

    public static class DXMessageBox {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon) =>
            MessageBox.Show(messageBoxText, caption, button, icon);
    }
}

namespace DevExpress.Xpf.Core.Native {
    using System.IO;

    public static class StreamExtensions {
        public static string ReadToString(this Stream stream) => new StreamReader(stream).ReadToEnd();
    }
}
