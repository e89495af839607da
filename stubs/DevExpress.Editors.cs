// Stand-in for the DevExpress editors, look and feel and appearance classes, which cannot be had
// here: plain Windows Forms controls and value holders with only the members the module calls.
// RepositoryItemPopupContainerEdit's pop-up is opened by the TreeList stand-in (DevExpress.TreeList.cs).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum HorzAlignment
    {
        Default,
        Center
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
    }

    public class AppearanceObject
    {
        private readonly AppearanceOptions _Options = new AppearanceOptions();
        private readonly TextOptions _TextOptions = new TextOptions();

        public AppearanceObject()
        {
            Font = Control.DefaultFont;
        }

        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public AppearanceOptions Options { get { return _Options; } }
        public TextOptions TextOptions { get { return _TextOptions; } }
    }
}

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle
    {
        Flat,
        UltraFlat,
        Style3D,
        Office2003,
        Skin
    }

    public class UserLookAndFeel
    {
        public UserLookAndFeel()
        {
            UseDefaultLookAndFeel = true;
            Style = LookAndFeelStyle.Style3D;
        }

        public LookAndFeelStyle Style { get; set; }
        public string SkinName { get; set; }
        public bool UseDefaultLookAndFeel { get; set; }
    }
}

namespace DevExpress.XtraEditors
{
    using DevExpress.LookAndFeel;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;

    public enum PopupCloseMode
    {
        Normal,
        Cancel,
        Immediate,
        CloseUpKey
    }

    public class SimpleButton : Button
    {
        private readonly UserLookAndFeel _LookAndFeel = new UserLookAndFeel();
        public UserLookAndFeel LookAndFeel { get { return _LookAndFeel; } }
    }

    public class CheckEdit : CheckBox
    {
        private readonly UserLookAndFeel _LookAndFeel = new UserLookAndFeel();
        public UserLookAndFeel LookAndFeel { get { return _LookAndFeel; } }
    }

    /// <summary>The control shown in a RepositoryItemPopupContainerEdit's pop-up.</summary>
    public class PopupContainerControl : Panel
    {
        private readonly UserLookAndFeel _LookAndFeel = new UserLookAndFeel();

        public PopupContainerControl()
        {
            Visible = false;
        }

        public UserLookAndFeel LookAndFeel { get { return _LookAndFeel; } }

        /// <summary>The in-place editor whose pop-up shows this control; null while closed.</summary>
        public PopupContainerEdit OwnerEdit { get; internal set; }
    }

    /// <summary>
    /// The in-place editor over a cell while its pop-up is open. It shows its Text and, when the
    /// pop-up closes, asks QueryResultValue for the value and raises CloseUp.
    /// </summary>
    public class PopupContainerEdit : Label
    {
        private readonly RepositoryItemPopupContainerEdit _Properties;
        private readonly Action<CloseUpEventArgs> _Closed;
        private object _Value;
        private bool _IsOpen;

        internal PopupContainerEdit(RepositoryItemPopupContainerEdit properties, object value, Action<CloseUpEventArgs> closed)
        {
            _Properties = properties;
            _Value = value;
            _Closed = closed;
            Text = value == null ? "" : value.ToString();
            BackColor = properties.Appearance.BackColor;
            ForeColor = properties.Appearance.ForeColor;
            TextAlign = ContentAlignment.MiddleLeft;
        }

        public RepositoryItemPopupContainerEdit Properties { get { return _Properties; } }

        /// <summary>
        /// Shows the pop-up control below the given bounds, inside host; above them when it does
        /// not fit below, as a drop-down does.
        /// </summary>
        internal void ShowPopup(Control host, Rectangle bounds)
        {
            PopupContainerControl popup = _Properties.PopupControl;
            popup.OwnerEdit = this;
            popup.Parent = host;
            bool fitsBelow = bounds.Bottom + popup.Height <= host.ClientSize.Height;
            popup.Location = new Point(bounds.Left, fitsBelow ? bounds.Bottom : bounds.Top - popup.Height);
            if (_Properties.PopupFormWidth > 0)
            {
                popup.Width = _Properties.PopupFormWidth;
            }
            popup.Visible = true;
            popup.BringToFront();
            _IsOpen = true;
            popup.SelectNextControl(null, true, true, true, false);
        }

