namespace MissionGen {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class WW2WizardAdditionalLocalization {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WW2WizardAdditionalLocalization() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MissionGen.WW2WizardAdditionalLocalization", typeof(WW2WizardAdditionalLocalization).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string MissionGenerator_ErrorAppNotFound {
            get {
                return ResourceManager.GetString("MissionGenerator_ErrorAppNotFound", resourceCulture);
            }
        }
        
        internal static string MissionGenerator_ErrorNoMpMissionDir {
            get {
                return ResourceManager.GetString("MissionGenerator_ErrorNoMpMissionDir", resourceCulture);
            }
        }
        
        internal static string MissionGenerator_ErrorNoSingleMissionDir {
            get {
                return ResourceManager.GetString("MissionGenerator_ErrorNoSingleMissionDir", resourceCulture);
            }
        }
        
        internal static string MissionType_Specific_MP_AttackDefend {
            get {
                return ResourceManager.GetString("MissionType_Specific_MP_AttackDefend", resourceCulture);
            }
        }
        
        internal static string MissionType_Specific_MP_Deathmatch {
            get {
                return ResourceManager.GetString("MissionType_Specific_MP_Deathmatch", resourceCulture);
            }
        }
        
        internal static string MissionType_Specific_SP_Attack {
            get {
                return ResourceManager.GetString("MissionType_Specific_SP_Attack", resourceCulture);
            }
        }
        
        internal static string MissionType_Specific_SP_Defend {
            get {
                return ResourceManager.GetString("MissionType_Specific_SP_Defend", resourceCulture);
            }
        }
        
        internal static string MissionType_TypeGameName_MP {
            get {
                return ResourceManager.GetString("MissionType_TypeGameName_MP", resourceCulture);
            }
        }
        
        internal static string MissionType_TypeGameName_SP {
            get {
                return ResourceManager.GetString("MissionType_TypeGameName_SP", resourceCulture);
            }
        }
        
        internal static string ProgramErrorMsgTitle {
            get {
                return ResourceManager.GetString("ProgramErrorMsgTitle", resourceCulture);
            }
        }
        
        internal static string StepArmyDescription {
            get {
                return ResourceManager.GetString("StepArmyDescription", resourceCulture);
            }
        }
        
        internal static string StepArmyTitle {
            get {
                return ResourceManager.GetString("StepArmyTitle", resourceCulture);
            }
        }
        
        internal static string StepFinalDescription {
            get {
                return ResourceManager.GetString("StepFinalDescription", resourceCulture);
            }
        }
        
        internal static string StepFinalErrorDirNameAlreadyExists {
            get {
                return ResourceManager.GetString("StepFinalErrorDirNameAlreadyExists", resourceCulture);
            }
        }
        
        internal static string StepFinalErrorDirNameIsEmpty {
            get {
                return ResourceManager.GetString("StepFinalErrorDirNameIsEmpty", resourceCulture);
            }
        }
        
        internal static string StepFinalErrorDirNameNotContainsCorrectSymbols {
            get {
                return ResourceManager.GetString("StepFinalErrorDirNameNotContainsCorrectSymbols", resourceCulture);
            }
        }
        
        internal static string StepFinalErrorMissionNameEmpty {
            get {
                return ResourceManager.GetString("StepFinalErrorMissionNameEmpty", resourceCulture);
            }
        }
        
        internal static string StepFinalErrorTaskNameEmpty {
            get {
                return ResourceManager.GetString("StepFinalErrorTaskNameEmpty", resourceCulture);
            }
        }
        
        internal static string StepFinalInitialMissionDescription {
            get {
                return ResourceManager.GetString("StepFinalInitialMissionDescription", resourceCulture);
            }
        }
        
        internal static string StepFinalInitialMissionName {
            get {
                return ResourceManager.GetString("StepFinalInitialMissionName", resourceCulture);
            }
        }
        
        internal static string StepFinalInitialTaskDescription {
            get {
                return ResourceManager.GetString("StepFinalInitialTaskDescription", resourceCulture);
            }
        }
        
        internal static string StepFinalInitialTaskFailedDescription {
            get {
                return ResourceManager.GetString("StepFinalInitialTaskFailedDescription", resourceCulture);
            }
        }
        
        internal static string StepFinalInitialTaskName {
            get {
                return ResourceManager.GetString("StepFinalInitialTaskName", resourceCulture);
            }
        }
        
        internal static string StepFinalInitialTaskWinDescription {
            get {
                return ResourceManager.GetString("StepFinalInitialTaskWinDescription", resourceCulture);
            }
        }
        
