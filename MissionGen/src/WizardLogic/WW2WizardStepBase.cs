/*
 * Base for wizard steps. Each step supplies its panels, the type of the next step and its own
 * activate and save logic, while the base sets the owner's title, panels and buttons and resets
 * the shared editor selection. Activation and saving must alternate across all steps, and a static
 * counter throws on two activations or two saves in a row. Selection notices raised while the base
 * resets the selection are held back. Static helpers size on-map items and keep a dragged or
 * resized rectangle inside bounds.
 */
using System;
using Editor.Utils;
using MissionEditor.EditorLogic;
using MissionEditor.Render;

using MissionGen.Forms;

namespace MissionGen.WizardLogic
{
  internal abstract class WW2WizardStepBase
  {
    /// <summary>
    /// Static, so shared by every step: 1 while some step is active, 0 otherwise.
    /// </summary>
    private static int _debugActivateSaveStepBaseCounter;
    /// <summary>
    /// Three null entries, assigned to ErrorDescription to clear the message.
    /// </summary>
    private static readonly string[] _tmpErrorDescriptionEmpty = new string[3];

    protected readonly MissionRenderFlags _renderFlags = new MissionRenderFlags();
    protected readonly SelectionInstanceOptions _selOptions = new SelectionInstanceOptions();

    protected readonly IWW2WizardInterfaceForStep _owner;
    private readonly string _stepTitle;
    private readonly string _stepDescription;
    private bool _lockSelectionChangedNotify;

    /// <summary>
    /// Scratch rectangles for ChangeConstrainedRect, static and so shared by all steps.
    /// </summary>
    private static readonly Rect _tmpChangeRect = new Rect();
    private static readonly Rect _tmpPrevRect = new Rect();

    public WW2WizardStepBase(IWW2WizardInterfaceForStep owner, string stepTitle, string stepDescription)
    {
      this._renderFlags.Formation = false;
      this._renderFlags.Selectors = false;

      this._owner = owner;
      this._stepTitle = stepTitle;
      this._stepDescription = stepDescription;

      _selOptions._enableContextMenu = false;
      _selOptions._enableClearSelection = true;
    }

    public abstract Type NextStepType { get; }

    public void OnActivateStepBase()
    {
      if (0 != _debugActivateSaveStepBaseCounter)
        throw new InvalidOperationException(
          "Method sequence OnActivateStepBase()->OnSaveStepBase()->OnActivateStepBase()->... was broken");

      _debugActivateSaveStepBaseCounter++;

      this._owner.SetStepDescription(this._stepTitle, this._stepDescription);
      this._owner.SetLeftBottomPanels(LeftPanel, BottomPanel);
      this._owner.UpdateGuiMissionInfo();
      this._owner.ErrorDescription = _tmpErrorDescriptionEmpty; //Cleanup error message
      _owner.MapObjectName = null;

      this._owner.BottomButtons.BackBtnEnabled = true;
      this._owner.BottomButtons.NextBtnEnabled = true;

      this._owner.BottomFinalButtons.RunGameBtnEnabled = true;
      this._owner.BottomFinalButtons.SaveBtnsEnabled = true;

      // Makes OnSelectionChangedBase skip the step's handler for these changes; finally clears the
      // flag even if a call throws.
      _lockSelectionChangedNotify = true;
      try
      {
        MissionEditor.EditorLogic.Selection.Instance.Options = _selOptions;
        MissionEditor.EditorLogic.Selection.Instance.ClearAll();
        MissionEditor.EditorLogic.Selection.Instance.EditMode = EditMode.JustSelect;
      }
      finally
      {
        _lockSelectionChangedNotify = false;
      }

      // Runs last, so the derived step sees the reset buttons, panels and selection and may
      // override them.
      OnActivateStep();
    }

    public void OnSaveStepBase()
    {
      if (1 != _debugActivateSaveStepBaseCounter)
        throw new InvalidOperationException(
          "Method sequence OnActivateStepBase()->OnSaveStepBase()->OnActivateStepBase()->... was broken");

      _debugActivateSaveStepBaseCounter--;
      // Clears the title and description before the step's own save logic.
      this._owner.SetStepDescription("", "");
      OnSaveStep();
    }

    public MissionRenderFlags RenderFlags
    {
      get { return this._renderFlags; }
    }

    public void OnSelectionChangedBase()
    {
      if (!_lockSelectionChangedNotify)
        OnSelectionChanged();
    }

    protected virtual void OnSelectionChanged()
    {
    }

