/*
 * Tests the Configurator, which the editor opens on Ctrl+Shift+C, along with locking from the host
 * and COM registration. The helpers find option groups by caption and radio buttons by text
 * anywhere in the Configurator's control tree, then press its Restart button. This restarts the
 * editor with the init string composed from those choices. The tests then check the rows, the
 * error shown, or the enabled state of the tree and buttons.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ZenbeFen.SDKModule.FFBlockModeEditor.Tests
{
    /// <summary>Configurator, lock from the host, COM registration.</summary>
    public class HostTests
    {
        /// <summary>Checks the radio button with the text in the option group with the caption.</summary>
        private static void Choose(Configurator configurator, string option, string choice)
        {
            // Captions are compared after trimming, and All makes nested containers searchable.
            GroupBox group = All(configurator).OfType<GroupBox>().Single(g => g.Text.Trim() == option);
            group.Controls.OfType<RadioButton>().Single(r => r.Text == choice).Checked = true;
        }

        private static Control[] All(Control parent)
        {
            // Flattens the control tree depth-first: each control, followed by all its
            // descendants.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c))).ToArray();
        }

        private static void Restart(Configurator configurator)
        {
            All(configurator).OfType<Button>().Single(b => b.Text == "Restart").PerformClick();
        }

        [Fact]
        public void ConfiguratorComposesAnInitStringAndRestartsTheEditorWithIt()
        {
            using (EditorWindow window = new EditorWindow("Access=Online"))
            {
                // Press calls the protected OnKeyDown through reflection, so the tree handles the
                // shortcut as if it had been typed.
                window.Press(window.Tree, Keys.Control | Keys.Shift | Keys.C);
                Configurator configurator = window.Configurator;
                Assert.True(configurator.Visible);
                // The Configurator starts from the editor's current init string.
                Assert.Equal("Access=Online", configurator.InitString);

                Choose(configurator, "ReverseMode", "True");
                Choose(configurator, "BlockTypeGroup", "Collapsed");
                // The composed string also carries attributes left unchanged, such as the default
                // BlockTypeGroup and ReverseMode seen in the theory below.
                Assert.Equal("Access=Online;BlockTypeGroup=Collapsed;ReverseMode=True", configurator.InitString);
                Restart(configurator);

                // The first field of each row is the Type column: one header row per menu, an
                // empty separator row, and, when collapsed, one row per block type.
                Assert.Equal(new[] { "Inputs", "Analog Input", "PID Control", "", "Outputs", "Analog Output" },
                    window.Rows().Select(r => r.Split('|')[0]));
                Assert.Equal("Auto | Cas", window.Text(window.Row("FIC-101"), Columns.Target));

                // Closing only hides it; the key shows the same one again.
                configurator.Close();
                // Close only hides the window, so the next shortcut shows the same instance again.
                Assert.False(configurator.Visible);
                window.Press(window.Tree, Keys.Control | Keys.Shift | Keys.C);
                Assert.Same(configurator, window.Configurator);
                Assert.True(configurator.Visible);
                configurator.Dispose();
            }
        }

        [Fact]
        public void RestartWithAnotherEntryPointShowsOnlyThatMenusBlocks()
        {
            using (EditorWindow window = new EditorWindow("Access=Online"))
            {
                window.Press(window.Tree, Keys.Control | Keys.Shift | Keys.C);
                Configurator configurator = window.Configurator;
                Choose(configurator, "EntryPoint", "[Present]");
                // The "[Present]" choice takes the entry point name from the group's text box.
                All(configurator).OfType<GroupBox>().Single(g => g.Text.Trim() == "EntryPoint").Controls.OfType<TextBox>().Single().Text = "MENU_OUTPUTS";
                Restart(configurator);
                configurator.Dispose();

                // Only the output menu's block is shown, in the format
                // type|tag|target|actual|normal.
                Assert.Equal(new[] { "Analog Output|FV-101|Man|Man|Auto" }, window.Rows());
            }
        }

        [Fact]
        public void RestartShutsDownAGroupWhoseMenuNeverReportedItsItems()
        {
            object[,] menus = { { "MENU_INPUTS", null, (short)2 }, { "MENU_OUTPUTS", null, (short)2 }, { "MENU_SPARE", null, (short)2 } };
            // The device menu variable is replaced before initialization with three entries;
            // column 2 holds the object type, as Parse lays out a menu.
            using (EditorWindow window = new EditorWindow("Access=Online", host => host.Set("DTMOBJECTS.0.__SDK__BLOCKMODEMENU", EditorWindow.Menu, menus)))
            {
                window.Press(window.Tree, Keys.Control | Keys.Shift | Keys.C);
                Configurator configurator = window.Configurator;
                Restart(configurator);
                configurator.Dispose();

                // After the restart only the Inputs and Outputs groups appear; without collapsing,
                // the two inputs are numbered.
                Assert.Equal(new[] { "Inputs", "Analog Input 1", "Analog Input 2", "PID Control", "", "Outputs", "Analog Output" },
                    window.Rows().Select(r => r.Split('|')[0]));
            }
        }

        /// <summary>
        /// Each case picks a bad choice and expects both the composed init string and a fragment of
        /// the single error the host records.
        /// </summary>
        [Theory]
        [InlineData("Access", "[Missing]", "BlockTypeGroup=Disabled;ReverseMode=False", "Mandatory attribute \"Access\" is missing")]
        [InlineData("Access", "? WrongValue ?", "Access=? WrongValue ?;BlockTypeGroup=Disabled;ReverseMode=False", "contains not allowed value \"? WrongValue ?\"")]
        [InlineData("ShowState", "? SemiHide ?", "Access=Online;BlockTypeGroup=Disabled;ReverseMode=False;ShowState=? SemiHide ?", "Optional attribute \"ShowState\"")]
        [InlineData("Style", "Unknown", "Access=Online;BlockTypeGroup=Disabled;ReverseMode=False;Style=Unknown;Skin=Caramel", "Not know value 'Unknown' for attribute Style")]
        public void ConfiguratorsMissingAndInvalidChoicesShowTheError(string option, string choice, string initString, string error)
        {
            using (EditorWindow window = new EditorWindow("Access=Online"))
            {
                window.Press(window.Tree, Keys.Control | Keys.Shift | Keys.C);
                Configurator configurator = window.Configurator;
                Choose(configurator, option, choice);
                Assert.Equal(initString, configurator.InitString);
                Restart(configurator);
                configurator.Dispose();

                // A failed restart shows the message box in place of the tree.
                Assert.True(window.Message.Visible);
                Assert.False(window.Tree.Visible);
                Assert.Contains(error, Assert.Single(window.Host.Errors));
            }
        }

        [Fact]
        public void LockDisablesTheTreeAndTheButtonsUntilUnlock()
        {
            using (EditorWindow window = new EditorWindow("Access=Online"))
            {
                window.Edit("FT-101", "Man");

                window.Editor.Lock();
                Assert.False(window.Tree.Enabled);
                Assert.False(window.Apply.Enabled);
                Assert.False(window.Cancel.Enabled);

                window.Editor.Unlock();
                Assert.True(window.Tree.Enabled);
                // Unlock enables Apply again because the edit staged before Lock is still waiting.
                Assert.True(window.Apply.Enabled);
            }
        }

        [Fact]
        public void ComRegistrationWritesAndRemovesTheControlsClsidKey()
        {
            Type type = typeof(GenericFFBlockModeEditor);
            MethodInfo[] methods = type.GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            MethodInfo register = methods.Single(m => m.IsDefined(typeof(ComRegisterFunctionAttribute), false));
            MethodInfo unregister = methods.Single(m => m.IsDefined(typeof(ComUnregisterFunctionAttribute), false));
            string keyName = @"CLSID\" + type.GUID.ToString("B");

            // The CLSID key is created beforehand so that it can be opened even when registration
            // stops early.
            Registry.ClassesRoot.CreateSubKey(keyName).Close();
            try
            {
                register.Invoke(null, new object[] { type });
            }
            catch (TargetInvocationException e) when (e.InnerException is NotImplementedException)
            {
                // Mono has no type library GUID for the assembly, so registration stops at the TypeLib key.
            }
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(keyName))
            {
                Assert.NotNull(key.OpenSubKey("Control"));
                // The expected default value of MiscStatus is the one the register function
                // writes.
                Assert.Equal("131457", key.OpenSubKey("MiscStatus").GetValue(""));
            }

            unregister.Invoke(null, new object[] { type });
            // Unregistering removes the whole CLSID key, including the key created beforehand.
            Assert.Null(Registry.ClassesRoot.OpenSubKey(keyName));
        }
    }
}
