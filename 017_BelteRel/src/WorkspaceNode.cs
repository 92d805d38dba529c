/*
 * Models one node of the workspace tree and keeps links to its WinForms tree node and its open
 * form. Parent, siblings and owning device are not stored: each read searches WorkspaceManager's
 * node collection, so a node works only once that collection contains it and its parent. Moving a
 * node reorders only the model lists, then asks ProjectManager to resync page and container order
 * for page-related node types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BelteRel
{
	public class WorkspaceNode
	{
		public WorkspaceNodeType Type;

		private string NodeName = "";
		private AccessLevel pAccessLevel = AccessLevel.Knight;
		private WorkspaceManager WorkspaceManager;

		public TreeNode TreeNodeRef = null;
		public TreeNode DataLinkReplacementTreeNodeRef = null;   /* Used by form frmBatchLinkParamUpdate. */
		public KnightForm FormRef = null;   /* This should be set to null whenever a form is closed. */
		/// <summary>
		/// When true, FormRef holds a config form; lookups for display forms skip such nodes.
		/// </summary>
		public bool FormRefIsConfig = false;   /* Used to differentiate from normal and config forms. */
		public List<WorkspaceNode> ChildNodes = new List<WorkspaceNode>();

		public WorkspaceNode ParentNode           /* Will be null if there isn't one. */
		{
			get
			{
				// Finds the node whose ChildNodes contains this one by searching the whole
				// collection on every read.
				return WorkspaceManager.WorkspaceNodesCollection.Find(delegate (WorkspaceNode WN) { return WN.ChildNodes.Contains(this); });
			}
		}
		public List<WorkspaceNode> SiblingNodes   /* All nodes under the parent's ChildNodes or root WorkspaceNodes if none exists. */
		{
			get
			{
				// Root nodes get WorkspaceManager.WorkspaceNodes, so moving them reorders the top
				// level.
				return ParentNode != null ? ParentNode.ChildNodes : WorkspaceManager.WorkspaceNodes;
			}
		}
		/// <summary>The device node at or above this node, or null if there is none.</summary>
		public KnightDevice ParentDevice
		{
			get
			{
				// The search starts at this node, so a device node returns its own device. The
				// device is looked up by the node's name.
				WorkspaceNode ParentNode = this;

				do
				{
					if(ParentNode?.Type == WorkspaceNodeType.Device)
					{
						return WorkspaceManager.ProjectManager.DeviceManager.GetDevice(ParentNode.Name);
					}

					ParentNode = ParentNode.ParentNode;
				}
				while(ParentNode != null);

				return null;
			}
		}

		public string Name
		{
			get
			{
				return NodeName;
			}
			set
			{
				// Keeps the tree control's text in step when a tree node is attached.
				NodeName = value;

				if(TreeNodeRef != null)
				{
					TreeNodeRef.Text = NodeName;
				}
			}
		}
		public AccessLevel AccessLevel
		{
			get
			{
				// Pages under an HMI container report Knight whatever value was stored, and the
				// stored value is kept for other cases.
				if(Type == WorkspaceNodeType.CustomPage && ParentNode?.Type == WorkspaceNodeType.HMIPageContainer)
				{
					return AccessLevel.Knight;   /* All pages in HMI containers are Knight only. */
				}
				else
				{
					return pAccessLevel;
				}
			}
			set
			{
				pAccessLevel = value;
			}
		}

		public WorkspaceNode(WorkspaceManager WorkspaceManager, WorkspaceNodeType Type, string Name, AccessLevel AccessLevel)
		{
			this.WorkspaceManager = WorkspaceManager;
			this.Type = Type;
			this.Name = Name;
			this.AccessLevel = AccessLevel;
		}

		public bool IsFirstChildNode
		{
			get
			{
				return this.SiblingNodes.IndexOf(this) == 0;
			}
		}
		public bool IsLastChildNode
		{
			get
			{
				return this.SiblingNodes.IndexOf(this) == (this.SiblingNodes.Count - 1);
			}
		}
		/// <summary>
		/// For example, a node at index 2 is removed and reinserted at 1; at index 0 nothing
		/// changes. TreeNodeRef is not moved here.
		/// </summary>
		public void MoveUp()
		{
			List<WorkspaceNode> Siblings = SiblingNodes;
			int Index = Siblings.IndexOf(this);

			if(Index > 0)
			{
				Siblings.Remove(this);
				Siblings.Insert(Index - 1, this);

				// Only container and page moves affect CustomPageContainers, so other node types
				// skip the resync.
				if(Type == WorkspaceNodeType.StandardPageContainer || Type == WorkspaceNodeType.HMIPageContainer || Type == WorkspaceNodeType.CustomPage)
				{
					WorkspaceManager.ProjectManager.SyncCustomPageOrderWithWorkspaceNodes();
				}
			}
		}
		public void MoveDown()
		{
			List<WorkspaceNode> Siblings = SiblingNodes;
			int Index = Siblings.IndexOf(this);

			// A node at the last index stays put; otherwise it swaps with the next sibling.
			if(Index < (Siblings.Count - 1))
			{
				Siblings.Remove(this);
				Siblings.Insert(Index + 1, this);

				if(Type == WorkspaceNodeType.StandardPageContainer || Type == WorkspaceNodeType.HMIPageContainer || Type == WorkspaceNodeType.CustomPage)
				{
					WorkspaceManager.ProjectManager.SyncCustomPageOrderWithWorkspaceNodes();
				}
			}
		}
	}
}