    public virtual void OnMapDeleteBtnPressed()
    {
    }

    protected static float GetViewUnitsSize(IViewDraggable draggable, float zoom, bool toRender)
    {
      // Grows with the fourth root of zoom: zoom 1 gives 20 and zoom 16 gives 40, and without
      // toRender 13.3 and 26.7.
      float med = (float)(20 * Math.Sqrt(Math.Sqrt(zoom)));
      if (toRender)
        return med;
      else
        return med * 2 / 3;
    }

    /// <summary>
    /// Writes into rect a version of newRect kept inside rectConstraints. The current rect serves
    /// as the previous state, to tell growing from moving. Width and height are always at least
    /// minSize.
    /// </summary>
    protected static void ChangeConstrainedRect(Editor.Utils.Rect rect, Editor.Utils.Rect newRect,
      Editor.Utils.Rect rectConstraints, float minSize)
    {
      _tmpChangeRect.Set(newRect);
      _tmpPrevRect.Set(rect);

      // correct newRect if needed
      if (_tmpChangeRect.X < rectConstraints.X)
      {
        // Growth that passed the left edge is trimmed, but not below the old width: constraints
        // X=0, old width 10, new X=-3 and width 15 give width 12 at X=0, while width 11 gives 10.
        if (_tmpChangeRect.Width > _tmpPrevRect.Width)
        {
          _tmpChangeRect.Width -= rectConstraints.X - _tmpChangeRect.X;
          if (_tmpChangeRect.Width < _tmpPrevRect.Width)
            _tmpChangeRect.Width = _tmpPrevRect.Width;
        }

        _tmpChangeRect.X = rectConstraints.X;
      }
      else if (_tmpChangeRect.X + 1 >= rectConstraints.X + rectConstraints.Width)
      {
        // Keeps the origin at least 2 units inside the far edge.
        _tmpChangeRect.X = rectConstraints.X + rectConstraints.Width - 2;
      }

      if (_tmpChangeRect.Y < rectConstraints.Y)
      {
        if (_tmpChangeRect.Height > _tmpPrevRect.Height)
        {
          _tmpChangeRect.Height -= rectConstraints.Y - _tmpChangeRect.Y;
          if (_tmpChangeRect.Height < _tmpPrevRect.Height)
            _tmpChangeRect.Height = _tmpPrevRect.Height;
        }

        _tmpChangeRect.Y = rectConstraints.Y;
      }
      else if (_tmpChangeRect.Y + 1 >= rectConstraints.Y + rectConstraints.Height)
      {
        _tmpChangeRect.Y = rectConstraints.Y + rectConstraints.Height - 2;
      }

      if (_tmpChangeRect.Width < minSize)
      {
        _tmpChangeRect.Width = minSize;
      }

      if (_tmpChangeRect.Height < minSize)
      {
        _tmpChangeRect.Height = minSize;
      }

      // Constraints 0 to 100, new X=95, width 10: if the old width was 8, the width shrinks to 5;
      // if the rect only moved, X becomes 90.
      if (_tmpChangeRect.X + _tmpChangeRect.Width > rectConstraints.X + rectConstraints.Width)
      {
        float newWidth = rectConstraints.X + rectConstraints.Width - _tmpChangeRect.X;
        if (_tmpChangeRect.Width > _tmpPrevRect.Width && newWidth >= 1f)
        {
          // make rect smaller
          _tmpChangeRect.Width = newWidth;
        }
        else
        {
          // move rect left
          _tmpChangeRect.X = rectConstraints.X + rectConstraints.Width - _tmpChangeRect.Width;
        }
      }

      if (_tmpChangeRect.Y + _tmpChangeRect.Height > rectConstraints.Y + rectConstraints.Height)
      {
        float newHeight = rectConstraints.Y + rectConstraints.Height - _tmpChangeRect.Y;
        if (_tmpChangeRect.Height > _tmpPrevRect.Height && newHeight >= 1f)
        {
          // make rect smaller
          _tmpChangeRect.Height = newHeight;
        }
        else
        {
          // move rect up
          _tmpChangeRect.Y = rectConstraints.Y + rectConstraints.Height - _tmpChangeRect.Height;
        }
      }

      rect.Set(_tmpChangeRect);
    }

    protected abstract void OnActivateStep();
    protected abstract void OnSaveStep();
    protected abstract System.Windows.Forms.UserControl LeftPanel { get; }
    protected abstract WW2WizardBottomButtonsBase BottomPanel { get; }
  }
}
