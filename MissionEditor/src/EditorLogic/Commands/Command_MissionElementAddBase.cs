/*
 * Abstract base for undoable commands that add one mission element, with subclasses supplying
 * AddElement and RemoveElement. Undo records everything that refers to the element and then
 * detaches it: links from other array elements, camera position and target points that name it,
 * and, for mission points, army place and net spawn links. The saved data lives in the instance
 * fields, and Do adds the element back and replays it before clearing the stores. Because only
 * Undo fills the stores, a first Do just adds the element.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Editor;
using Editor.Commands;
using Microsoft.DirectX.Direct3D;
using MissionEditor.Objects;

namespace MissionEditor.EditorLogic.Commands
{
	public abstract class Command_MissionElementAddBase : ICommandSymmetric
	{
		protected readonly Mission _mission;
		private readonly IMissionArrayElement _element;
		private bool _restoreCameraTarget;
		private bool _restoreCameraPosition;
		/// <summary>
		/// _linksTo and _oldPosLinks are filled together by RemoveAllLinks and consumed together by
		/// RestoreLinks, so they must stay paired.
		/// </summary>
		private readonly IList<MissionObjectLink> _linksTo = new List<MissionObjectLink>();
		private readonly IList<int> _oldPosLinks = new List<int>();
		/// <summary>
		/// Maps each place that referenced the removed point to an int saved when the link was
		/// dropped. It is filled by army places and net spawn, and replayed by
		/// MPPlace.RestoreLinksToPoint.
		/// </summary>
		private readonly IDictionary<MPPlace, int> _oldMPPlaceLinks = new Dictionary<MPPlace, int>();

		public Command_MissionElementAddBase(Mission mission, IMissionArrayElement element)
		{
			_mission = mission;
			_element = element;
			_restoreCameraTarget = _restoreCameraPosition = false;
		}

		#region ICommand Members

		protected abstract void AddElement(IMissionArrayElement element);

		public object Do(bool notifyUI)
		{
			// The element is added before any link is restored, so restored links and camera
			// points refer to an element that is in the mission again.
			AddElement(_element);
			if (_restoreCameraPosition)
			{
				RestoreLinkToCamPoint(_mission.CameraCurrentPosition);
				_restoreCameraPosition = false;
			}
			if (_restoreCameraTarget)
			{
				RestoreLinkToCamPoint(_mission.CameraCurrentTarget);
				_restoreCameraTarget = false;
			}
			_mission.MissionArrayCollection.RestoreLinks(_linksTo, _oldPosLinks);
			_linksTo.Clear();
			_oldPosLinks.Clear();
			if (_element is MissionPoint)
			{
				MPPlace.RestoreLinksToPoint((MissionPoint) _element, _oldMPPlaceLinks);
				_oldMPPlaceLinks.Clear();
			}
			_mission.SetModified();
			if (notifyUI)
			{
				Selection.Instance.Set(_element);
				Selection.Instance.NotifySelectionChanged(eUpdateViewAction.NEED_CHANGE_OBJECT);
				DocumentManager.Instance.UpdateViews(_mission, UpdateViewArgs.UpdateAll);
				DocumentManager2.Instance.UpdateViews(_mission.Rects, EventArgs.Empty);
			}

			return true;
		}

		protected abstract void RemoveElement(IMissionArrayElement element);

		public void Undo(bool notifyUI)
		{
			// The stores are cleared first so that each Undo records only the links present at
			// that moment.
			_oldMPPlaceLinks.Clear();
			_linksTo.Clear();
			_oldPosLinks.Clear();
			// Gathered before anything is removed, because RemoveAllLinks below works from this
			// list.
			_mission.MissionArrayCollection.GetAllLinksTo(_element, _linksTo);
			// Each flag records whether that camera point named the element, so Do only re-links
			// the points that did.
			_restoreCameraPosition = RemoveLinkToCamPoint(_mission.CameraCurrentPosition);
			_restoreCameraTarget = RemoveLinkToCamPoint(_mission.CameraCurrentTarget);
			RemoveElement(_element);
			_mission.MissionArrayCollection.RemoveAllLinks(_linksTo, _oldPosLinks);
			if (_element is MissionPoint)
			{
				foreach (MissionArmy army in _mission.Armies)
				{
					army.ArmyPlace.RemovePlaceLinksToPoint((MissionPoint) _element, _oldMPPlaceLinks);
				}
				_mission.NetSpawn.RemoveLinksToPoint((MissionPoint) _element, _oldMPPlaceLinks);
			}
			_mission.SetModified();
			Selection.Instance.Remove(_element);
			if (notifyUI)
			{
				DocumentManager.Instance.UpdateViews(_mission, UpdateViewArgs.UpdateAll);
				DocumentManager2.Instance.UpdateViews(_mission.Rects, EventArgs.Empty);
			}
		}

		#endregion

		/// <summary>
		/// Converts a camera point that names the element into a fixed point at the element's
		/// location, so the camera keeps its place after removal. For a rect, the point is its
		/// centre: X=10 and Width=30 give X=25. It returns false for any other point type or
		/// element.
		/// </summary>
		private bool RemoveLinkToCamPoint(CameraPoint pt)
		{
			switch (pt.Type)
			{
				case CameraPoint.eType.NamedPoint_H:
					if (pt.MissionPoint == _element)
					{
						pt.Point.X = pt.MissionPoint.X;
						pt.Point.Y = pt.MissionPoint.Y;
						pt.Type = CameraPoint.eType.Point_H;
						pt.MissionPoint = null;
						return true;
					}
					break;
				case CameraPoint.eType.NamedRect_H:
					if (pt.Rect == _element)
					{
						pt.Point.X = pt.Rect.X + pt.Rect.Width/2;
						pt.Point.Y = pt.Rect.Y + pt.Rect.Height/2;
						pt.Type = CameraPoint.eType.Point_H;
						pt.Rect = null;
						return true;
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// Re-links the camera point to the element by name. Only rects and points can be named,
		/// and any other element type throws.
		/// </summary>
		private void RestoreLinkToCamPoint(CameraPoint pt)
		{
			if (_element is MissionRect)
			{
				pt.Type = CameraPoint.eType.NamedRect_H;
				pt.Rect = (MissionRect) _element;
			}
			else
				if (_element is MissionPoint)
				{
					pt.Type = CameraPoint.eType.NamedPoint_H;
					pt.MissionPoint = (MissionPoint) _element;
				}
				else
				{
					throw new InvalidCallException("Unknown _element type: " + _element + "; its type = " + _element.GetType());
				}
		}
	}
}