        internal static string StepFinalTitle {
            get {
                return ResourceManager.GetString("StepFinalTitle", resourceCulture);
            }
        }
        
        internal static string StepMapsDescription {
            get {
                return ResourceManager.GetString("StepMapsDescription", resourceCulture);
            }
        }
        
        internal static string StepMapsErrorMapNotSelected {
            get {
                return ResourceManager.GetString("StepMapsErrorMapNotSelected", resourceCulture);
            }
        }
        
        internal static string StepMapsTitle {
            get {
                return ResourceManager.GetString("StepMapsTitle", resourceCulture);
            }
        }
        
        internal static string StepMisTypeDescription {
            get {
                return ResourceManager.GetString("StepMisTypeDescription", resourceCulture);
            }
        }
        
        internal static string StepMisTypeTitle {
            get {
                return ResourceManager.GetString("StepMisTypeTitle", resourceCulture);
            }
        }
        
        internal static string StepMPZonesDescription {
            get {
                return ResourceManager.GetString("StepMPZonesDescription", resourceCulture);
            }
        }
        
        internal static string StepMPZonesTitle {
            get {
                return ResourceManager.GetString("StepMPZonesTitle", resourceCulture);
            }
        }
        
        internal static string StepMPZonesWW2WizardErrorNoGroups {
            get {
                return ResourceManager.GetString("StepMPZonesWW2WizardErrorNoGroups", resourceCulture);
            }
        }
        
        internal static string StepMPZonesWW2WizardErrorSomeArmiesNotAssigned {
            get {
                return ResourceManager.GetString("StepMPZonesWW2WizardErrorSomeArmiesNotAssigned", resourceCulture);
            }
        }
        
        internal static string StepMPZonesWW2WizardErrorSomeGroupsAreNotDefined {
            get {
                return ResourceManager.GetString("StepMPZonesWW2WizardErrorSomeGroupsAreNotDefined", resourceCulture);
            }
        }
        
        internal static string StepMPZonesWW2WizardErrorTooLittleZonesCount {
            get {
                return ResourceManager.GetString("StepMPZonesWW2WizardErrorTooLittleZonesCount", resourceCulture);
            }
        }
        
        internal static string StepSupportDescription {
            get {
                return ResourceManager.GetString("StepSupportDescription", resourceCulture);
            }
        }
        
        internal static string StepSupportTitle {
            get {
                return ResourceManager.GetString("StepSupportTitle", resourceCulture);
            }
        }
        
        internal static string StepSupportWW2WizardErrorNotAllSupportsDefined {
            get {
                return ResourceManager.GetString("StepSupportWW2WizardErrorNotAllSupportsDefined", resourceCulture);
            }
        }
        
        internal static string StepTerritoryDescription {
            get {
                return ResourceManager.GetString("StepTerritoryDescription", resourceCulture);
            }
        }
        
        internal static string StepTerritoryTitle {
            get {
                return ResourceManager.GetString("StepTerritoryTitle", resourceCulture);
            }
        }
        
        internal static string StepUnitsDescription {
            get {
                return ResourceManager.GetString("StepUnitsDescription", resourceCulture);
            }
        }
        
        internal static string StepUnitsTitle {
            get {
                return ResourceManager.GetString("StepUnitsTitle", resourceCulture);
            }
        }
        
        internal static string StepUnitsWW2Wizard_ClassificationArmoredCar {
            get {
                return ResourceManager.GetString("StepUnitsWW2Wizard_ClassificationArmoredCar", resourceCulture);
            }
        }
        
        internal static string StepUnitsWW2Wizard_ClassificationArtillery {
            get {
                return ResourceManager.GetString("StepUnitsWW2Wizard_ClassificationArtillery", resourceCulture);
            }
        }
        
        internal static string StepUnitsWW2Wizard_ClassificationCar {
            get {
                return ResourceManager.GetString("StepUnitsWW2Wizard_ClassificationCar", resourceCulture);
            }
        }
        
        internal static string StepUnitsWW2Wizard_ClassificationDetachment {
            get {
                return ResourceManager.GetString("StepUnitsWW2Wizard_ClassificationDetachment", resourceCulture);
            }
        }
        
        internal static string StepUnitsWW2Wizard_ClassificationFlaks {
            get {
                return ResourceManager.GetString("StepUnitsWW2Wizard_ClassificationFlaks", resourceCulture);
            }
        }
        
        internal static string StepUnitsWW2Wizard_ClassificationFortification {
            get {
                return ResourceManager.GetString("StepUnitsWW2Wizard_ClassificationFortification", resourceCulture);
            }
        }
        
