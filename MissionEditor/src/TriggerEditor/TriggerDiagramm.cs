/*
 * Keeps the layout of a trigger diagram for a TriggerDoc: one node rectangle per trigger, and one
 * link per source/target pair of triggers joined by statements. FillTriggerDiagramm starts from
 * the init trigger and then visits every trigger. It places each new node on a grid and recurses
 * into the target of each statement for which IsDestroyTrigger is false. _filledTriggers stops
 * repeat visits, so cyclic references end. Hit tests and link geometry are computed on demand from
 * node rectangles. Node positions go to and from a .diag file beside the document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using Editor;
using Editor.Math2D;
using Editor.Utils;
using Editor.Xml;
using MissionEditor.TriggerEditor.Parser;

namespace MissionEditor.TriggerEditor
{
	public class TriggerDiagramm : IDocument
	{
		/// <summary>
		/// One shared instance is passed with every UpdateViews call from this class.
		/// </summary>
		public static readonly EventArgs eventUpdateTriggerDiagrammView = new EventArgs();
		/// <summary>
		/// Nodes are 60 by 40 with a 6-unit gap, so one grid step is 66 across and 46 down. Rows
		/// wrap past X=700.
		/// </summary>
		private const float NODE_RECT_WIDTH = 60;
		private const float NODE_RECT_HEIGHT = 40;
		private const float NODE_RECT_OFFSET = 6;
		private const float NODE_MAX_CLIENT_WIDTH = 700;
		private readonly TriggerDoc _triggerDoc;
		private readonly IDictionary<Trigger, TriggerDiagrammNode> _nodes;
		/// <summary>
		/// Holds at most one link per source/target pair. Further statements with the same target
		/// are added to the existing link.
		/// </summary>
		private readonly List<TriggerDiagrammLink> _links;
		/// <summary>
		/// Triggers already visited in the current fill pass, used as a set in which key and value
		/// are the same trigger. AddTriggerNode refuses these triggers, which ends recursion on
		/// cyclic references.
		/// </summary>
		private readonly IDictionary<Trigger, Trigger> _filledTriggers;
		private bool _modified;
		private bool _wasSaved;

		private bool _viewRunTrigger = true;
		private bool _viewCallTrigger = true;
		private bool _viewDestroyTrigger = true;
		private bool _viewRunTriggerInstance = true;
		private bool _viewCallTriggerInstance = true;
		private bool _viewDestroyTriggerInstance = true;

		// ====================================================================
		public TriggerDiagramm(TriggerDoc triggerDoc)
		{
			_triggerDoc = triggerDoc;
			_nodes = new Dictionary<Trigger, TriggerDiagrammNode>();
			_links = new List<TriggerDiagrammLink>();
			_filledTriggers = new Dictionary<Trigger, Trigger>();
		}

		// ====================================================================
		public TriggerDoc TriggerDoc
		{
			get { return _triggerDoc; }
		}

		// ====================================================================
		public Segment GetLinkSegment(TriggerStatement statement)
		{
			// Builds the segment for a statement's link, running from the owner's node border to
			// the target's node border along the line joining their centres. Both triggers must
			// have nodes, because the rects are read without a null check. Returns null when
			// either border crossing is null.
			Segment s = null;

			TriggerDiagrammNode from = GetNode(statement.Owner);
			TriggerDiagrammNode to = GetNode(statement.ParamTrigger);

			TriggerDiagrammLink link = GetLink(statement.ParamTrigger, statement.Owner);

			Segment fromCenterToCenter = new Segment(from.Rect.X + from.Rect.Width / 2,
				from.Rect.Y + from.Rect.Height / 2,
				to.Rect.X + to.Rect.Width / 2,
				to.Rect.Y + to.Rect.Height / 2);

			Point2D start;
			Point2D end;
			if (link == null)
			{
				start = Line2D.SegmentCrossingRect(fromCenterToCenter, from.Rect);
				end = Line2D.SegmentCrossingRect(fromCenterToCenter, to.Rect);
			}
			else
			{
				// a link in the opposite direction exists, so shift this one aside
				Vector2D shift = new Vector2D(fromCenterToCenter.Point1, fromCenterToCenter.Point2);
				// shift is a 5-unit step along the centre line. Rotating p1+shift by +90° about
				// p1, and p2−shift by −90° about p2, moves both ends 5 units to the same side,
				// which gives a parallel line. The reverse link runs the other way, so it lands on
				// the opposite side, 10 units away.
				shift = shift.Normalize();
				shift = shift.Mul(5f);

				Point2D shiftedStart = fromCenterToCenter.Point1.Sum(shift);
				shiftedStart = Algorithm.RotatePoint(shiftedStart.X, shiftedStart.Y,
					fromCenterToCenter.Point1.X, fromCenterToCenter.Point1.Y, System.Math.PI / 2);

				Point2D shiftedEnd = fromCenterToCenter.Point2.Sub(shift);
				shiftedEnd = Algorithm.RotatePoint(shiftedEnd.X, shiftedEnd.Y,
					fromCenterToCenter.Point2.X, fromCenterToCenter.Point2.Y, -System.Math.PI / 2);

				Segment shifted = new Segment(shiftedStart.X, shiftedStart.Y, shiftedEnd.X, shiftedEnd.Y);
				start = Line2D.SegmentCrossingRect(shifted, from.Rect);
				end = Line2D.SegmentCrossingRect(shifted, to.Rect);
			}

			if (start != null && end != null)
			{
				s = Segment.Create(start, end);
			}

			return s;
		}

		// ====================================================================
		public TriggerDiagrammNode GetNode(Trigger trigger)
		{
			if (!_nodes.ContainsKey(trigger))
			{
				return null;
			}
			return _nodes[trigger];
		}

		// ====================================================================
		public TriggerDiagrammNode GetNodeByPoint(float x, float y)
		{
			// Returns the first containing node in dictionary enumeration order, or null if none
			// contains the point.
			foreach (TriggerDiagrammNode node in _nodes.Values)
			{
				if (node.Rect.Contains(x, y))
				{
					return node;
				}
			}
			return null;
		}

		// ====================================================================
		public TriggerDiagrammLink GetLinkByPoint(float x, float y)
		{
			foreach (TriggerDiagrammLink link in _links)
			{
				// Each link's segment is recomputed on every call, and points within 3 units of it
				// count as hits. Links with a null segment are skipped.
				Segment s = GetLinkSegment(link.Statement);
				if (s != null && s.ContainsPoint(x, y, 3.0f))
				{
					return link;
				}
			}
			return null;
		}

		// ====================================================================
		public TriggerDiagrammLink GetLink(Trigger from, Trigger to)
		{
			foreach (TriggerDiagrammLink link in _links)
			{
				// Matches only the exact direction from→to. GetLinkSegment calls this with the
				// arguments swapped to find the reverse link.
				if (link.Trigger == from
					&& link.Statement.ParamTrigger == to)
				{
					return link;
				}
			}
			return null;
		}

		// ====================================================================
		public ICollection<TriggerDiagrammNode> Nodes
		{
			// Nodes is the dictionary's live value collection, and Links is the list itself, so
			// callers see later changes and can alter Links directly.
			get { return _nodes.Values; }
		}

		// ====================================================================
		public ICollection<TriggerDiagrammLink> Links
		{
			get { return _links; }
		}

		// ====================================================================
		public bool StatementMatchesFilter(TriggerStatement statement)
		{
			// Case-insensitive match of the statement text against six command names, each gated
			// by its view flag. Any other text, or a name whose flag is off, gives false. For
			// example, "calltrigger" passes while ViewCallTrigger is true.
			bool matchesFilter = false;
			if (_viewRunTrigger && String.Compare(statement.Text, "RunTrigger", true) == 0)
			{
				matchesFilter = true;
			}
			else if (_viewCallTrigger && String.Compare(statement.Text, "CallTrigger", true) == 0)
			{
				matchesFilter = true;
			}
			else if (_viewDestroyTrigger && String.Compare(statement.Text, "DestroyTrigger", true) == 0)
			{
				matchesFilter = true;
			}
			else if (_viewRunTriggerInstance && String.Compare(statement.Text, "RunTriggerInstance", true) == 0)
			{
				matchesFilter = true;
			}
			else if (_viewCallTriggerInstance && String.Compare(statement.Text, "CallTriggerInstance", true) == 0)
			{
				matchesFilter = true;
			}
			else if (_viewDestroyTriggerInstance && String.Compare(statement.Text, "DestroyTriggerInstance", true) == 0)
			{
				matchesFilter = true;
			}

			return matchesFilter;
		}

		// ====================================================================
		public bool ViewRunTrigger
		{
			get { return _viewRunTrigger; }
			set
			{
				// Views are refreshed only when the value actually changes. The five setters below
				// follow the same pattern.
				bool fireUpdateTriggerDiagrammView = (_viewRunTrigger != value);
				_viewRunTrigger = value;
				if (fireUpdateTriggerDiagrammView)
				{
					DocumentManager2.Instance.UpdateViews(this, eventUpdateTriggerDiagrammView);
				}
			}
		}

		// ====================================================================
		public bool ViewCallTrigger
		{
			get { return _viewCallTrigger; }
			set
			{
				bool fireUpdateTriggerDiagrammView = (_viewCallTrigger != value);
				_viewCallTrigger = value;
				if (fireUpdateTriggerDiagrammView)
				{
					DocumentManager2.Instance.UpdateViews(this, eventUpdateTriggerDiagrammView);
				}
			}
		}

		// ====================================================================
		public bool ViewDestroyTrigger
		{
			get { return _viewDestroyTrigger; }
			set
			{
				bool fireUpdateTriggerDiagrammView = (_viewDestroyTrigger != value);
				_viewDestroyTrigger = value;
				if (fireUpdateTriggerDiagrammView)
				{
					DocumentManager2.Instance.UpdateViews(this, eventUpdateTriggerDiagrammView);
				}
			}
		}

		// ====================================================================
		public bool ViewRunTriggerInstance
		{
			get { return _viewRunTriggerInstance; }
			set
			{
				bool fireUpdateTriggerDiagrammView = (_viewRunTriggerInstance != value);
				_viewRunTriggerInstance = value;
				if (fireUpdateTriggerDiagrammView)
				{
					DocumentManager2.Instance.UpdateViews(this, eventUpdateTriggerDiagrammView);
				}
			}
		}

		// ====================================================================
		public bool ViewCallTriggerInstance
		{
			get { return _viewCallTriggerInstance; }
			set
			{
				bool fireUpdateTriggerDiagrammView = (_viewCallTriggerInstance != value);
				_viewCallTriggerInstance = value;
				if (fireUpdateTriggerDiagrammView)
				{
					DocumentManager2.Instance.UpdateViews(this, eventUpdateTriggerDiagrammView);
				}
			}
		}

		// ====================================================================
		public bool ViewDestroyTriggerInstance
		{
			get { return _viewDestroyTriggerInstance; }
			set
			{
				bool fireUpdateTriggerDiagrammView = (_viewDestroyTriggerInstance != value);
				_viewDestroyTriggerInstance = value;
				if (fireUpdateTriggerDiagrammView)
				{
					DocumentManager2.Instance.UpdateViews(this, eventUpdateTriggerDiagrammView);
				}
			}
		}

		// ====================================================================
		internal void UpdateFromTrigger(Trigger trigger)
		{
			// Clearing the visited mark lets this trigger be laid out again and its outgoing links
			// be rebuilt from its current statements. Its own node keeps its rectangle, and a
			// newly referenced trigger gets the slot after the bottom-right node. Other triggers
			// keep their marks and are not revisited.
			_filledTriggers.Remove(trigger);
			float nodeX, nodeY;
			GetBottomRightNodeXY(out nodeX, out nodeY);
			FillTriggerDiagramm(trigger, ref nodeX, nodeY);
			DocumentManager2.Instance.UpdateViews(this, eventUpdateTriggerDiagrammView);
		}

		// ====================================================================
		internal void RemoveTrigger(Trigger trigger)
		{
			_filledTriggers.Remove(trigger);
			_nodes.Remove(trigger);
			RemoveLinksFromTrigger(trigger);
			RemoveLinksToTrigger(trigger);
			DocumentManager2.Instance.UpdateViews(this, eventUpdateTriggerDiagrammView);
		}

		// ====================================================================
		internal void FillTriggerDiagramm()
		{
			// Full rebuild: everything starts empty, and the init trigger takes the top-left slot
			// (6, 6).
			_nodes.Clear();
			_links.Clear();
			_filledTriggers.Clear();

			float nodeX = NODE_RECT_OFFSET;
			float nodeY = NODE_RECT_OFFSET;
			FillTriggerDiagramm(_triggerDoc.TriggerInit, ref nodeX, nodeY);

			float curNodeX, curNodeY;
			GetBottomRightNodeXY(out curNodeX, out curNodeY);

			// A trigger already placed as a target returns false and leaves the cursor alone.
			// After each newly placed trigger, the cursor moves to the slot after the bottom-right
			// node.
			foreach (Trigger trigger in _triggerDoc)
			{
				if (FillTriggerDiagramm(trigger, ref curNodeX, curNodeY))
				{
					GetBottomRightNodeXY(out curNodeX, out curNodeY);
				}
			}
		}

		// ====================================================================
		private bool FillTriggerDiagramm(Trigger trigger, ref float nodeX, float nodeY)
		{
			// false means the trigger was already visited in this pass. Its links are not rebuilt,
			// which is what stops the recursion.
			if (!AddTriggerNode(trigger, nodeX, nodeY))
			{
				return false;
			}
			UpdateTriggerLinks(trigger, ref nodeX, nodeY);
			return true;
		}

		// ====================================================================
		private bool AddTriggerNode(Trigger trigger, float nodeX, float nodeY)
		{
			if (_filledTriggers.ContainsKey(trigger))
			{
				return false;
			}

			// An existing node keeps its rectangle. Only a trigger without a node gets a new 60x40
			// one at (nodeX, nodeY).
			TriggerDiagrammNode foundNode = GetNode(trigger);
			if (foundNode == null)
			{
				RectangleF foundNodeRect = new RectangleF(nodeX, nodeY, NODE_RECT_WIDTH, NODE_RECT_HEIGHT);
				_nodes[trigger] = new TriggerDiagrammNode(trigger, ref foundNodeRect);
			}
			_filledTriggers[trigger] = trigger;
			return true;
		}

		// ====================================================================
		private void UpdateTriggerLinks(Trigger trigger, ref float nodeX, float nodeY)
		{
			float linkNodeX = nodeX;
			// Targets go one row below the trigger, at nodeY + 46, starting at the trigger's own
			// X.
			float linkNodeY = nodeY + NODE_RECT_HEIGHT + NODE_RECT_OFFSET;

			// Outgoing links are dropped and rebuilt from the current syntax tree, so a removed
			// statement also loses its link.
			RemoveLinksFromTrigger(trigger);

			foreach (ISyntaxConstruct element in trigger.SyntaxTree.Elements)
			{
				if (element is TriggerStatement)
				{
					TriggerStatement triggerStatement = (TriggerStatement)element;
					UpdateTriggerLink(trigger, triggerStatement, ref linkNodeX, linkNodeY);
				}
			}

			// if links where found move curnodex to the left where the first item of the linkitems starts
			if (linkNodeX > nodeX)
			{
				// Worked case: a trigger at X=6 with two direct targets and no deeper ones places
				// them at 6 and 72. linkNodeX ends at 138, so nodeX becomes 72, the column of the
				// last target. The caller then adds 66, and the next sibling starts at 138.
				nodeX = linkNodeX - (NODE_RECT_WIDTH + NODE_RECT_OFFSET);
			}
		}

		// ====================================================================
		private void UpdateTriggerLink(Trigger trigger, TriggerStatement triggerStatement, ref float nodeX, float nodeY)
		{
			if (triggerStatement.ParamTrigger != null)
			{
				TriggerDiagrammLink foundLink = GetLink(trigger, triggerStatement.ParamTrigger);
				if (foundLink == null)
				{
					foundLink = new TriggerDiagrammLink(trigger, triggerStatement);
					_links.Add(foundLink);

					// Destroy statements get a link, but their target is neither laid out nor
					// given a column. For other statements the target subtree is laid out from the
					// current column. The column then advances by 66 whether or not the target got
					// a new node.
					if (!triggerStatement.IsDestroyTrigger())
					{
						FillTriggerDiagramm(triggerStatement.ParamTrigger, ref nodeX, nodeY);

						nodeX += NODE_RECT_WIDTH + NODE_RECT_OFFSET;
					}
				}
				else
				{
					// A second statement to the same target joins the existing link instead of
					// creating another one.
					foundLink.AddStatement(triggerStatement);
				}
			}
		}

		// ====================================================================
		private void RemoveLinksFromTrigger(Trigger from)
		{
			// Walks backwards so that RemoveAt does not shift entries that are still to be
			// visited.
			for (int i = _links.Count - 1; i >= 0; i--)
			{
				TriggerDiagrammLink foundLink = _links[i];
				if (foundLink.Trigger == from)
				{
					_links.RemoveAt(i);
				}
			}
		}

		// ====================================================================
		private void RemoveLinksToTrigger(Trigger to)
		{
			for (int i = _links.Count - 1; i >= 0; i--)
			{
				TriggerDiagrammLink foundLink = _links[i];
				// Links are matched by the statement's trigger name, case-insensitively, rather
				// than by the target object. Removed links have their statements cleared.
				if (string.Compare(foundLink.Statement.TriggerName, to.Name, true) == 0)
				{
					_links.RemoveAt(i);
					foundLink.ClearStatements();
				}
			}
		}

		// ====================================================================
		private void GetBottomRightNodeXY(out float curNodeX, out float curNodeY)
		{
			// search node at the bottom
			TriggerDiagrammNode curNode = null;
			// The first pass finds a node with the greatest Y, taking the first one seen among
			// equal values.
			foreach (TriggerDiagrammNode node in _nodes.Values)
			{
				if (curNode == null)
				{
					curNode = node;
				}
				else
				{
					if (curNode.Rect.Y < node.Rect.Y)
					{
						curNode = node;
					}
				}
			}

			if (curNode != null)
			{
				// search rightmost node
				foreach (TriggerDiagrammNode node in _nodes.Values)
				{
					// curNode already has the greatest Y, so this pass picks the rightmost node of
					// the bottom row.
					if (curNode.Rect.Y <= node.Rect.Y
						&& curNode.Rect.X < node.Rect.X)
					{
						curNode = node;
					}
				}

				curNodeX = curNode.Rect.X;
				curNodeY = curNode.Rect.Y;
				CalcNextNodeXY(ref curNodeX, ref curNodeY);
			}
			else
			{
				curNodeX = NODE_RECT_OFFSET;
				curNodeY = NODE_RECT_OFFSET;
			}
		}

		// ====================================================================
		private static void CalcNextNodeXY(ref float curNodeX, ref float curNodeY)
		{
			// Wraps only once X exceeds 700. For example, X=666 still steps to 732, and the slot
			// after 732 is (6, Y+46).
			if (curNodeX > NODE_MAX_CLIENT_WIDTH)
			{
				curNodeX = NODE_RECT_OFFSET;
				curNodeY = curNodeY + NODE_RECT_HEIGHT + NODE_RECT_OFFSET;
			}
			else
			{
				curNodeX = curNodeX + NODE_RECT_WIDTH + NODE_RECT_OFFSET;
			}

		}

		// ====================================================================
		public void Save()
		{
			string folder = Path.GetDirectoryName(_triggerDoc.FileName);
			if (!Directory.Exists(folder))
			{
				throw new InvalidOperationException("TriggerDiagram cannot be saved, because directory " + folder + " does not exist. Try to save the mission first.");
			}

			// Writes beside the document with the extension replaced by .diag. Only node names and
			// rectangles are stored, not links.
			string filePath = Path.ChangeExtension(_triggerDoc.FileName, "diag");

			XmlDocument doc = new XmlDocument();

			XmlElement parentNode = Xml.CreateNode(doc, "items");

			SaveToXml(parentNode);

			Xml.WriteXmlDocument(doc, filePath);

			_wasSaved = true;
		}

		// ====================================================================
		public void Load(string filePath)
		{
			// A missing .diag file changes nothing and triggers no refresh. WasSaved is set even
			// when the XML could not be read.
			string triggerDiagrammFile = Path.ChangeExtension(filePath, "diag");
			if (File.Exists(triggerDiagrammFile))
			{
				XmlDocument doc = Xml.ReadXmlDocument(triggerDiagrammFile);
				if (doc != null)
				{
					XmlElement parentNode = Xml.GetXmlElement(doc, "items");
					// A later call to the parameterless FillTriggerDiagramm clears these nodes,
					// while UpdateFromTrigger keeps their rectangles.
					LoadFromXml(parentNode);
				}
				_wasSaved = true;

				DocumentManager2.Instance.UpdateViews(this, eventUpdateTriggerDiagrammView);
			}
		}

		// ====================================================================
		private void SaveToXml(XmlElement parentNode)
		{
			Rect rect = new Rect();

			foreach (TriggerDiagrammNode node in _nodes.Values)
			{
				XmlElement itemNode = Xml.CreateNode(parentNode, "item");
				Xml.AppendAttribute(itemNode, "name", node.Trigger.Name);

				rect.Set(node.Rect.X, node.Rect.Y, node.Rect.Width, node.Rect.Height);

				XmlElement rectNode = Xml.CreateNode(itemNode, "rect");
				rect.SaveToXml(rectNode);
			}

			Modified = false;
		}

		// ====================================================================
		private void LoadFromXml(XmlElement node)
		{
			Rect rect = new Rect();

			XmlNodeList items = Xml.GetChildElementsByName(node, "item");
			foreach (XmlElement itemNode in items)
			{
				string name = Xml.GetAttribute(itemNode, "name", null);

				XmlElement rectNode = Xml.GetXmlElement(itemNode, "rect");
				// rect is shared across items, so an item with no rect element reuses the values
				// left from the previous item.
				if (rectNode != null)
				{
					rect.LoadFromXml(rectNode);
				}

				// Names that match no trigger are skipped. Existing nodes are moved and missing
				// ones are created.
				Trigger trigger = _triggerDoc.GetTrigger(name);
				if (trigger != null)
				{
					TriggerDiagrammNode foundNode = GetNode(trigger);
					if (foundNode == null)
					{
						RectangleF r = rect.RectangleF;
						foundNode = new TriggerDiagrammNode(trigger, ref r);
						_nodes[trigger] = foundNode;
					}
					else
					{
						foundNode.Rect = rect.RectangleF;
					}
				}
			}

			Modified = false;
		}

		// ====================================================================
		public bool Modified
		{
			// SaveToXml and LoadFromXml reset this flag to false; nothing in this class sets it to
			// true.
			get { return _modified; }
			set { _modified = value; }
		}

		// ====================================================================
		public bool WasSaved
		{
			get { return _wasSaved; }
		}
	}
}
