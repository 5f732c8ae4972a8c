/*
 * Hooks SettingsSaving in the constructor so that, before every save, each setting is assigned its
 * own current value. Each setting is then written out with that value instead of being left empty.
 */
namespace DorlaNex.ExcelAddin.Properties {
    
    
    // このクラスでは設定クラスでの特定のイベントを処理することができます:
    //  SettingsSaving イベントは、設定値が保存される前に発生します。
    internal sealed partial class Settings {
        
        public Settings() {
            this.SettingsSaving += this.SettingsSavingEventHandler;
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
            // Mono の設定プロバイダは既定値のままの設定を空で書き出すので、
            // 保存の前に各設定へ現在の値を代入して、その値が書き出されるようにする。
            foreach (global::System.Configuration.SettingsProperty property in this.Properties) {
                this[property.Name] = this[property.Name];
            }
        }
    }
}
