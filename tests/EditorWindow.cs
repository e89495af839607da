using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CWGenericSDKModule;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using SDKTYPELIBLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenbeFen.SDKModule.FFBlockModeEditor.Tests
{
    /// <summary>The SDK manager as a host hands it over; it keeps the errors it is given.</summary>
    internal sealed class RecordingHost : SDKHost, ISDKUserInteraction
    {
        public readonly List<string> Errors = new List<string>();

        public void ErrorMessage(string moduleName, string message)
        {
            Errors.Add(message);
        }
    }

    /// <summary>
    /// The editor in a window, joined as the example host joins it: the device data of the example,
    /// the init string handed over, then Initialize.
    /// </summary>
    internal sealed class EditorWindow : IDisposable
    {
        public const enumSDKStdAttributeObserver Value = enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_VALUE;
        public const enumSDKStdAttributeObserver Handling = enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_HANDLING;
        public const enumSDKStdAttributeObserver Label = enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_LABEL;
        public const enumSDKStdAttributeObserver Menu = enumSDKStdAttributeObserver.SDK_STDATTR_OBSERVER_MENU;

        public readonly RecordingHost Host = new RecordingHost();
        public readonly GenericFFBlockModeEditor Editor = new GenericFFBlockModeEditor();
        public readonly Form Form = new Form();

        public EditorWindow(string initString, Action<RecordingHost> changeDevice = null)
        {
            Host.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "device.txt"));
            if (changeDevice != null)
            {
                changeDevice(Host);
            }
            Form.ClientSize = new Size(760, 360);
            Editor.Dock = DockStyle.Fill;
            Editor.InitString = initString;
            Editor.SDKManager = Host;
            Form.Controls.Add(Editor);
            Form.Show();
            Editor.Initialize();
            Application.DoEvents();
        }

        public TreeList Tree { get { return Editor.Controls.OfType<TreeList>().Single(); } }
        public TextBox Message { get { return Editor.Controls.OfType<TextBox>().Single(); } }
        public SimpleButton Apply { get { return Buttons.Single(b => b.Text == "Apply"); } }
        public SimpleButton Cancel { get { return Buttons.Single(b => b.Text == "Cancel"); } }

        private IEnumerable<SimpleButton> Buttons
        {
            get { return Editor.Controls.OfType<Panel>().Single().Controls.OfType<SimpleButton>(); }
        }

        /// <summary>Shown rows as "type|tag|target|actual|normal", texts trimmed.</summary>
        public string[] Rows()
        {
            return Tree.DisplayedNodes().Select(RowText).ToArray();
        }

        public string RowText(TreeListNode node)
        {
            return string.Join("|", Enumerable.Range(0, 5).Select(i => Text(node, (Columns)i)));
        }

        public string Text(TreeListNode node, Columns column)
        {
            object value = node[Tree.Columns[(int)column]];
            return value == null ? "" : value.ToString().Trim();
        }

        /// <summary>The shown row whose Tag column holds tag.</summary>
        public TreeListNode Row(string tag)
        {
            return Tree.DisplayedNodes().Single(n => Text(n, Columns.Tag) == tag);
        }

        public void Click(TreeListNode node, Columns column)
        {
            Tree.ClickCell(node, Tree.Columns[(int)column]);
        }

        public void Press(Control control, Keys key)
        {
            MethodInfo onKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
            onKeyDown.Invoke(control, new object[] { new KeyEventArgs(key) });
        }

        /// <summary>The Target pop-up while it is open, else null.</summary>
        public PopupCheckEdits Popup
        {
            get { return Form.Controls.OfType<PopupCheckEdits>().SingleOrDefault(); }
        }

        /// <summary>The modes the open pop-up offers, top to bottom.</summary>
        public string[] Offered()
        {
            return Popup.Controls.OfType<CheckEdit>().Where(c => c.Visible).OrderBy(c => c.Top).Select(c => c.Text).ToArray();
        }

        /// <summary>The modes the open pop-up shows checked, top to bottom.</summary>
        public string[] Checked()
        {
            return Popup.Controls.OfType<CheckEdit>().Where(c => c.Checked).OrderBy(c => c.Top).Select(c => c.Text).ToArray();
        }

        /// <summary>Clicks the Target cell of the row with tag: once to focus the row, once to open the pop-up.</summary>
        public void OpenTarget(string tag)
        {
            Click(Row(tag), Columns.Target);
            if (Popup == null)
            {
                Click(Row(tag), Columns.Target);
            }
        }

        /// <summary>Opens the Target pop-up of the row, sets the modes and presses Enter.</summary>
        public void Edit(string tag, string check, string uncheck = null)
        {
            OpenTarget(tag);
            Check(check, true);
            if (uncheck != null)
            {
                Check(uncheck, false);
            }
            PopupKey(Keys.Enter);
        }

        public void Check(string mode, bool isChecked)
        {
            Popup.Controls.OfType<CheckEdit>().Single(c => c.Text == mode).Checked = isChecked;
        }

        /// <summary>Enter or Escape in the pop-up, as a key press reaches it.</summary>
        public void PopupKey(Keys key)
        {
            MethodInfo processDialogKey = typeof(Control).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic);
            processDialogKey.Invoke(Popup.Controls[0], new object[] { key });
        }

        /// <summary>The colour in the middle of a row's State cell, as the tree paints it.</summary>
        public Color StateColor(string tag)
        {
            using (Bitmap bitmap = new Bitmap(Tree.Width, Tree.Height))
            {
                Tree.DrawToBitmap(bitmap, new Rectangle(Point.Empty, Tree.Size));
                Rectangle cell = Tree.CellBounds(Row(tag), Tree.Columns[(int)Columns.State]);
                return bitmap.GetPixel(cell.Left + cell.Width / 2, cell.Top + cell.Height / 2);
            }
        }

        /// <summary>The Configurator once Ctrl+Shift+C has opened it.</summary>
        public Configurator Configurator
        {
            get
            {
                object controller = typeof(GenericFFBlockModeEditor).GetField("_Controller", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Editor);
                return (Configurator)controller.GetType().GetField("_Configurator", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller);
            }
        }

        public void Dispose()
        {
            Form.Dispose();
        }
    }
}
