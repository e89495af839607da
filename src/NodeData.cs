/*
 * Base for the tree rows. It keeps the controller, a type name used as the observer prefix, the
 * row's first-column text and its tree node. It sends observer registration and removal through
 * the controller's Container under that prefix. Subclasses report edits by calling
 * InformSubscribers, which raises DataChanged, and must release their observers in ShutDown.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraTreeList.Nodes;

namespace ZenbeFen.SDKModule.FFBlockModeEditor
{
    /// <summary>
    /// 具象ツリー行クラスの抽象クラス。
    /// </summary>
    abstract internal class NodeData
    {
        // オブザーバトークンのプレフィクス。通常はサブクラス型名。
        protected readonly string _Prefix;
        // このパッケージのコントローラー。
        protected readonly GUIController _GUIController;
        // 第１列に割当てる値。
        protected string _ContentOfColumnType;
        // この値オブジェクトが属するノードオブジェクトを表す参照。
        protected TreeListNode _Node;

        #region 公開メソッド

        /// <summary>
        /// 構築するインスタンスが、ルートノードか非ルートノードかに
        /// それぞれ対応する抽象型を初期化する。
        /// </summary>
        /// <param name="objectType">プレフィクスに刻印する型を指定する。</param>
        /// <param name="GUIcontroller">このパッケージのコントローラー。</param>
        protected NodeData(Type objectType, GUIController GUIcontroller)
        {
            // Type.Name carries no namespace, so the prefix is the bare name of the type passed
            // in.
            _Prefix = objectType.Name;
            _GUIController = GUIcontroller;
            // The base leaves Node null and the first-column text empty. A subclass has to assign
            // these protected fields, or Node returns null.
            _Node = null;
            _ContentOfColumnType = "";
        }

        /// <summary>
        /// このツリー行に対応する値をオブザーブする。
        /// </summary>
        /// <param name="callBackReceiver">コールバック メソッドの所属オブジェクト。</param>
        /// <param name="name">オブザーブ対象の名称。</param>
        /// <param name="handle">オブザーブ対象のハンドル。</param>
        protected bool RegisterObserver(IBridgeCallback callBackReceiver, string name, int handle)
        {
            // Registers with ObserverType.Value as the default attribute.
            return RegisterObserver(callBackReceiver, name, handle, ObserverType.Value);
        }

        protected bool RegisterObserver(IBridgeCallback callBackReceiver,
            string name, int handle, ObserverType attribute)
        {
            // Each registration carries _Prefix, and UnRegisterObserver passes the same prefix.
            // Removal therefore needs the handle that this row type registered.
            return _GUIController.Container.RegisterObserver(_Prefix, callBackReceiver, name, handle,
                attribute);
        }

        /// <summary>
        /// このツリー行に対応する値のオブザーブを解除する。
        /// </summary>
        /// <param name="handle"></param>
        /// <returns></returns>
        protected bool UnRegisterObserver(int handle)
        {
            return _GUIController.Container.UnRegisterObserver(_Prefix, handle);
        }

        /// <summary>
        /// 値が修正された旨を通知する。
        /// </summary>
        /// <param name="columnId">修正されたツリー行対応値セルのカラムを表す列挙子。</param>
        /// <param name="newValue">修正された後の値。</param>
        protected void InformSubscribers(Columns columnId, object newValue)
        {
            // Copying the event to a local first means a handler removed on another thread after
            // the null check cannot cause a call through a null delegate. With no subscribers,
            // nothing is raised.
            DataChangedHandler dataChanged = DataChanged;
            if (dataChanged != null)
            { dataChanged(this, columnId, newValue); }
        }

        /// <summary>
        /// 関連するオブザーバの登録を解除する。
        /// </summary>
        abstract public void ShutDown();

        /// <summary>
        /// 値の修正通知イベント。
        /// </summary>
        public event DataChangedHandler DataChanged;

        /// <summary>
        /// 第１列に割当てる値を取得する。
        /// </summary>
        public string ContentOfColumnType
        { get { return _ContentOfColumnType; } }

        // この値オブジェクトが属するノードオブジェクトを表す参照。
        public TreeListNode Node
        { get { return _Node; } }
        #endregion
    }
}
