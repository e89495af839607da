/*
 * Hosts a block mode editor with a tree list, a red read-only message box and a hidden
 * Apply/Cancel panel, and hands these controls to a GUIController. Initialization forwards
 * resizing to the controller and calls OnRestart with the init string. OnRestart creates a job
 * manager and starts the controller, and the controller's Restart event repeats this. The
 * controller calls back through IBlockModeEditorContainer to register observers per handle. These
 * use the access type last set by SetAccess and the job manager from the latest restart. SDK
 * updates then come back through OnUpdate to the callback stored under that handle.
 */
namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Collections;
    using System.Windows.Forms;
    using CWGenericSDKModule;

    /// <summary>
    /// Summary description for GenericFFBlockModeControl.
    /// </summary>
    public class GenericFFBlockModeEditor : CWBaseSDKControl, IBlockModeEditorContainer, IXPObserverCallback
    {
        private readonly GUIController _Controller;
        private readonly string _ModuleName;
        
        #region Constructor and Destructor
        public GenericFFBlockModeEditor() : base(true)
        {
            // ** _ModuleName has to be changed to x when new project created (x = Project Name)
            _ModuleName = "FFBlockModeEditor";

            // This call is required by the Windows.Forms Designer.
            components = null;            
            InitializeComponent();

            SuspendLayout();
            // Integer division makes the gap a sixth of the button width. If a button were 75 by
            // 23, the gap would be 12, Cancel's left edge would sit 87 and Apply's 174 from the
            // panel's right edge, and the panel would be 47 high.
            int buttonWidth = _BtnRollBack.Width;
            int buttonHeight = _BtnRollBack.Height;
            int buttonDelta = buttonWidth/6;
            _BtnRollBack.Location= new System.Drawing.Point(this.panelButtons.Width - (buttonWidth + buttonDelta), buttonDelta);
            _BtnCommit.Location = new System.Drawing.Point(this.panelButtons.Width - 2 * (buttonWidth + buttonDelta), buttonDelta);
            this.panelButtons.Height = buttonHeight + 2 * buttonDelta;
            ResumeLayout(false);

            _RegisteredSubscribers = new Hashtable();

            // The controller gets the tree, message box and both buttons; its Restart event
            // re-runs OnRestart with whatever init string it supplies.
            _Controller = new GUIController(this, treeList1, textBox1, _BtnCommit, _BtnRollBack);
            _Controller.Restart +=new GUIController.OnRestartHandler(OnRestart);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != components) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region COM registration
        [System.Runtime.InteropServices.ComRegisterFunction]
        private static void ComRegister(Type type)
        {
            ComRegisterHelper.Register(type);
        }

        [System.Runtime.InteropServices.ComUnregisterFunction]
        private static void ComUnregister(Type type)
        {
            ComRegisterHelper.Unregister(type);
        }
        #endregion

        #region OnInitialized | OnLock | OnUnlock
        protected override void OnInitialized()
        {
            // Resize events reach the controller only from initialization on, and the first start
            // uses InitString as it stands after base initialization.
            this.Resize += new EventHandler(_Controller.OnResize);
            base.OnInitialized ();
            OnRestart(base.InitString);
        }
        protected override void OnLock()
        {
            _Controller.Lock(true);
            base.OnLock ();
        }
        protected override void OnUnlock()
        {
            _Controller.Lock(false);
        }
        #endregion

        #region Designer code
        private System.ComponentModel.Container components;
        private DevExpress.XtraTreeList.TreeList treeList1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Panel panelButtons;
        private DevExpress.XtraEditors.SimpleButton _BtnCommit;
        private DevExpress.XtraEditors.SimpleButton _BtnRollBack;
        private ZenbeFen.JobManager.clsJobManager _JobManager;
        private SDKTYPELIBLib.enumSDKAccessType _AccessType;
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeList1 = new DevExpress.XtraTreeList.TreeList();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this._BtnCommit = new DevExpress.XtraEditors.SimpleButton();
            this._BtnRollBack = new DevExpress.XtraEditors.SimpleButton();

            this.panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
            this.SuspendLayout();

            this.panelButtons.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(300, 50);
            this.panelButtons.Visible = false;

            // 
            // treeList1
            // 
            this.treeList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList1.Location = new System.Drawing.Point(0, 0);
            this.treeList1.Name = "treeList1";
            this.treeList1.Size = new System.Drawing.Size(992, 605);
            this.treeList1.TabIndex = 0;
            this.treeList1.Visible=false;
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.SystemColors.Control;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Dock = DockStyle.Bottom;
            this.textBox1.ForeColor = Color.Red;
            this.textBox1.Location = new System.Drawing.Point(0, 605);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(992, 72);
            this.textBox1.Font = new Font("Lucida Console", this.Font.Size);
            this.textBox1.ScrollBars = ScrollBars.Both;
            this.textBox1.TabIndex = 1;
            this.textBox1.Text = " ";
            // 
            // _BtnCommit
            // 
            this._BtnCommit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this._BtnCommit.Enabled = false;
            this._BtnCommit.ForeColor = System.Drawing.SystemColors.ControlText;
            this._BtnCommit.Name = "_BtnCommit";
            this._BtnCommit.TabIndex = 2;
            this._BtnCommit.Text = "Apply";
            this._BtnCommit.Parent = this.panelButtons;
            // 
            // _BtnRollBack
            // 
            this._BtnRollBack.Anchor = this._BtnCommit.Anchor;
            this._BtnRollBack.Enabled = false;
            this._BtnRollBack.ForeColor = System.Drawing.SystemColors.ControlText;
            this._BtnRollBack.Name = "_BtnRollBack";
            this._BtnRollBack.TabIndex = 3;
            this._BtnRollBack.Text = "Cancel";
            this._BtnRollBack.Parent = this.panelButtons;

            // 
            // GenericFFBlockModeControl
            // 
            this.Controls.Add(this.treeList1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.panelButtons);

            this.Name = "GenericFFBlockModeControl";
            this.Size = new System.Drawing.Size(144, 168);
            this.Paint += new PaintEventHandler(GenericFFBlockModeControl_Paint);

            this.panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Repaints only the overlap between the dirty area and each child it touches, and Update
        /// forces that child to paint at once.
        /// </summary>
        void GenericFFBlockModeControl_Paint(object sender, PaintEventArgs e)
        {
            foreach(Control child in Controls)
            {
                if(e.ClipRectangle.IntersectsWith(child.Bounds))
                {
                    Rectangle intersectedRect=e.ClipRectangle;
                    intersectedRect.Intersect(child.Bounds);
                    child.Invalidate(intersectedRect);
                    child.Update();
                }
            }
        }

        public void OnRestart(string initString)
        {
            // A new job manager is built on every restart, and only observers registered
            // afterwards receive it.
            _JobManager =
                new ZenbeFen.JobManager.clsJobManager(false, -1, this.GetType(), _ModuleName);

            bool success = _Controller.Start(initString);

            // On a failed start, the controller's last error is shown through the SDK manager's
            // user-interaction interface under the module name.
            if (!success)
            {
                (this.SDKManager as SDKTYPELIBLib.ISDKUserInteraction).ErrorMessage(_ModuleName, _Controller.InitSettings.LastError);
            }
        }

        #region IBlockModeEditorContainer Implementation
        void IBlockModeEditorContainer.SetAccess(bool IsOnline)
        {
            // This stored access type is used by every later observer registration and target
            // write.
            _AccessType = IsOnline ? SDKTYPELIBLib.enumSDKAccessType.cdAccessTypeOnline : SDKTYPELIBLib.enumSDKAccessType.cdAccessTypeOffline;
        }
        bool IBlockModeEditorContainer.RegisterObserver(string prefix, IBridgeCallback callBackReceiver, string name, int handle, ObserverType attribute)
        {
            SDKTYPELIBLib.enumSDKStdAttributeObserver sdkAttribute = ObserverTypeConverter.ToSDK(attribute);

            // Each observer watches exactly one attribute for one handle.
            CWSingleObserver observer = new CWSingleObserver(_AccessType, name, this, handle, _JobManager, new SDKTYPELIBLib.enumSDKStdAttributeObserver[] { sdkAttribute });
            // Only the first receiver registered for a handle is kept; later registrations with
            // the same handle still add an observer, but their receiver is ignored.
            if (!_RegisteredSubscribers.ContainsKey(handle))
            {
                _RegisteredSubscribers.Add(handle, callBackReceiver); 
            }

            // The component is keyed by the handle's decimal text, so UnRegisterObserver must pass
            // the same handle.
            return ComponentManager.AddComponent(handle.ToString(), observer);
        }
        bool IBlockModeEditorContainer.UnRegisterObserver(string prefix, int handle)
        {
            // Removing an absent key from a Hashtable does nothing, so unregistering an unknown
            // handle only affects the component removal result.
            _RegisteredSubscribers.Remove(handle);
            return ComponentManager.RemoveComponent(handle.ToString());
        }

        bool IBlockModeEditorContainer.WriteTarget(string DDVariableName, byte value, int handle)
        {
            // The value goes to the named variable under the entry point from the controller's
            // init settings, using the current access type.
            return base.WriteValue(_AccessType, _Controller.InitSettings.EntryPoint, DDVariableName, value);
        }

        private readonly Hashtable _RegisteredSubscribers = new Hashtable();
        void IXPObserverCallback.OnUpdate(int iVariable, SDKTYPELIBLib.enumSDKStdAttributeObserver enObserver, object newValue)
        {
            // Updates for handles with no stored callback are dropped silently.
            if (! _RegisteredSubscribers.ContainsKey(iVariable)) return;
            if (!(_RegisteredSubscribers[iVariable] is IBridgeCallback)) return;

            IBridgeCallback client = _RegisteredSubscribers[iVariable] as IBridgeCallback;
            // The SDK observer kind is mapped back to ObserverType so that receivers never see SDK
            // enums.
            ObserverType receivedObserverType = ObserverTypeConverter.FromSDK(enObserver);
            client.OnUpdate(iVariable, receivedObserverType, newValue);
        }
        #endregion
    }
}
