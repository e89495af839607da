/*
 * Popup body for the mode cell, with one CheckEdit per mode bit position, each tagged with its
 * position. PrepareShow loads the RestrictedMode to edit, shows only the boxes its Restrictions
 * permit and syncs their checks. Each user click goes through OnCheckedChanged, which rewrites
 * _Target, updates the owner's text and re-syncs every box. In multi-select mode the rewrite
 * applies auto-correction; otherwise the clicked mode becomes the whole target. Enter accepts
 * through the owner edit when some box is checked and cancels otherwise; Escape always cancels.
 * The owner edit reads the result back through Target.
 */
using System;
using System.Windows.Forms;

using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    /// <summary>
    /// Chckbox Editの集合を表すインラインエディタを提供する。
    /// </summary>
    /// <remarks>
    /// これらのエディタのポジションは、ビットフィールドのポジションを表す。
    /// また、表示されるテキストは、それらのビットの表わす名称として解釈される。
    /// </remarks>
    sealed internal class PopupCheckEdits : PopupContainerControl
    {
        // ウィンドウメッセージ。
        const int WM_KEYDOWN = 0x0100;
        const int WM_KEYUP = 0x0101;
        const int WM_CHAR = 0x0102;

        // 公開しているCheckEditの配列。
        readonly CheckEdit[] _Items;
        // 複数選択が可能かどうかを保持する。
        readonly bool _IsMultiSelect;
        // 逆方向設定かどうかを保持する。
        readonly bool _IsReverseMode;
        // CheckChangedイベントハンドラ。
        readonly EventHandler _CheckedChangedHandler;
        // モードビットフィールド。
        RestrictedMode _Target;
        // 許可されているモードのフラグ配列。
        // 長さ８固定。
        bool[] _IsPermitted;

        #region 公開メソッド

        public PopupCheckEdits(UserLookAndFeel lookAndFeel, bool isMultiselect, bool isReverseMode)
        {
            this.LookAndFeel.Style = lookAndFeel.Style;
            this.LookAndFeel.UseDefaultLookAndFeel = lookAndFeel.UseDefaultLookAndFeel;
            this.LookAndFeel.SkinName = lookAndFeel.SkinName;
            _IsMultiSelect = isMultiselect;
            _IsReverseMode = isReverseMode;
            // Until PrepareShow runs, Target is the shared FullRestriction value.
            _Target = RestrictedMode.FullRestriction;
            _IsPermitted = new bool[Mode.c_ItemsCount];
            _Items = new CheckEdit[Mode.c_ItemsCount];
            // The handler is kept in one field so ModifyAllCheckBoxes removes and adds the same
            // delegate each time. No box subscribes at construction, so the first
            // ModifyAllCheckBoxes call is what attaches it; removing a handler that is not
            // attached does nothing.
            _CheckedChangedHandler = OnCheckedChanged;
            // Layout is suspended while the boxes are docked, and ResumeLayout(false) does not
            // force an immediate layout.
            this.SuspendLayout();
            AppendCheckEdit(BitPositions.ROut);
            AppendCheckEdit(BitPositions.RCas);
            AppendCheckEdit(BitPositions.Cas);
            AppendCheckEdit(BitPositions.Auto);
            AppendCheckEdit(BitPositions.Man);
            AppendCheckEdit(BitPositions.LO);
            AppendCheckEdit(BitPositions.Init);
            AppendCheckEdit(BitPositions.OOS);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// X軸ビットフィールドのポジションを表す整数を指定して、
        /// 対応する位置にCheckEditを追加する。
        /// </summary>
        /// <param name="position">ビットフィールドのポジションを表す整数。
        /// 有効な値は読み取り時の <see cref="BitPositions"/> に定義されている値。
        /// </param>
        void AppendCheckEdit(BitPositions position)
        {
            byte positionI = (byte)position;
            var checkEdit = new CheckEdit();
            checkEdit.Dock = DockStyle.Top;
            checkEdit.Text = ModeTexts.ToText(positionI);
            checkEdit.Parent = this;
            checkEdit.Visible = false;
            checkEdit.TabIndex = positionI;
            // Boxes dock to Top, and WinForms lays out docked controls by z-order. Bringing each
            // new box to the front therefore stacks the boxes in the opposite order from reverse
            // mode.
            if (!_IsReverseMode )
            { checkEdit.BringToFront(); }
            checkEdit.LookAndFeel.Style = this.LookAndFeel.Style;
            checkEdit.LookAndFeel.UseDefaultLookAndFeel = this.LookAndFeel.UseDefaultLookAndFeel;
            checkEdit.LookAndFeel.SkinName = this.LookAndFeel.SkinName;
            // これはBitPosisionsを表す。
            checkEdit.Tag = positionI;
            // The array is indexed by position, so every BitPositions value passed here must be
            // below Mode.c_ItemsCount.
            _Items[positionI] = checkEdit;
        }

        /// <summary>
        /// 呼出し時の編集対象の値を返す。
        /// </summary>
        public RestrictedMode Target
        { get { return _Target; } }

        /// <summary>
        /// 編集対象の値を渡して準備する。
        /// </summary>
        /// <param name="targetToEdit">今回編集する対象モード ビットフィールド値。</param>
        public void PrepareShow(RestrictedMode targetToEdit)
        {
            _Target = targetToEdit;
            // Visibility comes from Restrictions, not from the current mode bits;
            // ModifyAllCheckBoxes applies the mode bits to the checks.
            _IsPermitted = Mode.ToSingleStates(_Target.Restrictions);
            ModifyAllCheckBoxes(_Target);
            this.SuspendLayout();
            int count = 0;
            for (int index = 0; index < Mode.c_ItemsCount; index++)
            {
                _Items[index].Visible = _IsPermitted[index];
                if (_IsPermitted[index])
                { count++; }
            }
            // Popupのサイズ調整。
            this.Height = _Items[0].Height * count;
            this.ResumeLayout(false);
            // Focus goes to the first permitted box in position order; if no box is permitted,
            // nothing is focused.
            for (int index = 0; index < Mode.c_ItemsCount; index++)
            {
                if (_IsPermitted[index])
                {
                    _Items[index].Focus();
                    break;
                }
            }
        }

        /// <summary>
        /// 入力領域に入力が値として有効かどうかを返す
        /// </summary>
        /// <returns>true or false。</returns>
        bool IsAcceptable()
        {
            // Looks for any enabled box that is checked and stops at the first one found. The test
            // is Enabled, not Visible, so a checked box hidden by restrictions still counts.
            // Returns false when no box is checked.
            bool isChecked = false;
            for (int index = 0; index < Mode.c_ItemsCount; index++)
            {
                if (_Items[index].Enabled)
                {
                    isChecked = (_Items[index].CheckState == CheckState.Checked);
                    if (isChecked)
                    { break; }
                }
            }
            return isChecked;
        }
        #endregion

        #region 非公開メソッド

        /// <summary>
        /// Popupを閉じる。
        /// </summary>
        void OnAcceptValueChanges()
        { OwnerEdit.ClosePopup(); }

        /// <summary>
        /// Popupを取消して閉じる。
        /// </summary>
        void OnCancelValueChanges()
        { OwnerEdit.CancelPopup(); }
        #endregion

        #region イベントハンドラ

        /// <summary>
        /// キーダウンイベントハンドラ。
        /// </summary>
        /// <param name="e">イベント情報。</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter and Escape are routed to ProcessDialogKey; other keys only reach the base
            // handler.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.Handled = this.ProcessDialogKey(Keys.Enter);
                    break;
                case Keys.Escape:
                    e.Handled = this.ProcessDialogKey(Keys.Escape);
                    break;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// OnKeyDownでハンドルされない Enter / Esc を捕捉。
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter with no box checked cancels instead of accepting, so an empty selection is
            // never committed by Enter.
            if (keyData == Keys.Enter)
            {
                bool isOK = IsAcceptable();
                if (isOK)
                { OnAcceptValueChanges(); }
                else
                { OnCancelValueChanges(); }
                return true;
            }
            else if (keyData == Keys.Escape)
            {
                OnCancelValueChanges();
                return true; // Popup非表示。
            }
            else
            { return base.ProcessDialogKey(keyData); }
        }

        /// <summary>
        /// Enter ならOn(Accept|Cancel)ValueChangesメソッドを呼出しつつ、
        /// イベントをハンドルする。
        /// </summary>
        /// <param name="m">イベント情報。</param>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            // Key messages for the child CheckEdits pass through here first. Enter and Escape act
            // only on WM_KEYDOWN. Their key-up and character messages also return true, so the
            // child boxes do not react to them.
            switch (m.Msg)
            {
                case WM_KEYDOWN:
                case WM_KEYUP:
                case WM_CHAR:
                    if (m.WParam.ToInt32() == (int)Keys.Enter)
                    {
                        if (m.Msg == WM_KEYDOWN)
                        { this.ProcessDialogKey(Keys.Enter); }
                        return true;
                    }
                    else if (m.WParam.ToInt32() == (int)Keys.Escape)
                    {
                        if (m.Msg == WM_KEYDOWN)
                        { this.ProcessDialogKey(Keys.Escape); }
                        return true;
                    }
                    else
                    { return base.ProcessKeyPreview(ref m); }
                default:
                    return base.ProcessKeyPreview(ref m);
            }
        }

        /// <summary>
        /// CheckEditのチェック状態の変更通知を受取る。
        /// </summary>
        /// <param name="sender">CheckEdit.CheckedChanged発生源。</param>
        /// <param name="e">イベント情報。</param>
        void OnCheckedChanged(object sender, EventArgs e)
        {
            // Without an owner edit there is no text to update, so the change is ignored.
            if (OwnerEdit == null)
            { return; }
            CheckEdit edit = sender as CheckEdit;
            bool state = edit.Checked;
            var position = (BitPositions)(byte)edit.Tag;

            // In multi-select mode the click goes through ModifyWithAutoCorrection, which can also
            // change other bits. For example, checking Man when the base state is Auto also clears
            // Auto. Every box is then re-synced to the corrected value.
            if (_IsMultiSelect)
            {
                _Target = RestrictedMode.ModifyWithAutoCorrection(_Target, position, state);
                OwnerEdit.Text = Target.ToString();
                ModifyAllCheckBoxes(_Target);
            }
            else
            {
                // In single-select mode a check makes that one mode the whole target. An
                // unchecking, as a double click can give, changes nothing: the re-sync shows the
                // box checked again.
                // 単一選択では、チェックしたモードだけがターゲットになる。
                // ダブルクリック等によるチェック解除は無視し、チェック状態を元に戻す。
                Modes single = Action.PerformAction(0, Action.ToAction(position, state));
                // single is zero for an uncheck, since clearing a flag of zero leaves zero. It is
                // also zero for LO or Init, whose positions map to NoCorrection. Neither case
                // changes the target.
                if (state && single != 0)
                {
                    // The new target keeps the old Restrictions and reverse flag; only the mode
                    // bits are replaced.
                    _Target = new RestrictedMode(new Mode((byte)single, _Target.IsReverseMode), _Target.Restrictions, _Target.IsReverseMode);
                    OwnerEdit.Text = Target.ToString();
                }
                ModifyAllCheckBoxes(_Target);
            }
        }

        /// <summary>
        /// すべてのチェックボックスの状態を設定されたモードと同じにする。
        /// このメソッドは、イベントをハンドルしない。
        /// </summary>
        /// <param name="target">チェックボックスの動作状態に反映するターゲット。</param>
        void ModifyAllCheckBoxes(RestrictedMode target)
            // 目的 ： 整合性チェックなしで無条件に各edittorのチェック状態をmodeと一致させる。
        {
            // Each box is detached from the handler while Checked is set, so these programmatic
            // changes do not re-enter OnCheckedChanged. The handler is reattached afterwards.
            bool[] singleStateFlags = Mode.ToSingleStates(target);
            for (int index = 0; index < Mode.c_ItemsCount; index++)
            {
                CheckEdit edit = _Items[index];
                edit.CheckedChanged -= _CheckedChangedHandler;
                edit.Checked = singleStateFlags[index];
                edit.CheckedChanged += _CheckedChangedHandler;
            }
        }

        #endregion
    }
}
