namespace BelraVex.ObmeRix {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AnalyzerResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AnalyzerResources() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, используемого этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BelraVex.ObmeRix.AnalyzerResources", typeof(AnalyzerResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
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
        
        internal static string ErrorMessageCouldNotFindDefaultSettingsFile {
            get {
                return ResourceManager.GetString("ErrorMessageCouldNotFindDefaultSettingsFile", resourceCulture);
            }
        }
        
        internal static string ErrorMessageCouldNotFindFile {
            get {
                return ResourceManager.GetString("ErrorMessageCouldNotFindFile", resourceCulture);
            }
        }
        
        internal static string ErrorMessageCouldNotFindFileSolutionOrProject {
            get {
                return ResourceManager.GetString("ErrorMessageCouldNotFindFileSolutionOrProject", resourceCulture);
            }
        }
        
        internal static string ErrorMessageCouldNotFindSettingsFile {
            get {
                return ResourceManager.GetString("ErrorMessageCouldNotFindSettingsFile", resourceCulture);
            }
        }
        
        internal static string ErrorMessageDuplicateProject {
            get {
                return ResourceManager.GetString("ErrorMessageDuplicateProject", resourceCulture);
            }
        }
        
        internal static string ErrorMessageForExeptionAnalysisAdditionalInfo {
            get {
                return ResourceManager.GetString("ErrorMessageForExeptionAnalysisAdditionalInfo", resourceCulture);
            }
        }
        
        internal static string ErrorMessageHostFaulted {
            get {
                return ResourceManager.GetString("ErrorMessageHostFaulted", resourceCulture);
            }
        }
        
        internal static string ErrorMessageIncorentConfigaration {
            get {
                return ResourceManager.GetString("ErrorMessageIncorentConfigaration", resourceCulture);
            }
        }
        
        internal static string ErrorMessageIncorrectLicense {
            get {
                return ResourceManager.GetString("ErrorMessageIncorrectLicense", resourceCulture);
            }
        }
        
        internal static string ErrorMessageOpeningProject {
            get {
                return ResourceManager.GetString("ErrorMessageOpeningProject", resourceCulture);
            }
        }
        
        internal static string ErrorMessageTargetNotSpecified {
            get {
                return ResourceManager.GetString("ErrorMessageTargetNotSpecified", resourceCulture);
            }
        }
        
        internal static string ErrorMessageUnsupportedFileExtetion {
            get {
                return ResourceManager.GetString("ErrorMessageUnsupportedFileExtetion", resourceCulture);
            }
        }
        
        internal static string InfoMessageDefaultSettingsFile {
            get {
                return ResourceManager.GetString("InfoMessageDefaultSettingsFile", resourceCulture);
            }
        }
        
        internal static string StatisticsFailToOpen {
            get {
                return ResourceManager.GetString("StatisticsFailToOpen", resourceCulture);
            }
        }
        
        internal static string V051Message {
            get {
                return ResourceManager.GetString("V051Message", resourceCulture);
            }
        }
        
        internal static string V052Message {
            get {
                return ResourceManager.GetString("V052Message", resourceCulture);
            }
        }
        
        internal static string V3001Message {
            get {
                return ResourceManager.GetString("V3001Message", resourceCulture);
            }
        }
        