        public void ClosePopup()
        {
            Close(PopupCloseMode.Normal);
        }

        public void CancelPopup()
        {
            Close(PopupCloseMode.Cancel);
        }

        internal void Close(PopupCloseMode closeMode)
        {
            if (!_IsOpen)
            {
                return;
            }
            _IsOpen = false;
            PopupContainerControl popup = _Properties.PopupControl;
            popup.Visible = false;
            popup.Parent = null;
            bool accept = closeMode != PopupCloseMode.Cancel;
            if (accept)
            {
                QueryResultValueEventArgs query = new QueryResultValueEventArgs(_Value);
                _Properties.RaiseQueryResultValue(this, query);
                _Value = query.Value;
            }
            CloseUpEventArgs closeUp = new CloseUpEventArgs(_Value, accept, closeMode);
            _Properties.RaiseCloseUp(this, closeUp);
            popup.OwnerEdit = null;
            _Closed(closeUp);
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    using DevExpress.XtraEditors;

    public enum PopupBorderStyles
    {
        Default
    }

    public enum TextEditStyles
    {
        HideTextEditor
    }

    public class CloseUpEventArgs : EventArgs
    {
        public CloseUpEventArgs(object value, bool acceptValue, PopupCloseMode closeMode)
        {
            Value = value;
            AcceptValue = acceptValue;
            CloseMode = closeMode;
        }

        public object Value { get; set; }
        public bool AcceptValue { get; set; }
        public PopupCloseMode CloseMode { get; private set; }
    }

    public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);

    public class QueryResultValueEventArgs : EventArgs
    {
        public QueryResultValueEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
    }

    public delegate void QueryResultValueEventHandler(object sender, QueryResultValueEventArgs e);

    public class QueryDisplayTextEventArgs : EventArgs
    {
        public QueryDisplayTextEventArgs(string displayText)
        {
            DisplayText = displayText;
        }

        public string DisplayText { get; set; }
    }

    public delegate void QueryDisplayTextEventHandler(object sender, QueryDisplayTextEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;

    public class RepositoryItem
    {
        private readonly AppearanceObject _Appearance = new AppearanceObject();
        public AppearanceObject Appearance { get { return _Appearance; } }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public bool HideSelection { get; set; }
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemTextEdit
    {
        public PopupContainerControl PopupControl { get; set; }
        public bool ShowPopupCloseButton { get; set; }
        public bool ShowPopupShadow { get; set; }
        public bool PopupSizeable { get; set; }
        public PopupBorderStyles PopupBorderStyle { get; set; }
        public TextEditStyles TextEditStyle { get; set; }
        public int PopupFormWidth { get; set; }

        public event QueryResultValueEventHandler QueryResultValue;
        public event QueryDisplayTextEventHandler QueryDisplayText;
        public event CancelEventHandler QueryPopUp;
        public event CloseUpEventHandler CloseUp;

        internal void RaiseQueryResultValue(object sender, QueryResultValueEventArgs e)
        {
            if (QueryResultValue != null) QueryResultValue(sender, e);
        }

        internal void RaiseQueryDisplayText(object sender, QueryDisplayTextEventArgs e)
        {
            if (QueryDisplayText != null) QueryDisplayText(sender, e);
        }

        internal void RaiseQueryPopUp(object sender, CancelEventArgs e)
        {
            if (QueryPopUp != null) QueryPopUp(sender, e);
        }

        internal void RaiseCloseUp(object sender, CloseUpEventArgs e)
        {
            if (CloseUp != null) CloseUp(sender, e);
        }
    }
}