        internal static string StepUnitsWW2Wizard_ClassificationHMG {
            get {
                return ResourceManager.GetString("StepUnitsWW2Wizard_ClassificationHMG", resourceCulture);
            }
        }
        
        internal static string StepUnitsWW2Wizard_ClassificationHowitzer {
            get {
                return ResourceManager.GetString("StepUnitsWW2Wizard_ClassificationHowitzer", resourceCulture);
            }
        }
        
        internal static string StepUnitsWW2Wizard_ClassificationSPG {
            get {
                return ResourceManager.GetString("StepUnitsWW2Wizard_ClassificationSPG", resourceCulture);
            }
        }
        
        internal static string StepUnitsWW2Wizard_ClassificationTanks {
            get {
                return ResourceManager.GetString("StepUnitsWW2Wizard_ClassificationTanks", resourceCulture);
            }
        }
        
        internal static string StepUnitsWW2WizardErrorNotAllArmiesHaveUnits {
            get {
                return ResourceManager.GetString("StepUnitsWW2WizardErrorNotAllArmiesHaveUnits", resourceCulture);
            }
        }
        
        internal static string StepUnitsWW2WizardErrorNotAllUnitsDefined {
            get {
                return ResourceManager.GetString("StepUnitsWW2WizardErrorNotAllUnitsDefined", resourceCulture);
            }
        }
        
        internal static string StepUnitsWW2WizardErrorTooManyUnits {
            get {
                return ResourceManager.GetString("StepUnitsWW2WizardErrorTooManyUnits", resourceCulture);
            }
        }
        
        internal static string StepWeatherDescription {
            get {
                return ResourceManager.GetString("StepWeatherDescription", resourceCulture);
            }
        }
        
        internal static string StepWeatherTitle {
            get {
                return ResourceManager.GetString("StepWeatherTitle", resourceCulture);
            }
        }
        
        internal static string WinConditions_captureTheFlag {
            get {
                return ResourceManager.GetString("WinConditions_captureTheFlag", resourceCulture);
            }
        }
        
        internal static string WinConditions_captureZone {
            get {
                return ResourceManager.GetString("WinConditions_captureZone", resourceCulture);
            }
        }
        
        internal static string WinConditions_destroyInfantry {
            get {
                return ResourceManager.GetString("WinConditions_destroyInfantry", resourceCulture);
            }
        }
        
        internal static string WinConditions_destroyVehicles {
            get {
                return ResourceManager.GetString("WinConditions_destroyVehicles", resourceCulture);
            }
        }
        
        internal static string WinConditions_timeLimited {
            get {
                return ResourceManager.GetString("WinConditions_timeLimited", resourceCulture);
            }
        }
        
        internal static string WW2WizardAskExitWithoutSave {
            get {
                return ResourceManager.GetString("WW2WizardAskExitWithoutSave", resourceCulture);
            }
        }
        
        internal static string WW2WizardBase_Month_April {
            get {
                return ResourceManager.GetString("WW2WizardBase_Month_April", resourceCulture);
            }
        }
        
        internal static string WW2WizardBase_Month_August {
            get {
                return ResourceManager.GetString("WW2WizardBase_Month_August", resourceCulture);
            }
        }
        
        internal static string WW2WizardBase_Month_December {
            get {
                return ResourceManager.GetString("WW2WizardBase_Month_December", resourceCulture);
            }
        }
        
        internal static string WW2WizardBase_Month_February {
            get {
                return ResourceManager.GetString("WW2WizardBase_Month_February", resourceCulture);
            }
        }
        
        internal static string WW2WizardBase_Month_January {
            get {
                return ResourceManager.GetString("WW2WizardBase_Month_January", resourceCulture);
            }
        }
        
        internal static string WW2WizardBase_Month_July {
            get {
                return ResourceManager.GetString("WW2WizardBase_Month_July", resourceCulture);
            }
        }
        
        internal static string WW2WizardBase_Month_June {
            get {
                return ResourceManager.GetString("WW2WizardBase_Month_June", resourceCulture);
            }
        }
        
        internal static string WW2WizardBase_Month_March {
            get {
                return ResourceManager.GetString("WW2WizardBase_Month_March", resourceCulture);
            }
        }
        
        internal static string WW2WizardBase_Month_May {
            get {
                return ResourceManager.GetString("WW2WizardBase_Month_May", resourceCulture);
            }
        }
        
        internal static string WW2WizardBase_Month_November {
            get {
                return ResourceManager.GetString("WW2WizardBase_Month_November", resourceCulture);
            }
        }
        
