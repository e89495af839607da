using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Controls;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    /// <summary>
    /// Feature Focusタイプの修飾子付列挙型値を編集するインラインエディタを提供する。
    /// エディタのタイプは、<see cref="PopupCheckEdits"/>。
    /// </summary>
    sealed internal class TargetPopupEdit : DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit
    {
        // このエディタで表示する子エディタ。
        readonly PopupCheckEdits _PopupControl;
        // このパッケージのコントローラー。
        readonly GUIController _Controller;

        #region 公開メソッド

        /// <summary>
        /// 新しいインスタンスを構築する。
        /// </summary>
        /// <param name="controller">このレポジトリアイテムのコントローラー。</param>
        /// <param name="lookAndFeel">このレポジトリアイテムで使用するルックアンドフィール。</param>
        public TargetPopupEdit(GUIController controller, UserLookAndFeel lookAndFeel)
        {
            // The popup is created once per repository item and reused for every row; QueryPopUp
            // reloads it with the focused row's value before each show.
            _Controller = controller;

            _PopupControl = new PopupCheckEdits(lookAndFeel, controller.InitSettings.IsMultiSelect, controller.InitSettings.IsReverseMode);
            this.PopupControl = _PopupControl;
            this.ShowPopupCloseButton = false;
            this.ShowPopupShadow = true;
            this.PopupSizeable = false; // ユーザによる調整を禁止する場合はfalseのまま。
            this.PopupBorderStyle = DevExpress.XtraEditors.Controls.PopupBorderStyles.Default; // Defaultで良い
            this.HideSelection = false; // Defaultで良い
            // QueryResultValue hands the popup's working RestrictedMode back to the grid as the
            // cell's edit value, so the committed value is whatever ModifyWithAutoCorrection (or,
            // in single-select mode, the one checked mode) last produced.
            this.QueryResultValue += RepositoryItemTargetEditor_QueryResultValue;
            this.QueryDisplayText += RepositoryItemTargetEditor_QueryDisplayText;
            this.QueryPopUp += TargetPopupEdit_QueryPopUp;
            this.Appearance.BackColor = System.Drawing.SystemColors.Highlight;
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.Appearance.Options.UseForeColor = true;
            this.TextEditStyle = TextEditStyles.HideTextEditor;
        }
        #endregion

        #region イベントハンドラ

        void RepositoryItemTargetEditor_QueryResultValue(object sender, DevExpress.XtraEditors.Controls.QueryResultValueEventArgs e)
        {
            // Popup control から取得。値は RestrictedMode クラス。
            e.Value = _PopupControl.Target;
        }

        /// <summary>
        /// The popup width follows the target column, minus 7 pixels. For example, a 120-pixel
        /// column gives a 113-pixel popup. It is re-applied on every display-text query, so column
        /// resizing is tracked.
        /// </summary>
        void RepositoryItemTargetEditor_QueryDisplayText(object sender, DevExpress.XtraEditors.Controls.QueryDisplayTextEventArgs e)
        { PopupFormWidth = _PopupControl.Width = _Controller.TargetColumnWidth - 7; }

        void TargetPopupEdit_QueryPopUp(object sender, CancelEventArgs e)
        {
            // The value to edit is fetched from the controller at open time rather than from the
            // cell's edit value.
            _PopupControl.PrepareShow(_Controller.GetFocusedTarget());
        }
        #endregion
    }
}
