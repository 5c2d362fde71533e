/*
 * Wizard step that edits the mission's date, time and weather through a left panel and copies them
 * between that panel and the generator's mission info. On activation an undefined date is replaced
 * by a default and the GUI info is refreshed, then the info is loaded into the panel. Each panel
 * change and each step save copy the panel back into the info.
 */
using System;
using System.Windows.Forms;
using MissionGen.Forms;
using MissionGen.Objects.Generators;
using MissionEditor.Objects;

namespace MissionGen.WizardLogic
{
  internal class StepWeatherWW2Wizard : WW2WizardStepBase, IStepWeatherWW2Wizard
  {
    private const int _yearMin = 1939;
    private const int _yearMax = 1945;
    /// <summary>
    /// Applied only when the mission info has no date defined yet.
    /// </summary>
    private static readonly DateTime _defaultDateTime = new DateTime(1939, 9, 1, 12, 0, 0);
    private readonly WW2WizardLPanelStepWeather _leftPanel;
    /// <summary>
    /// Reused buffer that CopyFromControls fills on every read of the panel.
    /// </summary>
    private readonly WW2WizardLPanelStepWeather.Info _tmpCopyToInfo =
      new WW2WizardLPanelStepWeather.Info();

    public StepWeatherWW2Wizard(IWW2WizardInterfaceForStep owner) :
      base(owner, WW2WizardAdditionalLocalization.StepWeatherTitle, 
        WW2WizardAdditionalLocalization.StepWeatherDescription)
    {
      // The year bounds are passed to the panel's constructor.
      _leftPanel = new WW2WizardLPanelStepWeather(this, _yearMin, _yearMax);
      // Only territory is drawn for this step; rectangles, their names and units are hidden.
      _renderFlags.Rects = false;
      _renderFlags.RectNames = false;
      _renderFlags.Units = false;
      _renderFlags.Territory = true;
      _renderFlags.RectNamesEditorStyle = false;
    }

    /// <summary>
    /// The info is updated before the refresh so that the GUI shows the new values.
    /// </summary>
    public void OnInfoChanged()
    {
      CopyLeftPanelControlsToInfo();
      _owner.UpdateGuiMissionInfo();
    }

    public override Type NextStepType { get { return typeof(StepMisTypeWW2Wizard); } }

    protected override void OnActivateStep()
    {
      var gen = _owner.MissionGenerator;
      var info = gen.MissionInfo;
      var finfoChanged = false;
      // finfoChanged limits the GUI refresh to the case where the default date was written.
      if (!info._dateTimeDefined)
      {
        info._dateTime = _defaultDateTime;
        info._dateTimeDefined = true;
        finfoChanged = true;
      }
      if (finfoChanged) _owner.UpdateGuiMissionInfo();
      // The panel is filled after the default is applied, so it never shows an undefined date.
      CopyInfoToLeftPanelControls();
      _leftPanel.SelectMainElement();
    }

    protected override void OnSaveStep()
    {
      CopyLeftPanelControlsToInfo();
    }

    protected override UserControl LeftPanel { get { return _leftPanel; } }
    protected override WW2WizardBottomButtonsBase BottomPanel { get { return _owner.BottomButtons; } }

    private void CopyInfoToLeftPanelControls()
    {
      var gen = _owner.MissionGenerator;
      var info = gen.MissionInfo;
      // A fresh Info is built for this direction, unlike the reused buffer used when reading from
      // the panel.
      var leftPanelInfo = new WW2WizardLPanelStepWeather.Info();
      leftPanelInfo._dateTime = info._dateTime;
      leftPanelInfo._weather = info._weather;
      _leftPanel.CopyToControls(leftPanelInfo);
    }

    private void CopyLeftPanelControlsToInfo()
    {
      _leftPanel.CopyFromControls(_tmpCopyToInfo);
      var gen = _owner.MissionGenerator;
      var info = gen.MissionInfo;
      info._dateTime = _tmpCopyToInfo._dateTime;
      // Reading from the panel always marks the date as defined, so the default is not applied
      // again on later activations.
      info._dateTimeDefined = true;
      info._weather = _tmpCopyToInfo._weather;
    }
  }
}
