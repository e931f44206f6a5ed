namespace ControlSoftware.Properties {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um Änderungen hinzuzufügen oder zu entfernen, bearbeiten Sie die ResX-Datei und führen Sie ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class I18N {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal I18N() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ControlSoftware.Properties.I18N", typeof(I18N).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bitte wählen Sie aus...&quot; ähnelt.
        /// </summary>
        public static string AddSensorViewCboNullText {
            get {
                return ResourceManager.GetString("AddSensorViewCboNullText", resourceCulture);
            }
        }
        
        public static string AddSensorViewCboNullTextSensortype {
            get {
                return ResourceManager.GetString("AddSensorViewCboNullTextSensortype", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Protokoll / Funktionalität&quot; ähnelt.
        /// </summary>
        public static string AddSensorViewLgTransportSensorType {
            get {
                return ResourceManager.GetString("AddSensorViewLgTransportSensorType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Protokolleinstellungen&quot; ähnelt.
        /// </summary>
        public static string AddSensorViewLgTransportSettings {
            get {
                return ResourceManager.GetString("AddSensorViewLgTransportSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Schnittstelle&quot; ähnelt.
        /// </summary>
        public static string AddSensorViewLiSensorInterface {
            get {
                return ResourceManager.GetString("AddSensorViewLiSensorInterface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Wählen Sie Ihre Schnittstelle...&quot; ähnelt.
        /// </summary>
        public static string DevViewCboNullText {
            get {
                return ResourceManager.GetString("DevViewCboNullText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Protokolleinstellungen&quot; ähnelt.
        /// </summary>
        public static string DevViewInterfaceSettings {
            get {
                return ResourceManager.GetString("DevViewInterfaceSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bitte wählen Sie einen Typ...&quot; ähnelt.
        /// </summary>
        public static string DevViewInterfaceSettingsCboNullText {
            get {
                return ResourceManager.GetString("DevViewInterfaceSettingsCboNullText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Schnittstelle&quot; ähnelt.
        /// </summary>
        public static string DevViewLiSensorInterface {
            get {
                return ResourceManager.GetString("DevViewLiSensorInterface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Die Verbindung zum Sensor wurde verloren!&quot; ähnelt.
        /// </summary>
        public static string DialogLostConnectionMessage {
            get {
                return ResourceManager.GetString("DialogLostConnectionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Verbindung verloren.&quot; ähnelt.
        /// </summary>
        public static string DialogLostConnectionTitle {
            get {
                return ResourceManager.GetString("DialogLostConnectionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Durch diese Änderung ist Ihre Kalibrierung nicht mehr gültig. Eine Änderung auf einen höheren Analogspannungs-Ausgang kann zu Spannungsspitzen führen, welche den Messbereich-Ausgang beschädigen können.&quot; ähnelt.
        /// </summary>
        public static string DialogOutputtypeChangedMessage {
            get {
                return ResourceManager.GetString("DialogOutputtypeChangedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Ausgangstyp wurde geändert&quot; ähnelt.
        /// </summary>
        public static string DialogOutputtypeChangedTitle {
            get {
                return ResourceManager.GetString("DialogOutputtypeChangedTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Online-Hilfe&quot; ähnelt.
        /// </summary>
        public static string HelpViewLinkText {
            get {
                return ResourceManager.GetString("HelpViewLinkText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die die Adresse der Online-Hilfe enthält.
        /// </summary>
        public static string HelpViewLinkUrl {
            get {
                return ResourceManager.GetString("HelpViewLinkUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Die Hilfe wird in einem externen Browser geöffnet.&quot; ähnelt.
        /// </summary>
        public static string HelpViewMessage {
            get {
                return ResourceManager.GetString("HelpViewMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die eine Telefonnummer enthält.
        /// </summary>
        public static string HelpViewPhone {
            get {
                return ResourceManager.GetString("HelpViewPhone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge mit einem Hinweis auf die Datenblätter der Sensoren.
        /// </summary>
        public static string HomeViewModelDescription {
            get {
                return ResourceManager.GetString("HomeViewModelDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bitte öffnen Sie Ihre gewünschte Darstellungsform mit einem Klick auf den Tab mit der Sensorbezeichnung.&quot; ähnelt.
        /// </summary>
        public static string HomeViewModelDescriptionCustom {
            get {
                return ResourceManager.GetString("HomeViewModelDescriptionCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Konfigurationsdatei konnte nicht gelesen werden.&quot; ähnelt.
        /// </summary>
        public static string ImportConfErrorMessage {
            get {
                return ResourceManager.GetString("ImportConfErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Aufzeichnung starten&quot; ähnelt.
        /// </summary>
        public static string LCPBLoggingViewBtnRecord {
            get {
                return ResourceManager.GetString("LCPBLoggingViewBtnRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Beschreibung der Messung&quot; ähnelt.
        /// </summary>
        public static string LCPBLoggingViewDescription {
            get {
                return ResourceManager.GetString("LCPBLoggingViewDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Operator&quot; ähnelt.
        /// </summary>
        public static string LCPBLoggingViewOperator {
            get {
                return ResourceManager.GetString("LCPBLoggingViewOperator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Aufzeichnungsintervall&quot; ähnelt.
        /// </summary>
        public static string LCPBLoggingViewRecordingInterval {
            get {
                return ResourceManager.GetString("LCPBLoggingViewRecordingInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Werte Zurücksetzen&quot; ähnelt.
        /// </summary>
        public static string LCPBOnePointCalibrationWizardBtnResetValues {
            get {
                return ResourceManager.GetString("LCPBOnePointCalibrationWizardBtnResetValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Kalibrieren&quot; ähnelt.
        /// </summary>
        public static string LCPBOnePointCalibrationWizardViewBtnCalibration {
            get {
                return ResourceManager.GetString("LCPBOnePointCalibrationWizardViewBtnCalibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Kalibrierungsdaten&quot; ähnelt.
        /// </summary>
        public static string LCPBOnePointCalibrationWizardViewBtnExportCalData {
            get {
                return ResourceManager.GetString("LCPBOnePointCalibrationWizardViewBtnExportCalData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Wartezeit:&quot; ähnelt.
        /// </summary>
        public static string LCPBOnePointCalibrationWizardViewModelDelay {
            get {
                return ResourceManager.GetString("LCPBOnePointCalibrationWizardViewModelDelay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fehler beim Exportieren der Kalibrierungsdaten in&quot; ähnelt.
        /// </summary>
        public static string LCPBOnePointCalibrationWizardViewModelExportCalError {
            get {
                return ResourceManager.GetString("LCPBOnePointCalibrationWizardViewModelExportCalError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Kalibrierungsdaten erfolgreich exportiert in&quot; ähnelt.
        /// </summary>
        public static string LCPBOnePointCalibrationWizardViewModelExportCalOk {
            get {
                return ResourceManager.GetString("LCPBOnePointCalibrationWizardViewModelExportCalOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Wiederholungen:&quot; ähnelt.
        /// </summary>
        public static string LCPBOnePointCalibrationWizardViewModelRepetitions {
            get {
                return ResourceManager.GetString("LCPBOnePointCalibrationWizardViewModelRepetitions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;1. Dieser Assistent führt den aktuellen Messwert als Kalibrierung durch.&quot; ähnelt.
        /// </summary>
        public static string LCPBOnePointCalibrationWizardViewModelStep1 {
            get {
                return ResourceManager.GetString("LCPBOnePointCalibrationWizardViewModelStep1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;2. Bitte geben Sie die gewünschten Werte an und klicken Sie auf „Messung starten“&quot; ähnelt.
        /// </summary>
        public static string LCPBOnePointCalibrationWizardViewModelStep2 {
            get {
                return ResourceManager.GetString("LCPBOnePointCalibrationWizardViewModelStep2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Geben Sie hier die Anzahl der Messungen und den zeitlichen Abstand zwischen den Messungen ein.&quot; ähnelt.
        /// </summary>
        public static string LCPBOnePointCalibrationWizardViewModelStep2Hint {
            get {
                return ResourceManager.GetString("LCPBOnePointCalibrationWizardViewModelStep2Hint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;3. Aktueller Referenzmesswert:&quot; ähnelt.
        /// </summary>
        public static string LCPBOnePointCalibrationWizardViewModelStep3 {
            get {
                return ResourceManager.GetString("LCPBOnePointCalibrationWizardViewModelStep3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Als Konfigurationsdatei exportieren&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewBtnExportConf {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewBtnExportConf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Unterwerte übernehmen&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewBtnLower {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewBtnLower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;In den Sensor speichern&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewBtnSaveConvToSensor {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewBtnSaveConvToSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Oberwerte übernehmen&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewBtnUpper {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewBtnUpper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Unterer Messwert&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewGbHeaderLower {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewGbHeaderLower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Oberer Messwert&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewGbHeaderUpper {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewGbHeaderUpper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Unterwert:&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewLblLowerValueCalc {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewLblLowerValueCalc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Messungen:&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewLblLowerValues {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewLblLowerValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Oberwert:&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewLblUpperValueCalc {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewLblUpperValueCalc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Messungen:&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewLblUpperValues {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewLblUpperValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Konfigurationsdatei konnte nicht exportiert werden.&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewModelExportConfError {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewModelExportConfError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Konfigurationsdatei erfolgreich exportiert&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewModelExportConfOk {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewModelExportConfOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Kalibrierung konnte nicht in den Sensor gespeichert werden.&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewModelSaveConfError {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewModelSaveConfError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Kalibrierung erfolgreich im Sensor gespeichert&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewModelSaveConfOk {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewModelSaveConfOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;1. Bitte den Assistenten für die ausgewählte Kalibrierung starten.&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewModelStep1 {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewModelStep1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;2. Bitte geben Sie in den Feldern Unterwert und Oberwert hier die Messwerte des Sensors ein, welche als Unterer und Oberer Messbereich definiert sind. Mehrere Werte können mit &quot;;&quot; getrennt werden. Klicken Sie danach auf „Unterwerte Übernehmen“ und „Oberwerte Übernehmen“.&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewModelStep2 {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewModelStep2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;3. Die Kalibrierung kann nun in den Sensor gespeichert oder als Konfigurationsdatei exportiert werden.&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewModelStep3 {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewModelStep3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;4. Bitte stellen Sie sicher, dass der Sensoranalogausgang dem gewählten Messwerten entspricht. Mithilfe der &quot;Schritt nach oben&quot; und &quot;Schritt nach unten&quot; Schaltflächen können Sie die Werte um 0.01 mA anpassen.&quot; ähnelt.
        /// </summary>
        public static string LCPBPwmCalibrationWizardViewModelStep4 {
            get {
                return ResourceManager.GetString("LCPBPwmCalibrationWizardViewModelStep4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Information&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewInformation {
            get {
                return ResourceManager.GetString("LCPBSensorViewInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Button&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewInformationBtnSettingsDialog {
            get {
                return ResourceManager.GetString("LCPBSensorViewInformationBtnSettingsDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Ändern&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewInformationDialogBtnChange {
            get {
                return ResourceManager.GetString("LCPBSensorViewInformationDialogBtnChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Ausgangstyp&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewInformationOutputType {
            get {
                return ResourceManager.GetString("LCPBSensorViewInformationOutputType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;PWM-Grenzwerte:&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewInformationPwmLimit {
            get {
                return ResourceManager.GetString("LCPBSensorViewInformationPwmLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;PWM-Grenzwerte einstellen&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewInformationPwmLimitTab {
            get {
                return ResourceManager.GetString("LCPBSensorViewInformationPwmLimitTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Konfigurationsdatei einlesen&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewLevelTabImportConf {
            get {
                return ResourceManager.GetString("LCPBSensorViewLevelTabImportConf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Konfigurationsdatei wurde eingelesen. Bitte klicken Sie zum kompletten Übertragen der Kalibrationsdaten in den Sensor auf „Kalibrierung im Sensor speichern“.&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewLevelTabImportConfOk {
            get {
                return ResourceManager.GetString("LCPBSensorViewLevelTabImportConfOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Die gewählte Konfigurationsdatei ist nicht für das Ausgangssignal Ihres Sensors geeignet.&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewLevelTabImportConfWrongType {
            get {
                return ResourceManager.GetString("LCPBSensorViewLevelTabImportConfWrongType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Kalibrierungsassistent öffnen&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewLevelTabOpenWizard {
            get {
                return ResourceManager.GetString("LCPBSensorViewLevelTabOpenWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Logging&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewLogging {
            get {
                return ResourceManager.GetString("LCPBSensorViewLogging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Messung&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewMeasurement {
            get {
                return ResourceManager.GetString("LCPBSensorViewMeasurement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Messung&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewMeasurementTabChart {
            get {
                return ResourceManager.GetString("LCPBSensorViewMeasurementTabChart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Logging&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewMeasurementTabLogging {
            get {
                return ResourceManager.GetString("LCPBSensorViewMeasurementTabLogging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;PWM&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewMeasurementTabPwm {
            get {
                return ResourceManager.GetString("LCPBSensorViewMeasurementTabPwm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;RawData&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewMeasurementTabRawData {
            get {
                return ResourceManager.GetString("LCPBSensorViewMeasurementTabRawData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Kalibrierung&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewMeasurementTabTwoPointCal {
            get {
                return ResourceManager.GetString("LCPBSensorViewMeasurementTabTwoPointCal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;PWM-Grenzwerte einstellen&quot; ähnelt.
        /// </summary>
        public static string LCPBSensorViewModelPwmLimitsWizardDialog {
            get {
                return ResourceManager.GetString("LCPBSensorViewModelPwmLimitsWizardDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Konfigurationsdatei einlesen&quot; ähnelt.
        /// </summary>
        public static string LCPBTwoPointCalibrationViewImportConf {
            get {
                return ResourceManager.GetString("LCPBTwoPointCalibrationViewImportConf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;2-Punkt-Kalibrierung&quot; ähnelt.
        /// </summary>
        public static string LCPBTwoPointCalibrationViewModelTwoPointWizardDialog {
            get {
                return ResourceManager.GetString("LCPBTwoPointCalibrationViewModelTwoPointWizardDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;2-Punkt-Kalibrierung öffnen&quot; ähnelt.
        /// </summary>
        public static string LCPBTwoPointCalibrationViewOpenWizard {
            get {
                return ResourceManager.GetString("LCPBTwoPointCalibrationViewOpenWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Kalibrierung im Sensor speichern&quot; ähnelt.
        /// </summary>
        public static string LCPBTwoPointCalibrationViewSaveConf {
            get {
                return ResourceManager.GetString("LCPBTwoPointCalibrationViewSaveConf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;LogCountRaised&quot; ähnelt.
        /// </summary>
        public static string LogCountRaised {
            get {
                return ResourceManager.GetString("LogCountRaised", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Maximale Anzahl Datenpunkte erreicht.&quot; ähnelt.
        /// </summary>
        public static string LoggingViewModelBaseTooManyItems {
            get {
                return ResourceManager.GetString("LoggingViewModelBaseTooManyItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Aufzeichnung starten&quot; ähnelt.
        /// </summary>
        public static string LoggingVmBtnRecord {
            get {
                return ResourceManager.GetString("LoggingVmBtnRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Aufzeichnung beenden&quot; ähnelt.
        /// </summary>
        public static string LoggingVmBtnStop {
            get {
                return ResourceManager.GetString("LoggingVmBtnStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Abbrechen&quot; ähnelt.
        /// </summary>
        public static string MainVmBtnCancel {
            get {
                return ResourceManager.GetString("MainVmBtnCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Verbinden&quot; ähnelt.
        /// </summary>
        public static string MainVmBtnConnect {
            get {
                return ResourceManager.GetString("MainVmBtnConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bitte wählen Sie die Einstellungen für eine vorhandene Verbindung...&quot; ähnelt.
        /// </summary>
        public static string MainVmDialogTitelConnect {
            get {
                return ResourceManager.GetString("MainVmDialogTitelConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Verbindung fehlgeschlagen&quot; ähnelt.
        /// </summary>
        public static string MainVmMbCaptionConnectionError {
            get {
                return ResourceManager.GetString("MainVmMbCaptionConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Keine Verbindung zum Sensor möglich, bitte trennen Sie diesen vom Netz und wiederholen Sie die Verbindung.&quot; ähnelt.
        /// </summary>
        public static string MainVmMbTextConnectionError {
            get {
                return ResourceManager.GetString("MainVmMbTextConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Keine Verbindung zum Sensor möglich, bitte trennen Sie diesen vom Netz und wählen Sie die Einstellungen manuell&quot; ähnelt.
        /// </summary>
        public static string MainVmMbTextConnectionErrorAutoDetect {
            get {
                return ResourceManager.GetString("MainVmMbTextConnectionErrorAutoDetect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Sensor hinzufügen&quot; ähnelt.
        /// </summary>
        public static string MainVmMenuBtnAddSensor {
            get {
                return ResourceManager.GetString("MainVmMenuBtnAddSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Automatische Sensordetektion&quot; ähnelt.
        /// </summary>
        public static string MainVmMenuBtnAutoSensorDetection {
            get {
                return ResourceManager.GetString("MainVmMenuBtnAutoSensorDetection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Hilfe&quot; ähnelt.
        /// </summary>
        public static string MainVmMenuBtnHelp {
            get {
                return ResourceManager.GetString("MainVmMenuBtnHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Home&quot; ähnelt.
        /// </summary>
        public static string MainVmMenuBtnHome {
            get {
                return ResourceManager.GetString("MainVmMenuBtnHome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Einstellungen&quot; ähnelt.
        /// </summary>
        public static string MainVmMenuBtnSettings {
            get {
                return ResourceManager.GetString("MainVmMenuBtnSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;JSON-Datei|*.json|Alle Dateien (*.*)|*.*&quot; ähnelt.
        /// </summary>
        public static string OpenFileDialogServiceFilterJSON {
            get {
                return ResourceManager.GetString("OpenFileDialogServiceFilterJSON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Aufzeichnungspfad auswählen&quot; ähnelt.
        /// </summary>
        public static string PathViewChangePath {
            get {
                return ResourceManager.GetString("PathViewChangePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Aufzeichnungspfad:&quot; ähnelt.
        /// </summary>
        public static string PathViewLabel {
            get {
                return ResourceManager.GetString("PathViewLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Archiv leeren&quot; ähnelt.
        /// </summary>
        public static string ProtocolArchiveClearArchive {
            get {
                return ResourceManager.GetString("ProtocolArchiveClearArchive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Sensorarchiv wurde gelöscht&quot; ähnelt.
        /// </summary>
        public static string ProtocolArchiveClearArchiveMessage {
            get {
                return ResourceManager.GetString("ProtocolArchiveClearArchiveMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Archiv bereits leer&quot; ähnelt.
        /// </summary>
        public static string ProtocolArchiveClearEmpty {
            get {
                return ResourceManager.GetString("ProtocolArchiveClearEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Das Archiv der Sensordaten ist bereits leer.&quot; ähnelt.
        /// </summary>
        public static string ProtocolArchiveClearEmptyMessage {
            get {
                return ResourceManager.GetString("ProtocolArchiveClearEmptyMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Protokolldatei konnte nicht gefunden werden. Vermutlich wurde sie noch gar nicht angelegt.&quot; ähnelt.
        /// </summary>
        public static string ProtocolArchiveFileMissingMessage {
            get {
                return ResourceManager.GetString("ProtocolArchiveFileMissingMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Loader&quot; ähnelt.
        /// </summary>
        public static string ProtocolArchiveViewSensorLogLoaderTab {
            get {
                return ResourceManager.GetString("ProtocolArchiveViewSensorLogLoaderTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Einstellungen&quot; ähnelt.
        /// </summary>
        public static string ProtocolArchiveViewSettingsTab {
            get {
                return ResourceManager.GetString("ProtocolArchiveViewSettingsTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;CatFountain&quot; ähnelt.
        /// </summary>
        public static string QCRACatFountainTab {
            get {
                return ResourceManager.GetString("QCRACatFountainTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;RCLiveChart + LabJack&quot; ähnelt.
        /// </summary>
        public static string QCRARCLiveChartLabJackTab {
            get {
                return ResourceManager.GetString("QCRARCLiveChartLabJackTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;.csv&quot; ähnelt.
        /// </summary>
        public static string SaveFileDialogServiceDefaultExtCsv {
            get {
                return ResourceManager.GetString("SaveFileDialogServiceDefaultExtCsv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;.xlsx&quot; ähnelt.
        /// </summary>
        public static string SaveFileDialogServiceDefaultExtExcel {
            get {
                return ResourceManager.GetString("SaveFileDialogServiceDefaultExtExcel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;.json&quot; ähnelt.
        /// </summary>
        public static string SaveFileDialogServiceDefaultExtJSON {
            get {
                return ResourceManager.GetString("SaveFileDialogServiceDefaultExtJSON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;.txt&quot; ähnelt.
        /// </summary>
        public static string SaveFileDialogServiceDefaultExtTxt {
            get {
                return ResourceManager.GetString("SaveFileDialogServiceDefaultExtTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;CSV-Datei|*.csv&quot; ähnelt.
        /// </summary>
        public static string SaveFileDialogServiceFilterCsv {
            get {
                return ResourceManager.GetString("SaveFileDialogServiceFilterCsv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Excel-Datei|*.xlsx&quot; ähnelt.
        /// </summary>
        public static string SaveFileDialogServiceFilterExcel {
            get {
                return ResourceManager.GetString("SaveFileDialogServiceFilterExcel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;JSON-Datei|*.json&quot; ähnelt.
        /// </summary>
        public static string SaveFileDialogServiceFilterJSON {
            get {
                return ResourceManager.GetString("SaveFileDialogServiceFilterJSON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Textdatei|*.txt&quot; ähnelt.
        /// </summary>
        public static string SaveFileDialogServiceFilterTxt {
            get {
                return ResourceManager.GetString("SaveFileDialogServiceFilterTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Liveplot deaktivieren&quot; ähnelt.
        /// </summary>
        public static string SensorSettingsViewDisableCharts {
            get {
                return ResourceManager.GetString("SensorSettingsViewDisableCharts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Datenrecorder deaktivieren&quot; ähnelt.
        /// </summary>
        public static string SensorSettingsViewDisableDataRecorder {
            get {
                return ResourceManager.GetString("SensorSettingsViewDisableDataRecorder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Messung starten&quot; ähnelt.
        /// </summary>
        public static string SensorVmBtnStart {
            get {
                return ResourceManager.GetString("SensorVmBtnStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Messung beenden&quot; ähnelt.
        /// </summary>
        public static string SensorVmBtnStop {
            get {
                return ResourceManager.GetString("SensorVmBtnStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Hardwareprüfung fehlgeschlagen&quot; ähnelt.
        /// </summary>
        public static string SensorVmMbCaptionError {
            get {
                return ResourceManager.GetString("SensorVmMbCaptionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Die Firmwareversion Ihrer Hardware weicht von der Softwareversion Ihres Programmes ab. Betreiben Sie Ihre Hardware und Software ausschließlich an aufeinander abgestimmten Versionen.&quot; ähnelt.
        /// </summary>
        public static string SensorVmMbTextError {
            get {
                return ResourceManager.GetString("SensorVmMbTextError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Allgemein&quot; ähnelt.
        /// </summary>
        public static string SettingsGbBase {
            get {
                return ResourceManager.GetString("SettingsGbBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Design des Programmes&quot; ähnelt.
        /// </summary>
        public static string SettingsThemeSwitch {
            get {
                return ResourceManager.GetString("SettingsThemeSwitch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Dunkel&quot; ähnelt.
        /// </summary>
        public static string SettingsThemeSwitchDark {
            get {
                return ResourceManager.GetString("SettingsThemeSwitchDark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Hell&quot; ähnelt.
        /// </summary>
        public static string SettingsThemeSwitchLight {
            get {
                return ResourceManager.GetString("SettingsThemeSwitchLight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge mit dem Copyright-Hinweis.
        /// </summary>
        public static string SplashCopyright {
            get {
                return ResourceManager.GetString("SplashCopyright", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Control Software &quot; ähnelt.
        /// </summary>
        public static string SplashTitle {
            get {
                return ResourceManager.GetString("SplashTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Unterer Level Messwert:&quot; ähnelt.
        /// </summary>
        public static string UcLevelViewLblLower {
            get {
                return ResourceManager.GetString("UcLevelViewLblLower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Oberer Level Messwert:&quot; ähnelt.
        /// </summary>
        public static string UcLevelViewLblUpper {
            get {
                return ResourceManager.GetString("UcLevelViewLblUpper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bitte geben Sie eine Beschreibung der Messung an.&quot; ähnelt.
        /// </summary>
        public static string UcLoggingViewModelDescriptionEmpty {
            get {
                return ResourceManager.GetString("UcLoggingViewModelDescriptionEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;bitte geben Sie die Person an, welche die Messung durchführt.&quot; ähnelt.
        /// </summary>
        public static string UcLoggingViewModelOperatorEmpty {
            get {
                return ResourceManager.GetString("UcLoggingViewModelOperatorEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Die PWM/Vout Live-Chartansicht benötigt die Firmwareversion 1.6 oder höher.&quot; ähnelt.
        /// </summary>
        public static string UcPwmChartMessage {
            get {
                return ResourceManager.GetString("UcPwmChartMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Die PWM/Vout Live-Chartansicht benötigt die Firmwareversion 1.6 oder höher.&quot; ähnelt.
        /// </summary>
        public static string UcPwmChartTitle {
            get {
                return ResourceManager.GetString("UcPwmChartTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Zeit in Sekunden:&quot; ähnelt.
        /// </summary>
        public static string UcPwmViewXAxisTitle {
            get {
                return ResourceManager.GetString("UcPwmViewXAxisTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Firmwareversion:&quot; ähnelt.
        /// </summary>
        public static string UcSensorDataViewFirmwareVersion {
            get {
                return ResourceManager.GetString("UcSensorDataViewFirmwareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Hardwareversion:&quot; ähnelt.
        /// </summary>
        public static string UcSensorDataViewHardwareVersion {
            get {
                return ResourceManager.GetString("UcSensorDataViewHardwareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Sensordaten des Sensorkopfes&quot; ähnelt.
        /// </summary>
        public static string UcSensorDataViewHint {
            get {
                return ResourceManager.GetString("UcSensorDataViewHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Schnittstellenversorgung:&quot; ähnelt.
        /// </summary>
        public static string UcSensorDataViewInterfaceVoltage {
            get {
                return ResourceManager.GetString("UcSensorDataViewInterfaceVoltage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Messmodell:&quot; ähnelt.
        /// </summary>
        public static string UcSensorDataViewMeasurementMode {
            get {
                return ResourceManager.GetString("UcSensorDataViewMeasurementMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Sensoryp:&quot; ähnelt.
        /// </summary>
        public static string UcSensorDataViewName {
            get {
                return ResourceManager.GetString("UcSensorDataViewName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Protokoll / Funktionalität:&quot; ähnelt.
        /// </summary>
        public static string UcSensorDataViewProtocol {
            get {
                return ResourceManager.GetString("UcSensorDataViewProtocol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Protokollversion:&quot; ähnelt.
        /// </summary>
        public static string UcSensorDataViewProtocolVersion {
            get {
                return ResourceManager.GetString("UcSensorDataViewProtocolVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Sensortyp:&quot; ähnelt.
        /// </summary>
        public static string UcSensorDataViewSensorType {
            get {
                return ResourceManager.GetString("UcSensorDataViewSensorType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Transmission:&quot; ähnelt.
        /// </summary>
        public static string UcSensorDataViewTransmissionType {
            get {
                return ResourceManager.GetString("UcSensorDataViewTransmissionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Abtastrate:&quot; ähnelt.
        /// </summary>
        public static string UcSensorSettingsViewSampleRate {
            get {
                return ResourceManager.GetString("UcSensorSettingsViewSampleRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;S/N:&quot; ähnelt.
        /// </summary>
        public static string UcSerialNumberLblSN {
            get {
                return ResourceManager.GetString("UcSerialNumberLblSN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Seriennummer&quot; ähnelt.
        /// </summary>
        public static string UcSerialNumberLblSNToolTip {
            get {
                return ResourceManager.GetString("UcSerialNumberLblSNToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Durch diese Änderung ist Ihre Kalibrierung nicht mehr gültig. Eine Änderung auf einen höheren Analogspannungs-Ausgang kann zu Spannungsspitzen führen, welche den Messbereich-Ausgang beschädigen können.&quot; ähnelt.
        /// </summary>
        public static string UcSwitchOutputTypeMessage {
            get {
                return ResourceManager.GetString("UcSwitchOutputTypeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Ausgangstyp wurde geändert&quot; ähnelt.
        /// </summary>
        public static string UcSwitchOutputTypeTitle {
            get {
                return ResourceManager.GetString("UcSwitchOutputTypeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Prüfen&quot; ähnelt.
        /// </summary>
        public static string UcUpdateViewModelBtnCheck {
            get {
                return ResourceManager.GetString("UcUpdateViewModelBtnCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Bitte klicken Sie auf „Prüfen“, um nach verfügbaren Updates für Hardware und Software zu suchen.&quot; ähnelt.
        /// </summary>
        public static string UcUpdateViewModelNoUpdate {
            get {
                return ResourceManager.GetString("UcUpdateViewModelNoUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Auto-Fit deaktiviert.&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_AutoDisabled {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_AutoDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Automatische Skalierung (an aktuellem Messpunkt)&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_AutoFitToActualPoint {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_AutoFitToActualPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Automatische Skalierung (an allen Messpunkten)&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_AutoFitToAllPoints {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_AutoFitToAllPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Automatische Skalierung (an allen gespeicherten Messpunkten)&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_AutoFitToAllSavedPoints {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_AutoFitToAllSavedPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Gitteranpassung&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_AutoGrid {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_AutoGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Verhalten&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_Behaviour {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_Behaviour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Kapazität [pF]&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_CapacitiveAxis {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_CapacitiveAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Durchschnitt (avg)&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_Carousel_AvgMode_Avg {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_Carousel_AvgMode_Avg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Durchschnittsladung (avg_q)&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_Carousel_AvgMode_AvgWin {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_Carousel_AvgMode_AvgWin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Keine (r, realSamples, r[[n]])&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_Carousel_AvgMode_None {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_Carousel_AvgMode_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Matching-Einstellungen für Karusselldatenabgleich&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_CarouselSettings {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_CarouselSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Datenabgleich-Toleranzrahmen [ms]&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_CarouselSettings_MinMatchingTimeMs {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_CarouselSettings_MinMatchingTimeMs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Kein Update beim Ansichtswechsel&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_DontUpdateAfterLoad {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_DontUpdateAfterLoad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Anpassung an aktuellem Messpunkt&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_FitToActualPoint {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_FitToActualPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Anpassung an allen Messpunkten&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_FitToAllPoints {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_FitToAllPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Anpassung an allen gespeicherten Messpunkten&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_FitToAllSavedPoints {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_FitToAllSavedPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Logarithmische Skalierung&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_Logarithmic {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_Logarithmic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Anzahl sichtbarer Datenpunkte [n]&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_MatchesVisible {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_MatchesVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Skalierung zurücksetzen&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_ResetScale {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_ResetScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Widerstand [Ohm]&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_ResistanceAxis {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_ResistanceAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Skalierung&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_Scale {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_Scale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Skalierung y-Achse&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartSettingsView_ScaleGridSpacing {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartSettingsView_ScaleGridSpacing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Karussell&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartView_Carousel {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartView_Carousel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;DataTable&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartView_DataTableTab {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartView_DataTableTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;RCLiveChart&quot; ähnelt.
        /// </summary>
        public static string XCRXRCLiveChartView_RCLiveChartTab {
            get {
                return ResourceManager.GetString("XCRXRCLiveChartView_RCLiveChartTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Die Messfrequenzeinstellung wird erst nach einem kompletten Reset des Sensors (Ausstecken und Einstecken) übernommen.&quot; ähnelt.
        /// </summary>
        public static string XCRXSensorSettingsView_MeasurementMode_Message {
            get {
                return ResourceManager.GetString("XCRXSensorSettingsView_MeasurementMode_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Warnung&quot; ähnelt.
        /// </summary>
        public static string XCRXSensorSettingsView_MeasurementMode_Warning {
            get {
                return ResourceManager.GetString("XCRXSensorSettingsView_MeasurementMode_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Cloude Live-Chart&quot; ähnelt.
        /// </summary>
        public static string XCRXSensorView_RCCloudeLiveChartTab {
            get {
                return ResourceManager.GetString("XCRXSensorView_RCCloudeLiveChartTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;RCLive-Chart&quot; ähnelt.
        /// </summary>
        public static string XCRXSensorView_RCLiveChartTab {
            get {
                return ResourceManager.GetString("XCRXSensorView_RCLiveChartTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Statusabfrage automatisch im Hintergrund&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchesView_AutoRequestSWStatus {
            get {
                return ResourceManager.GetString("XCRXSwitchesView_AutoRequestSWStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Schaltpunkt 1&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchesView_Switch1 {
            get {
                return ResourceManager.GetString("XCRXSwitchesView_Switch1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Schaltpunkt 2&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchesView_Switch2 {
            get {
                return ResourceManager.GetString("XCRXSwitchesView_Switch2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Hysterese&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchViewModel_Hysteresis {
            get {
                return ResourceManager.GetString("XCRXSwitchViewModel_Hysteresis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Rücksetzpunkt&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchViewModel_ResetPoint {
            get {
                return ResourceManager.GetString("XCRXSwitchViewModel_ResetPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Schalterhardware-Typ&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchViewModel_SwitchHardwareType {
            get {
                return ResourceManager.GetString("XCRXSwitchViewModel_SwitchHardwareType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Negativ (NPN) (aktiv: Ausgang schaltet auf GND)&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchViewModel_SwitchHardwareType_NPN {
            get {
                return ResourceManager.GetString("XCRXSwitchViewModel_SwitchHardwareType_NPN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Positiv (PNP) (aktiv: Ausgang schaltet auf Supply Voltage)&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchViewModel_SwitchHardwareType_PNP {
            get {
                return ResourceManager.GetString("XCRXSwitchViewModel_SwitchHardwareType_PNP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Push-Pull (aktiv: Ausgang treibt hoch oder runter)&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchViewModel_SwitchHardwareType_PushPull {
            get {
                return ResourceManager.GetString("XCRXSwitchViewModel_SwitchHardwareType_PushPull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Logik&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchViewModel_SwitchLogic {
            get {
                return ResourceManager.GetString("XCRXSwitchViewModel_SwitchLogic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Öffner (NC) (NC, open on switch)&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchViewModel_SwitchLogic_NC {
            get {
                return ResourceManager.GetString("XCRXSwitchViewModel_SwitchLogic_NC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Schließer (NO) (NO, closed on switch)&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchViewModel_SwitchLogic_NO {
            get {
                return ResourceManager.GetString("XCRXSwitchViewModel_SwitchLogic_NO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Modus&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchViewModel_SwitchMode {
            get {
                return ResourceManager.GetString("XCRXSwitchViewModel_SwitchMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Deaktiviert (Schalter nicht aktiv)&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchViewModel_SwitchMode_Disabled {
            get {
                return ResourceManager.GetString("XCRXSwitchViewModel_SwitchMode_Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Punkt&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchViewModel_SwitchMode_SinglePoint {
            get {
                return ResourceManager.GetString("XCRXSwitchViewModel_SwitchMode_SinglePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Fenster&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchViewModel_SwitchMode_Window {
            get {
                return ResourceManager.GetString("XCRXSwitchViewModel_SwitchMode_Window", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Schaltpunkt&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchViewModel_SwitchPoint {
            get {
                return ResourceManager.GetString("XCRXSwitchViewModel_SwitchPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die &quot;Minimale Schaltzeit [ms]&quot; ähnelt.
        /// </summary>
        public static string XCRXSwitchViewModel_SwitchTimes {
            get {
                return ResourceManager.GetString("XCRXSwitchViewModel_SwitchTimes", resourceCulture);
            }
        }
    }
}
