/*
 * Shows a container's displays as a tree and keeps each item's text in step with the label of its
 * variable. Add places items by level, and once InitializeControl supplies the component manager,
 * each item gets a label observer. Observer updates arrive through the callback helper and are
 * moved to the GUI thread before they rewrite an item's text. Selecting an item asks the enclosing
 * container to show the display stored in the item's Tag. The change star is a text suffix that
 * both SetChangeSign and label updates keep.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using LanmeVik;
using LanmeVik.Classes;
using LanmeVik.Container;
using LanmeVik.GenericControl;
using SDKTYPELIBLib;
using VelmeVel;

namespace SELBERO.DTM.UI.Controls
{
	/// <summary>
	/// The navigation tree of a container: one item a display, named by the label of its variable.
	/// Choosing an item shows its display; a changed display is marked with a star.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ctrlTreeControl : System.Windows.Forms.UserControl, IBaseVariableManager
	{
		/// <summary>
		/// Suffix that marks a changed display; code strips or keeps it by checking EndsWith.
		/// </summary>
		private const string CCHANGESIGN = " *";

		private TreeView m_Tree;
		private IXPComponentManager m_ComponentManager = null;
		private ObserverCallbackHelper m_ObserverCallbackHelper = null;
		/// <summary>
		/// String ids of the registered observers, so Dispose can remove each one from the
		/// component manager.
		/// </summary>
		private ArrayList m_SdkIdList = new ArrayList();
		/// <summary>
		/// Items keyed by display name; a repeated display name replaces the earlier entry.
		/// </summary>
		private Hashtable m_Nodes = new Hashtable();
		/// <summary>
		/// Items keyed by observer id, used to find which item a label update belongs to.
		/// </summary>
		private Hashtable m_LabelNodes = new Hashtable();

		public ctrlTreeControl()
		{
			m_Tree = new TreeView();
			m_Tree.Dock = DockStyle.Fill;
			m_Tree.HideSelection = false;
			m_Tree.AfterSelect += new TreeViewEventHandler(OnAfterSelect);
			Controls.Add(m_Tree);
			m_ObserverCallbackHelper = new ObserverCallbackHelper(null, new OnLabelObserverUpdateDelegate(OnLabelObserverUpdate));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_ComponentManager != null)
				{
					foreach (string id in m_SdkIdList)
						m_ComponentManager.RemoveComponent(id);
				}
				m_ObserverCallbackHelper.Dispose();
			}
			m_ComponentManager = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Adds the item of a display: under the last item of the level above, its text the label of the variable.
		/// </summary>
		public void Add(string variable, int level, string displayname)
		{
			TreeNode node = new TreeNode(displayname);
			node.Name = variable;
			node.Tag = displayname;
			TreeNodeCollection nodes = m_Tree.Nodes;
			// Descends level times into the last item's children and stops early at an item that
			// has none. With level 2 under a last root A whose last child is B, the item goes
			// under B.
			for (int i = 0; i < level && nodes.Count > 0; i++)
				nodes = nodes[nodes.Count - 1].Nodes;
			nodes.Add(node);
			m_Nodes[displayname] = node;
			// Before InitializeControl the manager is null, and those items get their observers
			// there instead.
			if (m_ComponentManager != null)
				AddLabelObserver(node);
		}

		/// <summary>
		/// Marks the item of a display as changed, or not.
		/// </summary>
		public void SetChangeSign(string displayname, bool changed)
		{
			TreeNode node = m_Nodes[displayname] as TreeNode;
			if (node == null)
				return;
			// Any existing star is removed before one is added, so it never doubles. For example,
			// "Setup *" with changed false becomes "Setup".
			string text = node.Text.EndsWith(CCHANGESIGN) ? node.Text.Substring(0, node.Text.Length - CCHANGESIGN.Length) : node.Text;
			node.Text = changed ? text + CCHANGESIGN : text;
		}

		private void OnAfterSelect(object sender, TreeViewEventArgs e)
		{
			// The first CWFDTGuiControlContainer up the parent chain shows the display named by
			// the item's Tag.
			for (Control parent = Parent; parent != null; parent = parent.Parent)
			{
				if (parent is CWFDTGuiControlContainer)
				{
					((CWFDTGuiControlContainer) parent).ShowDisplay((string) e.Node.Tag);
					break;
				}
			}
		}

		private void AddLabelObserver(TreeNode node)
		{
			int id = SDKComponentObserverDesc.GetNextId();
			m_LabelNodes[id] = node;
			m_SdkIdList.Add(id.ToString());
			m_ComponentManager.AddComponent(id.ToString(), new CWLabelModuleObserver(enumSDKAccessType.AT_MONITORING, "", node.Name,
				m_ObserverCallbackHelper, id, new enumLabelModuleObserverType[] { enumLabelModuleObserverType.Label }));
		}

		private void OnLabelObserverUpdate(int iVariable, enumLabelModuleObserverType enObserver, object newValue)
		{
			if (IsDisposed)
				return;
			// Updates can come from another thread, so BeginInvoke reruns this method on the
			// control's thread.
			if (InvokeRequired)
			{
				BeginInvoke(new OnLabelObserverUpdateDelegate(OnLabelObserverUpdate), new object[] { iVariable, enObserver, newValue });
				return;
			}
			TreeNode node = m_LabelNodes[iVariable] as TreeNode;
			// A star that is present is kept: "Setup *" with the new label "Info" becomes "Info
			// *".
			if (node != null && enObserver == enumLabelModuleObserverType.Label)
				node.Text = node.Text.EndsWith(CCHANGESIGN) ? newValue + CCHANGESIGN : newValue.ToString();
		}

		#region IBaseVariableManager

		void IBaseVariableManager.InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager, IBaseVariableWriter variablewriter)
		{
			m_ComponentManager = componentmanager;
			foreach (TreeNode node in m_Nodes.Values)
				AddLabelObserver(node);
		}

		void IBaseVariableManager.Lock()
		{
		}

		void IBaseVariableManager.Unlock()
		{
		}

		void IBaseVariableManager.OnConnectionStatusChange(enumSDKConnectionState iStatus)
		{
		}

		#endregion
	}
}
