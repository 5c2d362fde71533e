using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
namespace Editor.Features
{
	/// <summary>
	/// A feature that allows drag and drop.
	/// </summary>
	public class Feature_TreeView_DragNDrop: IFeature
	{
		#region Data members
		private TreeView m_treeView;
		private bool m_bAllowDrop;
		private TreeNode m_nodeSource = null;
		private TreeNode m_nodeOver   = null;
		private object   m_source     = null;
		private Color	 m_colorSource;
		private Color	 m_colorSourceText;
		private Color	 m_colorOver;
		private Color	 m_colorOverText;
		private Hashtable m_dicNodeToNodeInfo; // TreeNode: NodeInfo
		#endregion
		#region Constructor
		public Feature_TreeView_DragNDrop(TreeView treeView)
		{
			m_treeView       = treeView;
			// The AllowDrop value at construction is kept so Deactivate can restore it rather than
			// forcing false.
			m_bAllowDrop     = treeView.AllowDrop;
			m_colorSource    = Color.Red;
			m_colorSourceText= Color.Black;
			m_colorOver      = Color.Green;
			m_colorOverText  = Color.White;
			FeatureManager.Instance.Register(treeView, this);
		}
		#endregion
		#region Colors
		/// <summary>
		/// Changes the backcolor of source node.
		/// </summary>
		public Color ColorSource
		{
			get
			{
				return m_colorSource;
			}
			set
			{
				m_colorSource = value;
			}
		}

		/// <summary>
		/// Changes the forecolor of the source node.
		/// </summary>
		public Color ColorSourceText
		{
			get
			{
				return m_colorSourceText;
			}
			set
			{
				m_colorSourceText = value;
			}
		}

		/// <summary>
		/// Changes the backcolor of the hittest node.
		/// </summary>
		public Color ColorOver
		{
			get
			{
				return m_colorOver;
			}
			set
			{
				m_colorOver = value;
			}
		}

		/// <summary>
		/// Changes the forecolor of the hittest node.
		/// </summary>
		public Color ColorOverText
		{
			get
			{
				return m_colorOverText;
			}
			set
			{
				m_colorOverText = value;
			}
		}
		#endregion
		#region IFeature Members
		public void Activate()
		{
			// Allow drop
			m_treeView.AllowDrop	= true;

			// Subscribe required events
			m_treeView.DragDrop	 += new DragEventHandler(TreeView_DragDrop);
			m_treeView.DragEnter += new DragEventHandler(TreeView_DragEnter);
			m_treeView.DragLeave += new EventHandler(TreeView_DragLeave);
			m_treeView.DragOver	 += new DragEventHandler(TreeView_DragOver);
			m_treeView.GiveFeedback += new GiveFeedbackEventHandler(TreeView_GiveFeedback);
			m_treeView.ItemDrag += new ItemDragEventHandler(TreeView_ItemDrag);
		}