        internal static string V3001VerboseMessage {
            get {
                return ResourceManager.GetString("V3001VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3002Message {
            get {
                return ResourceManager.GetString("V3002Message", resourceCulture);
            }
        }
        
        internal static string V3002VerboseMessage {
            get {
                return ResourceManager.GetString("V3002VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3003Message {
            get {
                return ResourceManager.GetString("V3003Message", resourceCulture);
            }
        }
        
        internal static string V3003VerboseMessage {
            get {
                return ResourceManager.GetString("V3003VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3004Message {
            get {
                return ResourceManager.GetString("V3004Message", resourceCulture);
            }
        }
        
        internal static string V3005Message {
            get {
                return ResourceManager.GetString("V3005Message", resourceCulture);
            }
        }
        
        internal static string V3006Message {
            get {
                return ResourceManager.GetString("V3006Message", resourceCulture);
            }
        }
        
        internal static string V3006VerboseMessage {
            get {
                return ResourceManager.GetString("V3006VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3007Message {
            get {
                return ResourceManager.GetString("V3007Message", resourceCulture);
            }
        }
        
        internal static string V3008Message {
            get {
                return ResourceManager.GetString("V3008Message", resourceCulture);
            }
        }
        
        internal static string V3008VerboseMessage {
            get {
                return ResourceManager.GetString("V3008VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3009Message {
            get {
                return ResourceManager.GetString("V3009Message", resourceCulture);
            }
        }
        
        internal static string V3010Message {
            get {
                return ResourceManager.GetString("V3010Message", resourceCulture);
            }
        }
        
        internal static string V3011Message {
            get {
                return ResourceManager.GetString("V3011Message", resourceCulture);
            }
        }
        
        internal static string V3011VerboseMessage {
            get {
                return ResourceManager.GetString("V3011VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3012Message {
            get {
                return ResourceManager.GetString("V3012Message", resourceCulture);
            }
        }
        
        internal static string V3012VerboseMessage {
            get {
                return ResourceManager.GetString("V3012VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3013Message {
            get {
                return ResourceManager.GetString("V3013Message", resourceCulture);
            }
        }
        
        internal static string V3013VerboseMessage {
            get {
                return ResourceManager.GetString("V3013VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3014Message {
            get {
                return ResourceManager.GetString("V3014Message", resourceCulture);
            }
        }
        
        internal static string V3014MessageMultiple {
            get {
                return ResourceManager.GetString("V3014MessageMultiple", resourceCulture);
            }
        }
        
        internal static string V3014VerboseMessage {
            get {
                return ResourceManager.GetString("V3014VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3014VerboseMessageMultiple {
            get {
                return ResourceManager.GetString("V3014VerboseMessageMultiple", resourceCulture);
            }
        }
        
        internal static string V3015Message {
            get {
                return ResourceManager.GetString("V3015Message", resourceCulture);
            }
        }
        
        internal static string V3015MessageMultiple {
            get {
                return ResourceManager.GetString("V3015MessageMultiple", resourceCulture);
            }
        }
        
        internal static string V3015VerboseMessage {
            get {
                return ResourceManager.GetString("V3015VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3015VerboseMessageMultiple {
            get {
                return ResourceManager.GetString("V3015VerboseMessageMultiple", resourceCulture);
            }
        }
        
        internal static string V3016Message {
            get {
                return ResourceManager.GetString("V3016Message", resourceCulture);
            }
        }
        
        internal static string V3016MessageMultiple {
            get {
                return ResourceManager.GetString("V3016MessageMultiple", resourceCulture);
            }
        }
        
        internal static string V3016VerboseMessage {
            get {
                return ResourceManager.GetString("V3016VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3016VerboseMessageMultiple {
            get {
                return ResourceManager.GetString("V3016VerboseMessageMultiple", resourceCulture);
            }
        }
        
        internal static string V3017Message {
            get {
                return ResourceManager.GetString("V3017Message", resourceCulture);
            }
        }
        
        internal static string V3017VerboseMessage {
            get {
                return ResourceManager.GetString("V3017VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3018Message {
            get {
                return ResourceManager.GetString("V3018Message", resourceCulture);
            }
        }
        
        internal static string V3019Message {
            get {
                return ResourceManager.GetString("V3019Message", resourceCulture);
            }
        }
        
        internal static string V3019VerboseMessage {
            get {
                return ResourceManager.GetString("V3019VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3020Message {
            get {
                return ResourceManager.GetString("V3020Message", resourceCulture);
            }
        }
        
        internal static string V3021Message {
            get {
                return ResourceManager.GetString("V3021Message", resourceCulture);
            }
        }
        
        internal static string V3022Message {
            get {
                return ResourceManager.GetString("V3022Message", resourceCulture);
            }
        }
        
        internal static string V3022VerboseMessage {
            get {
                return ResourceManager.GetString("V3022VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3023Message {
            get {
                return ResourceManager.GetString("V3023Message", resourceCulture);
            }
        }
        
        internal static string V3023VerboseMessage {
            get {
                return ResourceManager.GetString("V3023VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3024Message {
            get {
                return ResourceManager.GetString("V3024Message", resourceCulture);
            }
        }
        
        internal static string V3024VerboseMessage {
            get {
                return ResourceManager.GetString("V3024VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3025Message {
            get {
                return ResourceManager.GetString("V3025Message", resourceCulture);
            }
        }
        
        internal static string V3026Message {
            get {
                return ResourceManager.GetString("V3026Message", resourceCulture);
            }
        }
        
        internal static string V3027Message {
            get {
                return ResourceManager.GetString("V3027Message", resourceCulture);
            }
        }
        
        internal static string V3027VerboseMessage {
            get {
                return ResourceManager.GetString("V3027VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3028Message {
            get {
                return ResourceManager.GetString("V3028Message", resourceCulture);
            }
        }
        
        internal static string V3029Message {
            get {
                return ResourceManager.GetString("V3029Message", resourceCulture);
            }
        }
        
        internal static string V3029VerboseMessage {
            get {
                return ResourceManager.GetString("V3029VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3030Message {
            get {
                return ResourceManager.GetString("V3030Message", resourceCulture);
            }
        }
        
        internal static string V3030VerboseMessage {
            get {
                return ResourceManager.GetString("V3030VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3031Message {
            get {
                return ResourceManager.GetString("V3031Message", resourceCulture);
            }
        }
        
        internal static string V3031VerboseMessage {
            get {
                return ResourceManager.GetString("V3031VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3032Message {
            get {
                return ResourceManager.GetString("V3032Message", resourceCulture);
            }
        }
        
        internal static string V3032VerboseMessage {
            get {
                return ResourceManager.GetString("V3032VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3033Message {
            get {
                return ResourceManager.GetString("V3033Message", resourceCulture);
            }
        }
        
        internal static string V3034Message {
            get {
                return ResourceManager.GetString("V3034Message", resourceCulture);
            }
        }
        
        internal static string V3034VerboseMessage {
            get {
                return ResourceManager.GetString("V3034VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3035Message {
            get {
                return ResourceManager.GetString("V3035Message", resourceCulture);
            }
        }
        
        internal static string V3035VerboseMessage {
            get {
                return ResourceManager.GetString("V3035VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3036Message {
            get {
                return ResourceManager.GetString("V3036Message", resourceCulture);
            }
        }
        
        internal static string V3036VerboseMessage {
            get {
                return ResourceManager.GetString("V3036VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3037Message {
            get {
                return ResourceManager.GetString("V3037Message", resourceCulture);
            }
        }
        
        internal static string V3037VerboseMessage {
            get {
                return ResourceManager.GetString("V3037VerboseMessage", resourceCulture);
            }
        }
        
        internal static string V3038Message {
            get {
                return ResourceManager.GetString("V3038Message", resourceCulture);
            }
        }
        
        internal static string V3039Message {
            get {
                return ResourceManager.GetString("V3039Message", resourceCulture);
            }
        }
        
        internal static string V3040Message {
            get {
                return ResourceManager.GetString("V3040Message", resourceCulture);
            }
        }
        
        internal static string V3041Message {
            get {
                return ResourceManager.GetString("V3041Message", resourceCulture);
            }
        }
        
        internal static string V3041VerboseMessage {
            get {
                return ResourceManager.GetString("V3041VerboseMessage", resourceCulture);
            }
        }
    }
}
