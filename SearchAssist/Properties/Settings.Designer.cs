using System.Collections.Specialized;
namespace SearchAssist.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public Settings() {
        }
                
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
          
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
          
        }
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Navy")]
        [global::System.Configuration.UserScopedSetting()]
        public string s_ColorBackground {
            get {
                return ((string)(this["s_ColorBackground"]));
            }
            set {
                this["s_ColorBackground"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("White")]
        [global::System.Configuration.UserScopedSetting()]
        public string s_ColorForeground {
            get {
                return ((string)(this["s_ColorForeground"]));
            }
            set {
                this["s_ColorForeground"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Lightblue")]
        [global::System.Configuration.UserScopedSetting()]
        public string s_ColorHiliteBackground {
            get {
                return ((string)(this["s_ColorHiliteBackground"]));
            }
            set {
                this["s_ColorHiliteBackground"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool s_SmartPropertySelection {
            get {
                return ((bool)(this["s_SmartPropertySelection"]));
            }
            set {
                this["s_SmartPropertySelection"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool s_PromptOnRowDelete {
            get {
                return ((bool)(this["s_PromptOnRowDelete"]));
            }
            set {
                this["s_PromptOnRowDelete"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("Libraries\\Documents")]
        public string s_LastOpenDir {
            get {
                return ((string)(this["s_LastOpenDir"]));
            }
            set {
                this["s_LastOpenDir"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("Libraries\\Documents")]
        public string s_LastSaveDir {
            get {
                return ((string)(this["s_LastSaveDir"]));
            }
            set {
                this["s_LastSaveDir"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public global::System.Windows.GridLength s_ResultsNameColumnLength {
            get {
                return ((global::System.Windows.GridLength)(this["s_ResultsNameColumnLength"]));
            }
            set {
                this["s_ResultsNameColumnLength"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool s_AutoDeleteByKind {
            get {
                return ((bool)(this["s_AutoDeleteByKind"]));
            }
            set {
                this["s_AutoDeleteByKind"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool s_PromptOnSave {
            get {
                return ((bool)(this["s_PromptOnSave"]));
            }
            set {
                this["s_PromptOnSave"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool s_PromptOnAutoDelete {
            get {
                return ((bool)(this["s_PromptOnAutoDelete"]));
            }
            set {
                this["s_PromptOnAutoDelete"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool s_PromptOnClear {
            get {
                return ((bool)(this["s_PromptOnClear"]));
            }
            set {
                this["s_PromptOnClear"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int s_DefaultSendSearchTo {
            get {
                return ((int)(this["s_DefaultSendSearchTo"]));
            }
            set {
                this["s_DefaultSendSearchTo"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int s_EscKeyBehavior {
            get {
                return ((int)(this["s_EscKeyBehavior"]));
            }
            set {
                this["s_EscKeyBehavior"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool s_DeleteButtonsOn {
            get {
                return ((bool)(this["s_DeleteButtonsOn"]));
            }
            set {
                this["s_DeleteButtonsOn"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool s_InsertButtonsOn {
            get {
                return ((bool)(this["s_InsertButtonsOn"]));
            }
            set {
                this["s_InsertButtonsOn"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string s_LicenseKey {
            get {
                return ((string)(this["s_LicenseKey"]));
            }
            set {
                this["s_LicenseKey"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool s_SoftwareRendering {
            get {
                return ((bool)(this["s_SoftwareRendering"]));
            }
            set {
                this["s_SoftwareRendering"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        public global::System.Collections.Specialized.StringCollection s_RecentFiles {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["s_RecentFiles"]));
            }
            set {
                this["s_RecentFiles"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int s_RecentMAX {
            get {
                return ((int)(this["s_RecentMAX"]));
            }
            set {
                this["s_RecentMAX"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int s_MenuShow {
            get {
                return ((int)(this["s_MenuShow"]));
            }
            set {
                this["s_MenuShow"] = value;
            }
        }
    }
}