		public void Deactivate()
		{
			m_treeView.AllowDrop = m_bAllowDrop;

			// Unsubscribe events
			m_treeView.DragDrop -= new DragEventHandler(TreeView_DragDrop);
			m_treeView.DragEnter -= new DragEventHandler(TreeView_DragEnter);
			m_treeView.DragLeave -= new EventHandler(TreeView_DragLeave);
			m_treeView.DragOver -= new DragEventHandler(TreeView_DragOver);
            m_treeView.GiveFeedback -= new GiveFeedbackEventHandler(TreeView_GiveFeedback);
            m_treeView.ItemDrag -= new ItemDragEventHandler(TreeView_ItemDrag);
		}
		#endregion
		#region Event handlers
		/// <summary>
		/// Handles the ItemDrag event by the source treeview.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TreeView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			m_nodeSource = (TreeNode) e.Item;
			m_nodeOver   = null;
			// Only a Tag implementing IDataSource starts a drag; any other tag makes the drag a
			// no-op.
			m_source     = m_nodeSource.Tag;
			IDataSource dataSrc = m_source as IDataSource;
			// If source supports drag, do it
			if (dataSrc != null)
			{
				DragDropEffects effect = dataSrc.GetAllowedEffects();
				// No drag is started when the source allows no effect.
				if (effect != DragDropEffects.None)
				{
					try
					{
                        // DoDragDrop blocks until the drop finishes or is cancelled.
                        m_treeView.DoDragDrop(dataSrc.GetDataObject(), effect);
					}
					catch (InvalidOperationException ex)
					{
						MessageBox.Show("Editor cannot drag the item. Reason: " + ex.Message, "Error when trying to drag an item", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
			// The drag has ended, so a later drop started elsewhere has no source in this tree.
			m_source = null;
		}

		/// <summary>
		/// Handles the DragEnter event by the source treeview.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TreeView_DragEnter(object sender, DragEventArgs e)
		{
			GetDnDEffect(e);
		}

		private static void GetDnDEffect(DragEventArgs e)
			// Given the keyboard state, and receives modifier key combinations
			// Updates the effect variable (of IDataObject)
		{
			// Bit 8 of KeyState is the Ctrl key. Ctrl selects Copy only when the source allows it;
			// otherwise Move is tried, then None.
			if ((e.KeyState & 8) == 8 && // Ctrl is down
				(e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy) // Copy in the mask
			{
				e.Effect = DragDropEffects.Copy;
			}
			else if ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move) // Move in the mask
			{
				e.Effect = DragDropEffects.Move;
			}
			else
				e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Handles the DragLeave event when the mouse leave the treeview.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TreeView_DragLeave(object sender, EventArgs e)
		{
			// Decolorize nodes
			_DecolorizeNode(m_nodeOver);
			// Clearing both fields on DragLeave means a later DragOver in this tree no longer
			// excludes the original source node.
			m_nodeOver = null;
			_DecolorizeNode(m_nodeSource);
			m_nodeSource = null;
		}

		/// <summary>
		/// Handles the DragOver event when the move pass over the tree view.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TreeView_DragOver(object sender, DragEventArgs e)
		{
			// Check if move is allowed
			GetDnDEffect(e);

			// Decolorize the preview node
			if (m_nodeOver != null)
			{
				_DecolorizeNode(m_nodeOver);
				m_nodeOver = null;
			}

			// Get the treenode under the mouse cursor, if any
			Point pt = m_treeView.PointToClient(new Point(e.X, e.Y));
			TreeNode node = m_treeView.GetNodeAt(pt);
			// The node being dragged is never treated as a drop target, so hovering over it shows
			// no highlight. When m_nodeSource is null (drag started elsewhere) any node qualifies.
			if (node != m_nodeSource || m_nodeSource == null)
			{
				m_nodeOver = node;
			}

			// If there is selected node then colorize it
			if (m_nodeOver != null)
			{
				// A node whose Tag is not an IPasteTarget, or that rejects this data, forces the
				// effect to None even though GetDnDEffect allowed Copy or Move.
				IPasteTarget target = m_nodeOver.Tag as IPasteTarget;
				if (target != null && target.IsPasteAvailable(e.Data))
				{
					_ColorizeNode(m_nodeOver, ColorOver, ColorOverText);
				}
				else
					e.Effect = DragDropEffects.None;
			}
		}

		private void TreeView_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			e.UseDefaultCursors = true;
		}

		/// <summary>
		/// Handles the DragDrop event when the move end.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TreeView_DragDrop(object sender, DragEventArgs e)
		{
			// Get the treenode under the cursor
			Point pt = m_treeView.PointToClient(new Point(e.X, e.Y));
			TreeNode node = m_treeView.GetNodeAt(pt);
			// Check if the target is a paste target, and pastes the data
			if (node != null)
			{
				IPasteTarget target = node.Tag as IPasteTarget;
				if (target != null && target.IsPasteAvailable(e.Data))
				{
                    DnDContext context = new DnDContext();
                    // The source is the dragged node's Tag taken at ItemDrag, not something read
                    // from e.Data, so it is only set when the drag started in this tree view.
                    context.Source = m_source;
                    context.UnderlyingTreeNode = node;
					// A Move effect asks for the source to be removed after the paste; PasteData
					// may clear RemoveSourceAfterPaste on the context to keep the source.
					if ((e.Effect & DragDropEffects.Move) == DragDropEffects.Move)
					{
                        context.RemoveSourceAfterPaste = true;
					}
					target.PasteData(e.Data, e.Effect, context);
                    // Removal happens only after PasteData returns and only if the source
                    // implements IRemove; otherwise a move leaves the source in place.
                    if (context.RemoveSourceAfterPaste && context.Source is IRemove)
                    {
                        ((IRemove)context.Source).Remove();
                    }
				}
			}
			// Decolorize source and target nodes
			_DecolorizeNode(m_nodeSource);
			// node may be null when dropped on empty space; _DecolorizeNode accepts null.
			_DecolorizeNode(node);
		}
		#endregion
		#region Colorize methods
		private Hashtable DicNodeToNodeInfo
		{
			get
			{
				if (m_dicNodeToNodeInfo == null)
					m_dicNodeToNodeInfo = new Hashtable();
				return m_dicNodeToNodeInfo;
			}
		}

		private void _ColorizeNode(TreeNode node, Color backColor, Color foreColor)
		{
			if (node != null)
			{
				// The original colors are saved before recoloring so _DecolorizeNode can restore
				// them. Saving again overwrites the previous entry, and entries are never removed.
				DicNodeToNodeInfo[node] = new NodeInfo(node);
				node.BackColor = backColor;
				node.ForeColor = foreColor;
			}
		}

		private void _DecolorizeNode(TreeNode node)
		{
			if (node != null)
			{
				// A node that was never colorized has no entry and is left unchanged.
				NodeInfo ni = DicNodeToNodeInfo[node] as NodeInfo;
				if (ni != null)
				{
					node.BackColor = ni.BackColor;
					node.ForeColor = ni.ForeColor;
				}
			}
		}

		/// <summary>
		/// Class that represents informations of a node when it's colorized.
		/// </summary>
		private class NodeInfo
		{
			private Color m_backColor;
			private Color m_foreColor;
			public NodeInfo(TreeNode node)
			{
				m_backColor = node.BackColor;
				m_foreColor = node.ForeColor;
			}
			public Color BackColor
			{
				get
				{
					return m_backColor;
				}
			}
			public Color ForeColor
			{
				get
				{
					return m_foreColor;
				}
			}
		}
		#endregion
	}
}