        internal static string WW2WizardBase_Month_October {
            get {
                return ResourceManager.GetString("WW2WizardBase_Month_October", resourceCulture);
            }
        }
        
        internal static string WW2WizardBase_Month_September {
            get {
                return ResourceManager.GetString("WW2WizardBase_Month_September", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepSupport_NewSupportItemName {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepSupport_NewSupportItemName", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepUnits_ClassificationArmoredCar {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepUnits_ClassificationArmoredCar", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepUnits_ClassificationArtillery {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepUnits_ClassificationArtillery", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepUnits_ClassificationCar {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepUnits_ClassificationCar", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepUnits_ClassificationDetachment {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepUnits_ClassificationDetachment", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepUnits_ClassificationFlaks {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepUnits_ClassificationFlaks", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepUnits_ClassificationFortification {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepUnits_ClassificationFortification", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepUnits_ClassificationHMG {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepUnits_ClassificationHMG", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepUnits_ClassificationHowitzer {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepUnits_ClassificationHowitzer", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepUnits_ClassificationSPG {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepUnits_ClassificationSPG", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepUnits_ClassificationTanks {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepUnits_ClassificationTanks", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepUnits_LevelElite {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepUnits_LevelElite", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepUnits_LevelNovice {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepUnits_LevelNovice", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepUnits_LevelRegular {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepUnits_LevelRegular", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepUnits_LevelVeteran {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepUnits_LevelVeteran", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepWeather_Month_April {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepWeather_Month_April", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepWeather_Month_August {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepWeather_Month_August", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepWeather_Month_December {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepWeather_Month_December", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepWeather_Month_February {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepWeather_Month_February", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepWeather_Month_January {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepWeather_Month_January", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepWeather_Month_July {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepWeather_Month_July", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepWeather_Month_June {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepWeather_Month_June", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepWeather_Month_March {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepWeather_Month_March", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepWeather_Month_May {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepWeather_Month_May", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepWeather_Month_November {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepWeather_Month_November", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepWeather_Month_October {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepWeather_Month_October", resourceCulture);
            }
        }
        
        internal static string WW2WizardLPanelStepWeather_Month_September {
            get {
                return ResourceManager.GetString("WW2WizardLPanelStepWeather_Month_September", resourceCulture);
            }
        }
        
        internal static string WW2WizardObjectPrefix {
            get {
                return ResourceManager.GetString("WW2WizardObjectPrefix", resourceCulture);
            }
        }
        
        internal static string WW2WizardStepArmy_CountryFr {
            get {
                return ResourceManager.GetString("WW2WizardStepArmy_CountryFr", resourceCulture);
            }
        }
        
        internal static string WW2WizardStepArmy_CountryGer {
            get {
                return ResourceManager.GetString("WW2WizardStepArmy_CountryGer", resourceCulture);
            }
        }
        
        internal static string WW2WizardStepArmy_CountryIta {
            get {
                return ResourceManager.GetString("WW2WizardStepArmy_CountryIta", resourceCulture);
            }
        }
        
        internal static string WW2WizardStepArmy_CountryPol {
            get {
                return ResourceManager.GetString("WW2WizardStepArmy_CountryPol", resourceCulture);
            }
        }
        
        internal static string WW2WizardStepArmy_CountryRus {
            get {
                return ResourceManager.GetString("WW2WizardStepArmy_CountryRus", resourceCulture);
            }
        }
        
        internal static string WW2WizardStepArmy_CountryUk {
            get {
                return ResourceManager.GetString("WW2WizardStepArmy_CountryUk", resourceCulture);
            }
        }
        
        internal static string WW2WizardStepArmy_CountryUsa {
            get {
                return ResourceManager.GetString("WW2WizardStepArmy_CountryUsa", resourceCulture);
            }
        }
        
        internal static string WW2WizardStepArmySPArmy1 {
            get {
                return ResourceManager.GetString("WW2WizardStepArmySPArmy1", resourceCulture);
            }
        }
        
        internal static string WW2WizardStepArmySPArmy2 {
            get {
                return ResourceManager.GetString("WW2WizardStepArmySPArmy2", resourceCulture);
            }
        }
        
        internal static string WW2WizardStepSupportSPArmy1 {
            get {
                return ResourceManager.GetString("WW2WizardStepSupportSPArmy1", resourceCulture);
            }
        }
        
        internal static string WW2WizardStepSupportSPArmy2 {
            get {
                return ResourceManager.GetString("WW2WizardStepSupportSPArmy2", resourceCulture);
            }
        }
    }
}
