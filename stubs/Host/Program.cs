// The host stand-in's start: Host.exe <model file> <manifest.addin>...
using System;
using System.Windows.Forms;

namespace Host
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Host.exe <model file> <manifest.addin>...");
                return 2;
            }
            Application.EnableVisualStyles();
            var window = new MainWindow();
            Session.Window = window;
            // Manifests come from the arguments here; Revit reads .addin files from its add-in
            // folders.
            for (int i = 1; i < args.Length; i++)
            {
                var manifest = args[i];
                Session.Guard(manifest, () => AddIn.LoadManifest(manifest));
            }
            Session.Guard("Open " + args[0], () => Session.Open(args[0]));
            Application.Run(window);
            return 0;
        }
    }
}
