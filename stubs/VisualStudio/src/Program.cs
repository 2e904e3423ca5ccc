// Stands in for Visual Studio: devenv.exe, started as Visual Studio is:
//     devenv.exe [Solution.sln] [/command "ObmeRix.CheckSolution platform|configuration|out.plog"]
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.Win32;

namespace DevEnv
{
    /// <summary>
    /// Creates the main window and the services, creates the package class BelraVex.ObmeRix.ObmeRix and sites it,
    /// then raises the shell's start-up events (the shell is up, the solution given is opened) and runs the command
    /// given with /command. It stays open until its main window is closed (a /command run of the package closes it
    /// with File.Exit).
    /// </summary>
    public static class Program
    {
        public const int E_FAIL = unchecked((int)0x80004005), E_NOTIMPL = unchecked((int)0x80004001), E_INVALIDARG = unchecked((int)0x80070057);
        /// <summary>The Visual Studio version the package reads its keys for (the colour theme of 14.0).</summary>
        public const string VisualStudioVersion = "14.0";

        public static MainForm Window;
        public static CommandTable Table;
        public static ServiceProvider Services;
        public static Dte Dte;
        public static Shell Shell;
        public static SolutionService Solution;
        public static OutputWindow OutputWindow;
        public static SolutionExplorer Explorer;
        public static BelraVex.ObmeRix.ObmeRix Package;

        [STAThread]
        public static int Main(string[] args)
        {
            string solution = null, command = null;
            for (int i = 0; i < args.Length; i++)
                if (string.Equals(args[i], "/command", StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length)
                    command = args[++i];
                else
                    solution = args[i];

            System.Windows.Forms.Application.EnableVisualStyles();
            Start();
            Window.Shown += (s, e) =>
            {
                Shell.ShellIsUp();
                if (solution != null)
                    OpenSolution(solution);
                if (command != null)
                {
                    int space = command.IndexOf(' ');
                    Window.ExecuteCommand(space < 0 ? command : command.Substring(0, space), space < 0 ? string.Empty : command.Substring(space + 1));
                }
            };
            System.Windows.Forms.Application.Run(Window);
            return 0;
        }

        /// <summary>Writes the colour theme key, makes the main window and the services, and sites the package.</summary>
        public static void Start()
        {
            // Visual Studio 14.0 keeps its colour theme here (Application.GetVSColorThemeGUID reads it); the value is the
            // GUID of the theme chosen in Tools > Options > Environment, here the Light theme.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\VisualStudio\" + VisualStudioVersion
                + @"\ApplicationPrivateSettings\Microsoft\VisualStudio"))
                if (key.GetValue("ColorTheme") == null)
                    key.SetValue("ColorTheme", "de3dbbcd-f642-433c-8353-8f1df4370aba");

            Table = new CommandTable(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObmeRix.vsct"));
            Window = new MainForm();
            Window.CreateControl();
            Dte = new Dte();
            Shell = new Shell();
            Solution = new SolutionService();
            OutputWindow = new OutputWindow();
            Services = new ServiceProvider();
            Services.Add(typeof(SVsActivityLog), StandIn.For<IVsActivityLog>(new ActivityLog()));
            Services.Add(typeof(SVsTaskSchedulerService), StandIn.For<ITaskSchedulerService>(new TaskSchedulerService()));
            Services.Add(typeof(SVsShell), StandIn.For<IVsShell>(Shell));
            Services.Add(typeof(SVsUIShell), StandIn.For<IUIShellService>(new UIShell()));
            Services.Add(typeof(SVsSolution), StandIn.For<IVsSolution>(Solution));
            Services.Add(typeof(SVsResourceManager), StandIn.For<IVsResourceManager>(new ResourceManager()));
            Services.Add(typeof(SVsOutputWindow), StandIn.For<IVsOutputWindow>(OutputWindow));
            Services.Add(typeof(SVsUIShellOpenDocument), StandIn.For<IVsUIShellOpenDocument>(new OpenDocument()));
            Services.Add(typeof(IVsUIShellOpenDocument), Services.Get(typeof(SVsUIShellOpenDocument)));
            Services.Add(typeof(VsTextManagerClass), StandIn.For<IVsTextManager>(new TextManager()));
            Services.Add(typeof(EnvDTE._DTE), StandIn.For<IDte>(Dte));

            Package = new BelraVex.ObmeRix.ObmeRix();
            ((IVsPackage)Package).SetSite(Services);
        }

        /// <summary>Opens a solution as Visual Studio does: the solution service's sinks, then DTE's Opened.</summary>
        public static void OpenSolution(string path)
        {
            CloseSolution();
            Explorer.Open(path);
            Window.Text = Path.GetFileNameWithoutExtension(path) + " - Microsoft Visual Studio (stand-in)";
            Solution.Opened();
            Dte.EventObjects.Solution.RaiseOpened();
        }

        public static void CloseSolution()
        {
            if (!Explorer.Solution.IsOpen)
                return;
            Dte.EventObjects.Solution.RaiseBeforeClosing();
            Solution.Closing();
            Explorer.Close();
            Solution.Closed();
            Dte.EventObjects.Solution.RaiseAfterClosing();
        }

        /// <summary>On closing: DTE's OnBeginShutdown, the solution closed, the package closed.</summary>
        public static void ShutDown()
        {
            Dte.EventObjects.Environment.RaiseBeginShutdown();
            CloseSolution();
            ((IVsPackage)Package).Close();
        }
    }
}
