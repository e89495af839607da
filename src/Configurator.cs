/*
 * Builds a semicolon-separated init string of key=value pairs from groups of radio buttons, a text
 * box and a skin list, and hands it to subscribers. The constructor shows the incoming settings
 * string and calls Initialize, which checks buttons from the settings before attaching
 * OnCheckedChanged to every option control. Each later change runs Generate, whose Build methods
 * append one pair per group in a fixed order and write the result to tbInitString. The Restart
 * button raises InitStringChanged with the last string, and closing the form only hides it.
 */
#region using

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;

#endregion using

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
	/// <summary>
	/// Zusammenfassung für Configurator.
	/// </summary>
	internal sealed class Configurator : System.Windows.Forms.Form
	{
		#region Delegates

		/// <summary>
		/// Receives the complete init string, either generated or typed into the text box.
		/// </summary>
		public delegate void InitStringChangedHandler(string newInitString);

		#endregion Delegates

		#region Events

		/// <summary>
		/// Raised only from the Restart button, through InformSubscribers.
		/// </summary>
		public event InitStringChangedHandler InitStringChanged;

		#endregion Events

		#region Constructors

		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox gbAccess;
		private System.Windows.Forms.RadioButton rbAccessOffline;
		private System.Windows.Forms.RadioButton rbAccessOnline;
		private System.Windows.Forms.RadioButton rbAccessMissing;
		private System.Windows.Forms.RadioButton rbAccessWrongValue;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rbEntryPointPresent;
		private System.Windows.Forms.RadioButton rbEntryPointMissing;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.RadioButton rbSummaryGroup;
		private System.Windows.Forms.RadioButton rbSummaryNone;
		private System.Windows.Forms.RadioButton rbSummaryMissing;
		private System.Windows.Forms.RadioButton rbSummaryType;
		private System.Windows.Forms.RadioButton rbSummaryAll;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.RadioButton radioButton6;
		private System.Windows.Forms.RadioButton radioButton9;
		private System.Windows.Forms.RadioButton radioButton7;
		private System.Windows.Forms.RadioButton rbMultiselect3rdState;
		private System.Windows.Forms.RadioButton rbMultiselectMissing;
		private System.Windows.Forms.RadioButton rbSummaryUnknown;
		private System.Windows.Forms.RadioButton rbMultiselectFalse;
		private System.Windows.Forms.RadioButton rbMultiselectTrue;
		private System.Windows.Forms.GroupBox gbShowState;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.RadioButton radioButton12;
		private System.Windows.Forms.RadioButton rbBlockTypeSemiCollapse;
		private System.Windows.Forms.RadioButton rbBlockTypeCollapseed;
		private System.Windows.Forms.RadioButton rbBlockTypeExpanded;
		private System.Windows.Forms.RadioButton rbBlockTypeMissing;
		private System.Windows.Forms.RadioButton rbBlockTypeDisabled;
		private System.Windows.Forms.RadioButton rbShowStateSemiHide;
		private System.Windows.Forms.RadioButton rbShowStateFalse;
		private System.Windows.Forms.RadioButton rbShowStateTrue;
		private System.Windows.Forms.RadioButton rbShowStateMissing;
		private System.Windows.Forms.RadioButton rbStyleSkin;
		private System.Windows.Forms.RadioButton rbStyleOffice2003;
		private System.Windows.Forms.RadioButton rbStyle3D;
		private System.Windows.Forms.RadioButton rbStyleMissing;
		private System.Windows.Forms.RadioButton rbStyleUnknown;
		private System.Windows.Forms.Button btnRestart;
		private System.Windows.Forms.TextBox tbEntryPoint;
		private System.Windows.Forms.TreeView tvNavigation;
		private System.Windows.Forms.GroupBox gbLook;
		private System.Windows.Forms.GroupBox gbInput;
		private System.Windows.Forms.GroupBox gbTarget;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.RadioButton rbReverseModeIntermadiate;
		private System.Windows.Forms.RadioButton rbReverseModeFalse;
		private System.Windows.Forms.RadioButton rbReverseModeTrue;
		private System.Windows.Forms.RadioButton rbReverseModeMissing;
		private System.Windows.Forms.GroupBox gbSkin;
		private System.Windows.Forms.TextBox tbInitString;
		private System.Windows.Forms.Panel panelFrame;
		private System.Windows.Forms.Panel panelNavigation;
		private System.Windows.Forms.Panel panelButton;
		private System.Windows.Forms.Panel panelForm;
		private System.Windows.Forms.ListBox lbSkins;

		public Configurator(InitSettings settings)
		{
			// Erforderlich für die Windows Form-Designerunterstützung.
			InitializeComponent();
			// Shows the caller's string unchanged until an option changes. Assigning the text also
			// fires tbInitString_TextChanged, which stores the same value again.
			this.tbInitString.Text = this._LastGeneratedInitString = settings.InitString;
			// Overrides the designer's client size. Bringing the fill-docked frame to the front
			// makes it dock last, so it takes the space left beside the navigation panel and above
			// the init string box.
			this.Size = new Size(640,320);
			this.panelFrame.Dock = DockStyle.Fill;
			this.panelFrame.BringToFront();
			// Runs after InitializeComponent because it needs the controls and moves the option
			// groups into panelFrame.
			Initialize(settings);
			this.Text = String.Format("Configurator for Block Mode Editor (ver. {0})",Constants.VersionNumber);
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only on an explicit dispose are the designer components released; a finalizer call
			// skips this branch.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion Constructors

		#region Members

		/// <summary>
		/// Designer container; it stays null here, so Dispose has nothing to release.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion Members

		#region Accessors

		/// <summary>
		/// Holds the latest string from Generate or from manual edits in tbInitString; InitString
		/// and InformSubscribers both read it.
		/// </summary>
		private string _LastGeneratedInitString;
		public string InitString
		{
			get
			{
				return this._LastGeneratedInitString;
			}

		}

		#endregion Accessors

		#region Windows Form Designer generated code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbAccess = new System.Windows.Forms.GroupBox();
			this.rbAccessWrongValue = new System.Windows.Forms.RadioButton();
			this.rbAccessOnline = new System.Windows.Forms.RadioButton();
			this.rbAccessOffline = new System.Windows.Forms.RadioButton();
			this.rbAccessMissing = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rbBlockTypeSemiCollapse = new System.Windows.Forms.RadioButton();
			this.rbBlockTypeDisabled = new System.Windows.Forms.RadioButton();
			this.rbBlockTypeCollapseed = new System.Windows.Forms.RadioButton();
			this.rbBlockTypeExpanded = new System.Windows.Forms.RadioButton();
			this.rbBlockTypeMissing = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbEntryPointPresent = new System.Windows.Forms.RadioButton();
			this.rbEntryPointMissing = new System.Windows.Forms.RadioButton();
			this.tbEntryPoint = new System.Windows.Forms.TextBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.rbSummaryUnknown = new System.Windows.Forms.RadioButton();
			this.rbSummaryAll = new System.Windows.Forms.RadioButton();
			this.rbSummaryType = new System.Windows.Forms.RadioButton();
			this.rbSummaryNone = new System.Windows.Forms.RadioButton();
			this.rbSummaryGroup = new System.Windows.Forms.RadioButton();
			this.rbSummaryMissing = new System.Windows.Forms.RadioButton();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.rbMultiselect3rdState = new System.Windows.Forms.RadioButton();
			this.rbMultiselectFalse = new System.Windows.Forms.RadioButton();
			this.rbMultiselectTrue = new System.Windows.Forms.RadioButton();
			this.rbMultiselectMissing = new System.Windows.Forms.RadioButton();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.radioButton6 = new System.Windows.Forms.RadioButton();
			this.radioButton9 = new System.Windows.Forms.RadioButton();
			this.radioButton7 = new System.Windows.Forms.RadioButton();
			this.btnRestart = new System.Windows.Forms.Button();
			this.panelNavigation = new System.Windows.Forms.Panel();
			this.panelButton = new System.Windows.Forms.Panel();
			this.tvNavigation = new System.Windows.Forms.TreeView();
			this.panelForm = new System.Windows.Forms.Panel();
			this.tbInitString = new System.Windows.Forms.TextBox();
			this.gbInput = new System.Windows.Forms.GroupBox();
			this.gbLook = new System.Windows.Forms.GroupBox();
			this.gbSkin = new System.Windows.Forms.GroupBox();
			this.lbSkins = new System.Windows.Forms.ListBox();
			this.radioButton12 = new System.Windows.Forms.RadioButton();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.rbStyleUnknown = new System.Windows.Forms.RadioButton();
			this.rbStyleSkin = new System.Windows.Forms.RadioButton();
			this.rbStyleOffice2003 = new System.Windows.Forms.RadioButton();
			this.rbStyle3D = new System.Windows.Forms.RadioButton();
			this.rbStyleMissing = new System.Windows.Forms.RadioButton();
			this.gbShowState = new System.Windows.Forms.GroupBox();
			this.rbShowStateSemiHide = new System.Windows.Forms.RadioButton();
			this.rbShowStateFalse = new System.Windows.Forms.RadioButton();
			this.rbShowStateTrue = new System.Windows.Forms.RadioButton();
			this.rbShowStateMissing = new System.Windows.Forms.RadioButton();
			this.gbTarget = new System.Windows.Forms.GroupBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.rbReverseModeIntermadiate = new System.Windows.Forms.RadioButton();
			this.rbReverseModeFalse = new System.Windows.Forms.RadioButton();
			this.rbReverseModeTrue = new System.Windows.Forms.RadioButton();
			this.rbReverseModeMissing = new System.Windows.Forms.RadioButton();
			this.panelFrame = new System.Windows.Forms.Panel();
			this.gbAccess.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.panelNavigation.SuspendLayout();
			this.panelButton.SuspendLayout();
			this.panelForm.SuspendLayout();
			this.gbInput.SuspendLayout();
			this.gbLook.SuspendLayout();
			this.gbSkin.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.gbShowState.SuspendLayout();
			this.gbTarget.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbAccess
			// 
			this.gbAccess.Controls.Add(this.rbAccessWrongValue);
			this.gbAccess.Controls.Add(this.rbAccessOnline);
			this.gbAccess.Controls.Add(this.rbAccessOffline);
			this.gbAccess.Controls.Add(this.rbAccessMissing);
			this.gbAccess.Dock = System.Windows.Forms.DockStyle.Left;
			this.gbAccess.Location = new System.Drawing.Point(3, 16);
			this.gbAccess.Name = "gbAccess";
			this.gbAccess.Size = new System.Drawing.Size(112, 117);
			this.gbAccess.TabIndex = 0;
			this.gbAccess.TabStop = false;
			this.gbAccess.Text = "Access";
			// 
			// rbAccessWrongValue
			// 
			this.rbAccessWrongValue.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbAccessWrongValue.Location = new System.Drawing.Point(3, 88);
			this.rbAccessWrongValue.Name = "rbAccessWrongValue";
			this.rbAccessWrongValue.Size = new System.Drawing.Size(106, 24);
			this.rbAccessWrongValue.TabIndex = 3;
			this.rbAccessWrongValue.Text = "? WrongValue ?";
			// 
			// rbAccessOnline
			// 
			this.rbAccessOnline.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbAccessOnline.Location = new System.Drawing.Point(3, 64);
			this.rbAccessOnline.Name = "rbAccessOnline";
			this.rbAccessOnline.Size = new System.Drawing.Size(106, 24);
			this.rbAccessOnline.TabIndex = 2;
			this.rbAccessOnline.Text = "Online";
			// 
			// rbAccessOffline
			// 
			this.rbAccessOffline.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbAccessOffline.Location = new System.Drawing.Point(3, 40);
			this.rbAccessOffline.Name = "rbAccessOffline";
			this.rbAccessOffline.Size = new System.Drawing.Size(106, 24);
			this.rbAccessOffline.TabIndex = 1;
			this.rbAccessOffline.Text = "Offline";
			// 
			// rbAccessMissing
			// 
			this.rbAccessMissing.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbAccessMissing.Location = new System.Drawing.Point(3, 16);
			this.rbAccessMissing.Name = "rbAccessMissing";
			this.rbAccessMissing.Size = new System.Drawing.Size(106, 24);
			this.rbAccessMissing.TabIndex = 0;
			this.rbAccessMissing.Text = "[Missing]";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.rbBlockTypeSemiCollapse);
			this.groupBox2.Controls.Add(this.rbBlockTypeDisabled);
			this.groupBox2.Controls.Add(this.rbBlockTypeCollapseed);
			this.groupBox2.Controls.Add(this.rbBlockTypeExpanded);
			this.groupBox2.Controls.Add(this.rbBlockTypeMissing);
			this.groupBox2.Dock = System.Windows.Forms.DockStyle.Left;
			this.groupBox2.Location = new System.Drawing.Point(3, 16);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(128, 150);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "BlockTypeGroup ";
			// 
			// rbBlockTypeSemiCollapse
			// 
			this.rbBlockTypeSemiCollapse.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbBlockTypeSemiCollapse.Location = new System.Drawing.Point(3, 112);
			this.rbBlockTypeSemiCollapse.Name = "rbBlockTypeSemiCollapse";
			this.rbBlockTypeSemiCollapse.Size = new System.Drawing.Size(122, 24);
			this.rbBlockTypeSemiCollapse.TabIndex = 4;
			this.rbBlockTypeSemiCollapse.Text = "? SemiCollapse ?";
			// 
			// rbBlockTypeDisabled
			// 
			this.rbBlockTypeDisabled.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbBlockTypeDisabled.Location = new System.Drawing.Point(3, 88);
			this.rbBlockTypeDisabled.Name = "rbBlockTypeDisabled";
			this.rbBlockTypeDisabled.Size = new System.Drawing.Size(122, 24);
			this.rbBlockTypeDisabled.TabIndex = 3;
			this.rbBlockTypeDisabled.Text = "Disabled";
			// 
			// rbBlockTypeCollapseed
			// 
			this.rbBlockTypeCollapseed.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbBlockTypeCollapseed.Location = new System.Drawing.Point(3, 64);
			this.rbBlockTypeCollapseed.Name = "rbBlockTypeCollapseed";
			this.rbBlockTypeCollapseed.Size = new System.Drawing.Size(122, 24);
			this.rbBlockTypeCollapseed.TabIndex = 2;
			this.rbBlockTypeCollapseed.Text = "Collapsed";
			// 
			// rbBlockTypeExpanded
			// 
			this.rbBlockTypeExpanded.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbBlockTypeExpanded.Location = new System.Drawing.Point(3, 40);
			this.rbBlockTypeExpanded.Name = "rbBlockTypeExpanded";
			this.rbBlockTypeExpanded.Size = new System.Drawing.Size(122, 24);
			this.rbBlockTypeExpanded.TabIndex = 1;
			this.rbBlockTypeExpanded.Text = "Expanded";
			// 
			// rbBlockTypeMissing
			// 
			this.rbBlockTypeMissing.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbBlockTypeMissing.Location = new System.Drawing.Point(3, 16);
			this.rbBlockTypeMissing.Name = "rbBlockTypeMissing";
			this.rbBlockTypeMissing.Size = new System.Drawing.Size(122, 24);
			this.rbBlockTypeMissing.TabIndex = 0;
			this.rbBlockTypeMissing.Text = "[Missing]";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rbEntryPointPresent);
			this.groupBox1.Controls.Add(this.rbEntryPointMissing);
			this.groupBox1.Controls.Add(this.tbEntryPoint);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.groupBox1.Location = new System.Drawing.Point(3, 133);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(274, 64);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "EntryPoint";
			// 
			// rbEntryPointPresent
			// 
			this.rbEntryPointPresent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rbEntryPointPresent.Location = new System.Drawing.Point(88, 16);
			this.rbEntryPointPresent.Name = "rbEntryPointPresent";
			this.rbEntryPointPresent.Size = new System.Drawing.Size(183, 25);
			this.rbEntryPointPresent.TabIndex = 1;
			this.rbEntryPointPresent.Text = "[Present]";
			// 
			// rbEntryPointMissing
			// 
			this.rbEntryPointMissing.Dock = System.Windows.Forms.DockStyle.Left;
			this.rbEntryPointMissing.Location = new System.Drawing.Point(3, 16);
			this.rbEntryPointMissing.Name = "rbEntryPointMissing";
			this.rbEntryPointMissing.Size = new System.Drawing.Size(85, 25);
			this.rbEntryPointMissing.TabIndex = 0;
			this.rbEntryPointMissing.Text = "[Missing]";
			// 
			// tbEntryPoint
			// 
			this.tbEntryPoint.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.tbEntryPoint.Location = new System.Drawing.Point(3, 41);
			this.tbEntryPoint.Name = "tbEntryPoint";
			this.tbEntryPoint.Size = new System.Drawing.Size(268, 20);
			this.tbEntryPoint.TabIndex = 2;
			this.tbEntryPoint.Text = "";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.rbSummaryUnknown);
			this.groupBox4.Controls.Add(this.rbSummaryAll);
			this.groupBox4.Controls.Add(this.rbSummaryType);
			this.groupBox4.Controls.Add(this.rbSummaryNone);
			this.groupBox4.Controls.Add(this.rbSummaryGroup);
			this.groupBox4.Controls.Add(this.rbSummaryMissing);
			this.groupBox4.Dock = System.Windows.Forms.DockStyle.Left;
			this.groupBox4.Location = new System.Drawing.Point(243, 16);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(152, 150);
			this.groupBox4.TabIndex = 2;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Enable Summary Target ";
			// 
			// rbSummaryUnknown
			// 
			this.rbSummaryUnknown.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbSummaryUnknown.Location = new System.Drawing.Point(3, 121);
			this.rbSummaryUnknown.Name = "rbSummaryUnknown";
			this.rbSummaryUnknown.Size = new System.Drawing.Size(146, 21);
			this.rbSummaryUnknown.TabIndex = 5;
			this.rbSummaryUnknown.Text = "? Unknown ?";
			// 
			// rbSummaryAll
			// 
			this.rbSummaryAll.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbSummaryAll.Location = new System.Drawing.Point(3, 100);
			this.rbSummaryAll.Name = "rbSummaryAll";
			this.rbSummaryAll.Size = new System.Drawing.Size(146, 21);
			this.rbSummaryAll.TabIndex = 4;
			this.rbSummaryAll.Text = "All";
			// 
			// rbSummaryType
			// 
			this.rbSummaryType.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbSummaryType.Location = new System.Drawing.Point(3, 79);
			this.rbSummaryType.Name = "rbSummaryType";
			this.rbSummaryType.Size = new System.Drawing.Size(146, 21);
			this.rbSummaryType.TabIndex = 3;
			this.rbSummaryType.Text = "Type";
			// 
			// rbSummaryNone
			// 
			this.rbSummaryNone.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbSummaryNone.Location = new System.Drawing.Point(3, 58);
			this.rbSummaryNone.Name = "rbSummaryNone";
			this.rbSummaryNone.Size = new System.Drawing.Size(146, 21);
			this.rbSummaryNone.TabIndex = 2;
			this.rbSummaryNone.Text = "None";
			// 
			// rbSummaryGroup
			// 
			this.rbSummaryGroup.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbSummaryGroup.Location = new System.Drawing.Point(3, 37);
			this.rbSummaryGroup.Name = "rbSummaryGroup";
			this.rbSummaryGroup.Size = new System.Drawing.Size(146, 21);
			this.rbSummaryGroup.TabIndex = 1;
			this.rbSummaryGroup.Text = "Group";
			// 
			// rbSummaryMissing
			// 
			this.rbSummaryMissing.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbSummaryMissing.Location = new System.Drawing.Point(3, 16);
			this.rbSummaryMissing.Name = "rbSummaryMissing";
			this.rbSummaryMissing.Size = new System.Drawing.Size(146, 21);
			this.rbSummaryMissing.TabIndex = 0;
			this.rbSummaryMissing.Text = "[Missing]";
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.rbMultiselect3rdState);
			this.groupBox5.Controls.Add(this.rbMultiselectFalse);
			this.groupBox5.Controls.Add(this.rbMultiselectTrue);
			this.groupBox5.Controls.Add(this.rbMultiselectMissing);
			this.groupBox5.Dock = System.Windows.Forms.DockStyle.Left;
			this.groupBox5.Location = new System.Drawing.Point(131, 16);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(112, 150);
			this.groupBox5.TabIndex = 1;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Target Multiselect";
			// 
			// rbMultiselect3rdState
			// 
			this.rbMultiselect3rdState.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbMultiselect3rdState.Location = new System.Drawing.Point(3, 88);
			this.rbMultiselect3rdState.Name = "rbMultiselect3rdState";
			this.rbMultiselect3rdState.Size = new System.Drawing.Size(106, 24);
			this.rbMultiselect3rdState.TabIndex = 3;
			this.rbMultiselect3rdState.Text = "? 3rd state ?";
			// 
			// rbMultiselectFalse
			// 
			this.rbMultiselectFalse.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbMultiselectFalse.Location = new System.Drawing.Point(3, 64);
			this.rbMultiselectFalse.Name = "rbMultiselectFalse";
			this.rbMultiselectFalse.Size = new System.Drawing.Size(106, 24);
			this.rbMultiselectFalse.TabIndex = 2;
			this.rbMultiselectFalse.Text = "False";
			// 
			// rbMultiselectTrue
			// 
			this.rbMultiselectTrue.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbMultiselectTrue.Location = new System.Drawing.Point(3, 40);
			this.rbMultiselectTrue.Name = "rbMultiselectTrue";
			this.rbMultiselectTrue.Size = new System.Drawing.Size(106, 24);
			this.rbMultiselectTrue.TabIndex = 1;
			this.rbMultiselectTrue.Text = "True";
			// 
			// rbMultiselectMissing
			// 
			this.rbMultiselectMissing.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbMultiselectMissing.Location = new System.Drawing.Point(3, 16);
			this.rbMultiselectMissing.Name = "rbMultiselectMissing";
			this.rbMultiselectMissing.Size = new System.Drawing.Size(106, 24);
			this.rbMultiselectMissing.TabIndex = 0;
			this.rbMultiselectMissing.Text = "[Missing]";
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.radioButton6);
			this.groupBox6.Controls.Add(this.radioButton9);
			this.groupBox6.Controls.Add(this.radioButton7);
			this.groupBox6.Dock = System.Windows.Forms.DockStyle.Left;
			this.groupBox6.Location = new System.Drawing.Point(115, 16);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(149, 117);
			this.groupBox6.TabIndex = 2;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "MemberNameOverride";
			// 
			// radioButton6
			// 
			this.radioButton6.Dock = System.Windows.Forms.DockStyle.Top;
			this.radioButton6.Location = new System.Drawing.Point(3, 64);
			this.radioButton6.Name = "radioButton6";
			this.radioButton6.Size = new System.Drawing.Size(143, 24);
			this.radioButton6.TabIndex = 2;
			this.radioButton6.Text = "? Wrong Format";
			// 
			// radioButton9
			// 
			this.radioButton9.Dock = System.Windows.Forms.DockStyle.Top;
			this.radioButton9.Location = new System.Drawing.Point(3, 40);
			this.radioButton9.Name = "radioButton9";
			this.radioButton9.Size = new System.Drawing.Size(143, 24);
			this.radioButton9.TabIndex = 1;
			this.radioButton9.Text = "[Missing]";
			// 
			// radioButton7
			// 
			this.radioButton7.Dock = System.Windows.Forms.DockStyle.Top;
			this.radioButton7.Location = new System.Drawing.Point(3, 16);
			this.radioButton7.Name = "radioButton7";
			this.radioButton7.Size = new System.Drawing.Size(143, 24);
			this.radioButton7.TabIndex = 0;
			this.radioButton7.Text = "Example";
			// 
			// btnRestart
			// 
			this.btnRestart.Location = new System.Drawing.Point(16, 16);
			this.btnRestart.Name = "btnRestart";
			this.btnRestart.Size = new System.Drawing.Size(100, 22);
			this.btnRestart.TabIndex = 0;
			this.btnRestart.Text = "Restart";
			// 
			// panelNavigation
			// 
			this.panelNavigation.Controls.Add(this.panelButton);
			this.panelNavigation.Controls.Add(this.tvNavigation);
			this.panelNavigation.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelNavigation.Location = new System.Drawing.Point(528, 0);
			this.panelNavigation.Name = "panelNavigation";
			this.panelNavigation.Size = new System.Drawing.Size(128, 597);
			this.panelNavigation.TabIndex = 1;
			// 
			// panelButton
			// 
			this.panelButton.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelButton.Controls.Add(this.btnRestart);
			this.panelButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButton.Location = new System.Drawing.Point(0, 541);
			this.panelButton.Name = "panelButton";
			this.panelButton.Size = new System.Drawing.Size(128, 56);
			this.panelButton.TabIndex = 1;
			// 
			// tvNavigation
			// 
			this.tvNavigation.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvNavigation.ImageIndex = -1;
			this.tvNavigation.Location = new System.Drawing.Point(0, 0);
			this.tvNavigation.Name = "tvNavigation";
			this.tvNavigation.SelectedImageIndex = -1;
			this.tvNavigation.Size = new System.Drawing.Size(128, 597);
			this.tvNavigation.TabIndex = 0;
			this.tvNavigation.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvNavigation_AfterSelect);
			// 
			// panelForm
			// 
			this.panelForm.Controls.Add(this.panelNavigation);
			this.panelForm.Controls.Add(this.tbInitString);
			this.panelForm.Controls.Add(this.gbInput);
			this.panelForm.Controls.Add(this.gbLook);
			this.panelForm.Controls.Add(this.gbTarget);
			this.panelForm.Controls.Add(this.panelFrame);
			this.panelForm.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelForm.Location = new System.Drawing.Point(0, 0);
			this.panelForm.Name = "panelForm";
			this.panelForm.Size = new System.Drawing.Size(656, 661);
			this.panelForm.TabIndex = 0;
			// 
			// tbInitString
			// 
			this.tbInitString.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.tbInitString.Location = new System.Drawing.Point(0, 597);
			this.tbInitString.Multiline = true;
			this.tbInitString.Name = "tbInitString";
			this.tbInitString.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tbInitString.Size = new System.Drawing.Size(656, 64);
			this.tbInitString.TabIndex = 4;
			this.tbInitString.Text = "";
			this.tbInitString.TextChanged += new System.EventHandler(this.tbInitString_TextChanged);
			// 
			// gbInput
			// 
			this.gbInput.Controls.Add(this.groupBox6);
			this.gbInput.Controls.Add(this.gbAccess);
			this.gbInput.Controls.Add(this.groupBox1);
			this.gbInput.Location = new System.Drawing.Point(16, 8);
			this.gbInput.Name = "gbInput";
			this.gbInput.Size = new System.Drawing.Size(280, 200);
			this.gbInput.TabIndex = 1;
			this.gbInput.TabStop = false;
			this.gbInput.Text = "Entry Point / Access";
			// 
			// gbLook
			// 
			this.gbLook.Controls.Add(this.gbSkin);
			this.gbLook.Controls.Add(this.groupBox7);
			this.gbLook.Controls.Add(this.gbShowState);
			this.gbLook.Location = new System.Drawing.Point(16, 424);
			this.gbLook.Name = "gbLook";
			this.gbLook.Size = new System.Drawing.Size(496, 163);
			this.gbLook.TabIndex = 3;
			this.gbLook.TabStop = false;
			this.gbLook.Text = "Look";
			// 
			// gbSkin
			// 
			this.gbSkin.Controls.Add(this.lbSkins);
			this.gbSkin.Controls.Add(this.radioButton12);
			this.gbSkin.Dock = System.Windows.Forms.DockStyle.Left;
			this.gbSkin.Location = new System.Drawing.Point(195, 16);
			this.gbSkin.Name = "gbSkin";
			this.gbSkin.Size = new System.Drawing.Size(149, 144);
			this.gbSkin.TabIndex = 2;
			this.gbSkin.TabStop = false;
			this.gbSkin.Text = "Skin";
			// 
			// lbSkins
			// 
			this.lbSkins.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbSkins.Location = new System.Drawing.Point(3, 40);
			this.lbSkins.Name = "lbSkins";
			this.lbSkins.ScrollAlwaysVisible = true;
			this.lbSkins.Size = new System.Drawing.Size(143, 95);
			this.lbSkins.TabIndex = 2;
			// 
			// radioButton12
			// 
			this.radioButton12.Dock = System.Windows.Forms.DockStyle.Top;
			this.radioButton12.Location = new System.Drawing.Point(3, 16);
			this.radioButton12.Name = "radioButton12";
			this.radioButton12.Size = new System.Drawing.Size(143, 24);
			this.radioButton12.TabIndex = 0;
			this.radioButton12.Text = "[Missing]";
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this.rbStyleUnknown);
			this.groupBox7.Controls.Add(this.rbStyleSkin);
			this.groupBox7.Controls.Add(this.rbStyleOffice2003);
			this.groupBox7.Controls.Add(this.rbStyle3D);
			this.groupBox7.Controls.Add(this.rbStyleMissing);
			this.groupBox7.Dock = System.Windows.Forms.DockStyle.Left;
			this.groupBox7.Location = new System.Drawing.Point(99, 16);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(96, 144);
			this.groupBox7.TabIndex = 1;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "Style";
			// 
			// rbStyleUnknown
			// 
			this.rbStyleUnknown.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbStyleUnknown.Location = new System.Drawing.Point(3, 112);
			this.rbStyleUnknown.Name = "rbStyleUnknown";
			this.rbStyleUnknown.Size = new System.Drawing.Size(90, 24);
			this.rbStyleUnknown.TabIndex = 4;
			this.rbStyleUnknown.Text = "Unknown";
			// 
			// rbStyleSkin
			// 
			this.rbStyleSkin.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbStyleSkin.Location = new System.Drawing.Point(3, 88);
			this.rbStyleSkin.Name = "rbStyleSkin";
			this.rbStyleSkin.Size = new System.Drawing.Size(90, 24);
			this.rbStyleSkin.TabIndex = 3;
			this.rbStyleSkin.Text = "Skin";
			// 
			// rbStyleOffice2003
			// 
			this.rbStyleOffice2003.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbStyleOffice2003.Location = new System.Drawing.Point(3, 64);
			this.rbStyleOffice2003.Name = "rbStyleOffice2003";
			this.rbStyleOffice2003.Size = new System.Drawing.Size(90, 24);
			this.rbStyleOffice2003.TabIndex = 2;
			this.rbStyleOffice2003.Text = "Office2003";
			// 
			// rbStyle3D
			// 
			this.rbStyle3D.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbStyle3D.Location = new System.Drawing.Point(3, 40);
			this.rbStyle3D.Name = "rbStyle3D";
			this.rbStyle3D.Size = new System.Drawing.Size(90, 24);
			this.rbStyle3D.TabIndex = 1;
			this.rbStyle3D.Text = "Style3D";
			// 
			// rbStyleMissing
			// 
			this.rbStyleMissing.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbStyleMissing.Location = new System.Drawing.Point(3, 16);
			this.rbStyleMissing.Name = "rbStyleMissing";
			this.rbStyleMissing.Size = new System.Drawing.Size(90, 24);
			this.rbStyleMissing.TabIndex = 0;
			this.rbStyleMissing.Text = "[Missing]";
			// 
			// gbShowState
			// 
			this.gbShowState.Controls.Add(this.rbShowStateSemiHide);
			this.gbShowState.Controls.Add(this.rbShowStateFalse);
			this.gbShowState.Controls.Add(this.rbShowStateTrue);
			this.gbShowState.Controls.Add(this.rbShowStateMissing);
			this.gbShowState.Dock = System.Windows.Forms.DockStyle.Left;
			this.gbShowState.Location = new System.Drawing.Point(3, 16);
			this.gbShowState.Name = "gbShowState";
			this.gbShowState.Size = new System.Drawing.Size(96, 144);
			this.gbShowState.TabIndex = 0;
			this.gbShowState.TabStop = false;
			this.gbShowState.Text = "ShowState";
			// 
			// rbShowStateSemiHide
			// 
			this.rbShowStateSemiHide.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbShowStateSemiHide.Location = new System.Drawing.Point(3, 88);
			this.rbShowStateSemiHide.Name = "rbShowStateSemiHide";
			this.rbShowStateSemiHide.Size = new System.Drawing.Size(90, 24);
			this.rbShowStateSemiHide.TabIndex = 3;
			this.rbShowStateSemiHide.Text = "? SemiHide ?";
			// 
			// rbShowStateFalse
			// 
			this.rbShowStateFalse.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbShowStateFalse.Location = new System.Drawing.Point(3, 64);
			this.rbShowStateFalse.Name = "rbShowStateFalse";
			this.rbShowStateFalse.Size = new System.Drawing.Size(90, 24);
			this.rbShowStateFalse.TabIndex = 2;
			this.rbShowStateFalse.Text = "False";
			// 
			// rbShowStateTrue
			// 
			this.rbShowStateTrue.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbShowStateTrue.Location = new System.Drawing.Point(3, 40);
			this.rbShowStateTrue.Name = "rbShowStateTrue";
			this.rbShowStateTrue.Size = new System.Drawing.Size(90, 24);
			this.rbShowStateTrue.TabIndex = 1;
			this.rbShowStateTrue.Text = "True";
			// 
			// rbShowStateMissing
			// 
			this.rbShowStateMissing.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbShowStateMissing.Location = new System.Drawing.Point(3, 16);
			this.rbShowStateMissing.Name = "rbShowStateMissing";
			this.rbShowStateMissing.Size = new System.Drawing.Size(90, 24);
			this.rbShowStateMissing.TabIndex = 0;
			this.rbShowStateMissing.Text = "[Missing]";
			// 
			// gbTarget
			// 
			this.gbTarget.Controls.Add(this.groupBox3);
			this.gbTarget.Controls.Add(this.groupBox4);
			this.gbTarget.Controls.Add(this.groupBox5);
			this.gbTarget.Controls.Add(this.groupBox2);
			this.gbTarget.Location = new System.Drawing.Point(16, 240);
			this.gbTarget.Name = "gbTarget";
			this.gbTarget.Size = new System.Drawing.Size(528, 169);
			this.gbTarget.TabIndex = 2;
			this.gbTarget.TabStop = false;
			this.gbTarget.Text = "Target Options";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.rbReverseModeIntermadiate);
			this.groupBox3.Controls.Add(this.rbReverseModeFalse);
			this.groupBox3.Controls.Add(this.rbReverseModeTrue);
			this.groupBox3.Controls.Add(this.rbReverseModeMissing);
			this.groupBox3.Dock = System.Windows.Forms.DockStyle.Left;
			this.groupBox3.Location = new System.Drawing.Point(395, 16);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(112, 150);
			this.groupBox3.TabIndex = 3;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "ReverseMode";
			// 
			// rbReverseModeIntermadiate
			// 
			this.rbReverseModeIntermadiate.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbReverseModeIntermadiate.Location = new System.Drawing.Point(3, 88);
			this.rbReverseModeIntermadiate.Name = "rbReverseModeIntermadiate";
			this.rbReverseModeIntermadiate.Size = new System.Drawing.Size(106, 24);
			this.rbReverseModeIntermadiate.TabIndex = 3;
			this.rbReverseModeIntermadiate.Text = "? Intermadiate ?";
			// 
			// rbReverseModeFalse
			// 
			this.rbReverseModeFalse.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbReverseModeFalse.Location = new System.Drawing.Point(3, 64);
			this.rbReverseModeFalse.Name = "rbReverseModeFalse";
			this.rbReverseModeFalse.Size = new System.Drawing.Size(106, 24);
			this.rbReverseModeFalse.TabIndex = 2;
			this.rbReverseModeFalse.Text = "False";
			// 
			// rbReverseModeTrue
			// 
			this.rbReverseModeTrue.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbReverseModeTrue.Location = new System.Drawing.Point(3, 40);
			this.rbReverseModeTrue.Name = "rbReverseModeTrue";
			this.rbReverseModeTrue.Size = new System.Drawing.Size(106, 24);
			this.rbReverseModeTrue.TabIndex = 1;
			this.rbReverseModeTrue.Text = "True";
			// 
			// rbReverseModeMissing
			// 
			this.rbReverseModeMissing.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbReverseModeMissing.Location = new System.Drawing.Point(3, 16);
			this.rbReverseModeMissing.Name = "rbReverseModeMissing";
			this.rbReverseModeMissing.Size = new System.Drawing.Size(106, 24);
			this.rbReverseModeMissing.TabIndex = 0;
			this.rbReverseModeMissing.Text = "[Missing]";
			// 
			// panelFrame
			// 
			this.panelFrame.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelFrame.Location = new System.Drawing.Point(320, 16);
			this.panelFrame.Name = "panelFrame";
			this.panelFrame.Size = new System.Drawing.Size(48, 160);
			this.panelFrame.TabIndex = 1;
			// 
			// Configurator
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(656, 661);
			this.Controls.Add(this.panelForm);
			this.Name = "Configurator";
			this.Text = "Configurator";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Configurator_Closing);
			this.gbAccess.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.panelNavigation.ResumeLayout(false);
			this.panelButton.ResumeLayout(false);
			this.panelForm.ResumeLayout(false);
			this.gbInput.ResumeLayout(false);
			this.gbLook.ResumeLayout(false);
			this.gbSkin.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			this.gbShowState.ResumeLayout(false);
			this.gbTarget.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Buttons are checked before the handlers are attached, so setting up the form does not
		/// regenerate the string and the settings string stays displayed.
		/// </summary>
		private void Initialize(InitSettings settings)
		{
			// Access
			if(settings.IsAccessOnline)
				this.rbAccessOnline.Checked = true;
			else
				this.rbAccessOffline.Checked = true;

			//enableExpanded
			if(settings.IsTypeCollecting)
			{
				// Type collecting maps to Expanded or Collapsed, and when collecting is off, to
				// Disabled.
				if(settings.IsTypeCollectingStartExpanded)
					this.rbBlockTypeExpanded.Checked = true;
				else
					this.rbBlockTypeCollapseed.Checked = true;
			}
			else
				this.rbBlockTypeDisabled.Checked = true;
			// ReverseMode
			if(settings.IsReverseMode)
				this.rbReverseModeTrue.Checked = true;
			else
				this.rbReverseModeFalse.Checked = true;
			// multiselect
			this.rbEntryPointMissing.Checked = true;
			// These groups start at Missing, so their keys are left out of the generated string
			// until the user picks a value.
			this.rbMultiselectMissing.Checked = true;
			this.rbShowStateMissing.Checked = true;
			this.rbSummaryMissing.Checked = true;
			this.rbStyleMissing.Checked = true;

			// Link them
			EventHandler eh = new EventHandler(this.OnCheckedChanged);
			this.rbAccessOffline.CheckedChanged += eh;
			this.rbAccessOnline.CheckedChanged += eh;
			this.rbAccessMissing.CheckedChanged += eh;
			this.rbAccessWrongValue.CheckedChanged += eh;
			this.rbEntryPointMissing.CheckedChanged += eh;
			this.rbEntryPointPresent.CheckedChanged += eh;
			// The default entry point text is set before its handler is attached, so it causes no
			// regeneration.
			this.tbEntryPoint.Text = InitSettings.PredefinedValues.EntryPoint.Default;
			this.tbEntryPoint.TextChanged += eh;
			this.rbBlockTypeMissing.CheckedChanged += eh;
			this.rbBlockTypeExpanded.CheckedChanged += eh;
			this.rbBlockTypeCollapseed.CheckedChanged += eh;
			this.rbBlockTypeDisabled.CheckedChanged += eh;
			this.rbSummaryMissing.CheckedChanged += eh;
			this.rbSummaryGroup.CheckedChanged += eh;
			this.rbSummaryNone.CheckedChanged += eh;
			this.rbSummaryType.CheckedChanged += eh;
			this.rbSummaryAll.CheckedChanged += eh;
			this.rbMultiselectMissing.CheckedChanged += eh;
			this.rbMultiselectTrue.CheckedChanged += eh;
			this.rbMultiselectFalse.CheckedChanged += eh;
			this.rbMultiselect3rdState.CheckedChanged += eh;
			this.rbReverseModeMissing.CheckedChanged += eh;
			this.rbReverseModeTrue.CheckedChanged += eh;
			this.rbReverseModeFalse.CheckedChanged += eh;
			this.rbReverseModeIntermadiate.CheckedChanged += eh;
			this.rbShowStateMissing.CheckedChanged += eh;
			this.rbShowStateTrue.CheckedChanged += eh;
			this.rbShowStateFalse.CheckedChanged += eh;
			this.rbShowStateSemiHide.CheckedChanged += eh;
			this.rbStyleMissing.CheckedChanged += eh;
			this.rbStyle3D.CheckedChanged += eh;
			this.rbStyleOffice2003.CheckedChanged += eh;
			this.rbStyleSkin.CheckedChanged += eh;
			this.rbStyleUnknown.CheckedChanged += eh;
			this.lbSkins.Items.AddRange(new object[] {
														 @"Caramel",
														 @"The Asphalt World",
														 @"Liquid Sky",
														 @"Coffee",
														 @"Stardust",
														 @"Glass Oceans",
														 @"Money Twins",
														 @"iMaginary",
														 @"Lilian",
														 @"Black",
														 @"Blue"});
			// The first skin is preselected so lbSkins.Text is never empty when the Skin key is
			// written.
			this.lbSkins.SelectedIndex = 0;
			this.lbSkins.SelectedIndexChanged += eh;
			// navigation
			TreeView tvn = this.tvNavigation;
			tvn.HideSelection = false;
			tvn.HotTracking = true;
			tvn.ShowLines = false;
			tvn.ShowPlusMinus = false;
			tvn.ShowRootLines = false;
			tvn.Indent = 0;
			AddGroup(this.gbInput);
			AddGroup(this.gbTarget);
			AddGroup(this.gbLook);
			// The AfterSelect handler is already wired by InitializeComponent, so selecting the
			// second node (Target Options) here makes that group the visible one.
			tvn.SelectedNode = this.tvNavigation.Nodes[1];
			// button;
			this.btnRestart.Click += new EventHandler(this.Restart_Click);

		}
		/// <summary>
		/// Every node's Tag holds its group box; tvNavigation_AfterSelect depends on that. The box
		/// moves into panelFrame hidden and filled, so only the selected one shows.
		/// </summary>
		private TreeNode AddGroup(GroupBox groupBox)
		{
			TreeNode tn = new TreeNode();
			tn.Text = groupBox.Text;
			this.tvNavigation.Nodes.Add(tn);
			tn.Tag = groupBox;
			groupBox.Visible = false;
			groupBox.Parent = this.panelFrame;
			groupBox.Dock = DockStyle.Fill;
			return tn;
		}

		/// <summary>
		/// Fires for both the button being unchecked and the one being checked, so one click
		/// regenerates twice with the same result. The skin list is enabled only for the Skin
		/// style, and the entry point box only when Present is chosen.
		/// </summary>
		private void OnCheckedChanged(object sender, EventArgs e)
		{
			this._LastGeneratedInitString = this.Generate();
			this.gbSkin.Enabled = this.rbStyleSkin.Checked;
			this.tbEntryPoint.Enabled = this.rbEntryPointPresent.Checked;
		}

		/// <summary>
		/// The call order fixes the key order in the output. For example, with only Access and
		/// ReverseMode set, the builder holds "A=x;R=y;"; removing the trailing semicolon gives
		/// "A=x;R=y". With every group Missing, the result is an empty string.
		/// </summary>
		private string  Generate()
		{
			StringBuilder sb = new StringBuilder();
			this.BuildAccess(sb);
			this.BuildEntryPoint(sb);
			this.BuildBlockTypeGroup(sb);
			this.BuildEnableSummaryTarget(sb);
			this.BuildTargetMultiselect(sb);
			this.BuildReverseMode(sb);
			this.BuildShowState(sb);
			this.BuildStyleAndSkin(sb);

			if(sb.Length>0)
				sb.Remove(sb.Length-1, 1);
			string rs = sb.ToString();
			// Writing the text fires tbInitString_TextChanged, which stores the same string before
			// OnCheckedChanged assigns it too.
			this.tbInitString.Text = rs;
			return rs;
		}

		/// <summary>
		/// Each Build method follows one pattern: a checked Missing button omits the key, a known
		/// choice maps to an InitSettings constant, and the "?" button writes its own label text
		/// (for example "? WrongValue ?") as the value. If no button in the group is checked, the
		/// pair is written with an empty value.
		/// </summary>
		private void BuildAccess(StringBuilder builder)
		{
			string v = "";
			if(!this.rbAccessMissing.Checked)
			{
				if(rbAccessOnline.Checked)
					v = InitSettings.PredefinedValues.Access.Online;
				if(rbAccessOffline.Checked)
					v = InitSettings.PredefinedValues.Access.Offline;
				if(rbAccessWrongValue.Checked)
					v = this.rbAccessWrongValue.Text;
				builder.AppendFormat("{0}={1};",InitSettings.Attributes.Access, v);
			}
		}
		private void BuildEntryPoint(StringBuilder builder)
		{
			string v = "";
			if(!this.rbEntryPointMissing.Checked)
			{
				// With Present checked, the text box content is written as it is, even when empty,
				// giving "key=".
				if(rbEntryPointPresent.Checked)
					v = this.tbEntryPoint.Text;
				builder.AppendFormat("{0}={1};",InitSettings.Attributes.EntryPoint, v);
			}
		}
		private void BuildBlockTypeGroup(StringBuilder builder)
		{
			string v = "";
			if(!this.rbBlockTypeMissing.Checked)
			{
				if(rbBlockTypeExpanded.Checked)
					v = InitSettings.PredefinedValues.BlockTypeGroup.Expanded;
				if(rbBlockTypeCollapseed.Checked)
					v = InitSettings.PredefinedValues.BlockTypeGroup.Collapsed;
				if(rbBlockTypeDisabled.Checked)
					v = InitSettings.PredefinedValues.BlockTypeGroup.Disabled;
				if(rbBlockTypeSemiCollapse.Checked)
					v = this.rbBlockTypeSemiCollapse.Text;
				builder.AppendFormat("{0}={1};",InitSettings.Attributes.BlockTypeGroup, v);
			}
		}
		private void BuildEnableSummaryTarget(StringBuilder builder)
		{
			string v = "";
			if(!this.rbSummaryMissing.Checked)
			{
				// Values here come from the SummaryTargetShowMode enum member names, not from
				// PredefinedValues.
				if(rbSummaryNone.Checked)
					v = InitSettings.SummaryTargetShowMode.None.ToString();
				if(rbSummaryGroup.Checked)
					v = InitSettings.SummaryTargetShowMode.Group.ToString();
				if(rbSummaryType.Checked)
					v = InitSettings.SummaryTargetShowMode.Type.ToString();
				if(rbSummaryAll.Checked)
					v = InitSettings.SummaryTargetShowMode.All.ToString();
				if(rbSummaryUnknown.Checked)
					v = this.rbSummaryUnknown .Text;
				builder.AppendFormat("{0}={1};",InitSettings.Attributes.EnableSummaryTarget, v);
			}
		}
		private void BuildTargetMultiselect(StringBuilder builder)
		{
			string v = "";
			if(!this.rbMultiselectMissing.Checked)
			{
				if(rbMultiselectTrue.Checked)
					v = InitSettings.PredefinedValues.TargetMultiSelect.True;
				if(rbMultiselectFalse.Checked)
					v = InitSettings.PredefinedValues.TargetMultiSelect.False;
				if(rbMultiselect3rdState.Checked)
					v = this.rbMultiselect3rdState.Text;
				builder.AppendFormat("{0}={1};",InitSettings.Attributes.TargetMultiSelect, v);
			}
		}
		private void BuildReverseMode(StringBuilder builder)
		{
			string v = "";
			if(!this.rbReverseModeMissing.Checked)
			{
				if(rbReverseModeTrue.Checked)
					v = InitSettings.PredefinedValues.ReverseMode.True;
				if(rbReverseModeFalse.Checked)
					v = InitSettings.PredefinedValues.ReverseMode.False;
				if(rbReverseModeIntermadiate.Checked)
					v = this.rbReverseModeIntermadiate.Text;
				builder.AppendFormat("{0}={1};",InitSettings.Attributes.ReverseMode, v);
			}
		}
		private void BuildShowState(StringBuilder builder)
		{
			string v = "";
			if(!this.rbShowStateMissing.Checked)
			{
				if(rbShowStateTrue.Checked)
					v = InitSettings.PredefinedValues.ShowState.True;
				if(rbShowStateFalse.Checked)
					v = InitSettings.PredefinedValues.ShowState.False;
				if(rbShowStateSemiHide.Checked)
					v = this.rbShowStateSemiHide.Text;
				builder.AppendFormat("{0}={1};",InitSettings.Attributes.ShowState, v);
			}
		}
		private void BuildStyleAndSkin(StringBuilder builder)
		{
			string v = "";
			if(!this.rbStyleMissing.Checked)
			{
				// Style3D writes the predefined default style, while Office2003, Skin and Unknown
				// write their button labels.
				if(rbStyle3D.Checked)
					v = InitSettings.PredefinedValues.Style.Default;
				if(rbStyleOffice2003.Checked)
					v = this.rbStyleOffice2003.Text;
				if(rbStyleSkin.Checked)
					v = this.rbStyleSkin.Text;
				if(rbStyleUnknown.Checked)
					v = this.rbStyleUnknown.Text;
				builder.AppendFormat("{0}={1};",InitSettings.Attributes.Style, v);
				// The Skin pair is written whenever Style is not Missing, even when the chosen
				// style is not Skin.
				builder.AppendFormat("{0}={1};",InitSettings.Attributes.Skin, this.lbSkins.Text);
			}
		}

		/// <summary>
		/// Sends the current string, including any manual edits, to subscribers.
		/// </summary>
		private void Restart_Click(object sender, EventArgs e)
		{

			this.InformSubscribers();
		}
		private void InformSubscribers()
		{
			// With no subscribers attached, nothing is raised.
			if(this.InitStringChanged!=null)
			{
				this.InitStringChanged(this._LastGeneratedInitString);
			}
		}

		/// <summary>
		/// Shows only the group tied to the selected node and hides all others; every node's Tag
		/// must be a GroupBox.
		/// </summary>
		private void tvNavigation_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			TreeNode tn = e.Node;
			foreach(TreeNode i in this.tvNavigation.Nodes)
			{
				GroupBox gb = i.Tag as GroupBox;
				gb.Visible = tn==i;
				gb.SendToBack();
			}
		}

		/// <summary>
		/// Cancelling the close and hiding keeps the instance and its option state, so the same
		/// form can be shown again.
		/// </summary>
		private void Configurator_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.Hide();
			e.Cancel = true;
			

		}

		/// <summary>
		/// Manual edits become the current string. The next option change regenerates the string
		/// and replaces those edits.
		/// </summary>
		private void tbInitString_TextChanged(object sender, System.EventArgs e)
		{
			this._LastGeneratedInitString = this.tbInitString.Text;
		}
	}
}
