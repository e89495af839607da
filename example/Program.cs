// Example host: does the SDK host's part for the Block Mode Editor and no more. It creates the control
// in a window, hands it the init string and the device data file from the command line, initializes
// it, and locks or unlocks it with the Lock check box.
using System;
using System.Drawing;
using System.Windows.Forms;
using CWGenericSDKModule;
using SDKTYPELIBLib;
using ZenbeFen.SDKModule.FFBlockModeEditor;

namespace ExampleHost
{
    /// <summary>The SDK manager handed to the control; it prints the errors it is given.</summary>
    internal sealed class ConsoleSDKManager : SDKHost, ISDKUserInteraction
    {
        public void ErrorMessage(string moduleName, string message)
        {
            Console.Error.WriteLine("{0}: {1}", moduleName, message);
        }
    }

    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: ExampleHost.exe <init string> <device data file>");
                return 2;
            }
            ConsoleSDKManager manager = new ConsoleSDKManager();
            manager.Load(args[1]);

            GenericFFBlockModeEditor editor = new GenericFFBlockModeEditor();
            editor.Dock = DockStyle.Fill;
            editor.InitString = args[0];
            editor.SDKManager = manager;

            CheckBox lockBox = new CheckBox();
            lockBox.Text = "Lock";
            lockBox.Dock = DockStyle.Top;
            lockBox.CheckedChanged += (sender, e) =>
            {
                if (lockBox.Checked) editor.Lock();
                else editor.Unlock();
            };

            Form form = new Form();
            form.Text = "Block Mode Editor";
            form.ClientSize = new Size(760, 360);
            form.Controls.Add(editor);
            form.Controls.Add(lockBox);
            form.Load += (sender, e) => editor.Initialize();
            Application.Run(form);
            return 0;
        }
    }
}
