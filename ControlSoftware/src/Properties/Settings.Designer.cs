namespace ControlSoftware.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.12.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://vendor.example/capaTEC/update.json")]
        public string GallanixUpdateUrl {
            get {
                return ((string)(this["GallanixUpdateUrl"]));
            }
            set {
                this["GallanixUpdateUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UcLogViewModelOperatorDescriptionEmptyQuery {
            get {
                return ((bool)(this["UcLogViewModelOperatorDescriptionEmptyQuery"]));
            }
            set {
                this["UcLogViewModelOperatorDescriptionEmptyQuery"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LCPBCalibrationValueTempStore {
            get {
                return ((string)(this["LCPBCalibrationValueTempStore"]));
            }
            set {
                this["LCPBCalibrationValueTempStore"] = value;
            }
        }
    }
}
