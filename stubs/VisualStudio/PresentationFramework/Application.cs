// Stands in for Visual Studio's WPF piece that Mono lacks: System.Windows.Application of PresentationFramework.
// The package's host (devenv.exe) is a Windows Forms program, so there is no WPF application: Current is null.
namespace System.Windows
{
    public class Application : System.Windows.Threading.DispatcherObject
    {
        public static Application Current
        {
            get { return null; }
        }
    }
}
