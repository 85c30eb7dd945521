#pragma warning disable 1591

namespace MelmeLin.CAPI.Adapter.Localization {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл Messages.resx и перезапустите ResGen
    // с параметром /str, или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Messages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Messages() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelmeLin.CAPI.Adapter.Localization.Messages", typeof(Messages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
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

      
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалите контейнер ключей: {0}.
        /// </summary>
        internal static string E_EAP_CAPI_BAD_CONTAINER {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_BAD_CONTAINER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Журнал программы &quot;eToken Front End&quot; не в формате Unicod.
        /// </summary>
        internal static string E_EAP_CAPI_BAD_JOURNAL_FORMAT {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_BAD_JOURNAL_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cертификат не опубликован, нет связи с директорией до которой дополнительно будет сделана попытка из операционной системы..
        /// </summary>
        internal static string E_EAP_CAPI_CERT_PUBLISHING_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CERT_PUBLISHING_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось сменить код доступа.
        /// </summary>
        internal static string E_EAP_CAPI_CHANGE_PIN_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CHANGE_PIN_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка парсинга контейнеров ключей.
        /// </summary>
        internal static string E_EAP_CAPI_CONTAINER_PARSE_INTERNAL {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_CONTAINER_PARSE_INTERNAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось проверить журнал после синхронизации.
        /// </summary>
        internal static string E_EAP_CAPI_JOURNAL_CURSOR_VALIDATION {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_JOURNAL_CURSOR_VALIDATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Журнал eToken Front End пуст.
        /// </summary>
        internal static string E_EAP_CAPI_JOURNAL_EMPTY {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_JOURNAL_EMPTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Журнал eToken Front End недоступен, запустите монитор токенов.
        /// </summary>
        internal static string E_EAP_CAPI_JOURNAL_SERVICE_UNAVAILABLE {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_JOURNAL_SERVICE_UNAVAILABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось прочитать записи журнала eToken Front End, необходимо запустить монитор токенов.
        /// </summary>
        internal static string E_EAP_CAPI_READ_JOURNAL {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_READ_JOURNAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось установить код доступа.
        /// </summary>
        internal static string E_EAP_CAPI_SET_PIN_FAILED {
            get {
                return ResourceManager.GetString("E_EAP_CAPI_SET_PIN_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка определения аутентификтора..
        /// </summary>
        internal static string E_TokenLockState_UndefinedAuthType {
            get {
                return ResourceManager.GetString("E_TokenLockState_UndefinedAuthType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка определения состояния счетчиков.
        /// </summary>
        internal static string E_TokenLockState_UndefinedStateCounters {
            get {
                return ResourceManager.GetString("E_TokenLockState_UndefinedStateCounters", resourceCulture);
            }
        }
        
        internal static string EAP_CAPI_NEED_MORE_DATA_FOR_SERIALIZATION {
            get {
                return ResourceManager.GetString("EAP_CAPI_NEED_MORE_DATA_FOR_SERIALIZATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Put your finger for next capturing....
        /// </summary>
        internal static string FingerPrintsAuthController_EnrollFinger {
            get {
                return ResourceManager.GetString("FingerPrintsAuthController_EnrollFinger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Finger is not received.
        /// </summary>
        internal static string FingerPrintsAuthController_FingerIsNotReceived {
            get {
                return ResourceManager.GetString("FingerPrintsAuthController_FingerIsNotReceived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Lift your finger off and put it back on the scanner....
        /// </summary>
        internal static string FingerPrintsAuthController_LiftFinger {
            get {
                return ResourceManager.GetString("FingerPrintsAuthController_LiftFinger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на And.
        /// </summary>
        internal static string FingerPrintsAuthForm_And {
            get {
                return ResourceManager.GetString("FingerPrintsAuthForm_And", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Enter PIN and put finger, if finger is network captured verification will complete in success.
        /// </summary>
        internal static string FingerPrintsAuthForm_AttachFinger {
            get {
                return ResourceManager.GetString("FingerPrintsAuthForm_AttachFinger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Attach your finger to the scanner and enter your PIN.
        /// </summary>
        internal static string FingerPrintsAuthForm_AttachFingerAndEnterPin {
            get {
                return ResourceManager.GetString("FingerPrintsAuthForm_AttachFingerAndEnterPin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Attach finger or enter your PIN.
        /// </summary>
        internal static string FingerPrintsAuthForm_AttachFingerOrEnterPin {
            get {
                return ResourceManager.GetString("FingerPrintsAuthForm_AttachFingerOrEnterPin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Close this form and process biometric authentication bt PIN.
        /// </summary>
        internal static string FingerPrintsAuthForm_ClieckOkProcessInfo {
            get {
                return ResourceManager.GetString("FingerPrintsAuthForm_ClieckOkProcessInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Confirm this action with PIN and attach finger..
        /// </summary>
        internal static string FingerPrintsAuthForm_ConfirmPin {
            get {
                return ResourceManager.GetString("FingerPrintsAuthForm_ConfirmPin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на or.
        /// </summary>
        internal static string FingerPrintsAuthForm_Or {
            get {
                return ResourceManager.GetString("FingerPrintsAuthForm_Or", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Attach your finger to the scanner....
        /// </summary>
        internal static string FingerPrintsEnrollController_AttachFinger {
            get {
                return ResourceManager.GetString("FingerPrintsEnrollController_AttachFinger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Attach your finger to the scanner again....
        /// </summary>
        internal static string FingerPrintsEnrollController_AttachFingerAgain {
            get {
                return ResourceManager.GetString("FingerPrintsEnrollController_AttachFingerAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Enroll finger was not set. Please select finger for enrollment..
        /// </summary>
        internal static string FingerPrintsEnrollController_EnrollFingerIsNull {
            get {
                return ResourceManager.GetString("FingerPrintsEnrollController_EnrollFingerIsNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Lift your finger off the scanner....
        /// </summary>
        internal static string FingerPrintsEnrollController_LiftFinger {
            get {
                return ResourceManager.GetString("FingerPrintsEnrollController_LiftFinger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Finger template is not valid. Please rescan finger..
        /// </summary>
        internal static string FingerPrintsEnrollController_TemplateIsInvalid_Rescan {
            get {
                return ResourceManager.GetString("FingerPrintsEnrollController_TemplateIsInvalid_Rescan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Save your PIN for next steps of enrolliment ..
        /// </summary>
        internal static string FingerPrintsEnrollController_TemplateIsReady {
            get {
                return ResourceManager.GetString("FingerPrintsEnrollController_TemplateIsReady", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The finger is not verified. Make sure that you select the same finger for which you have enrolled..
        /// </summary>
        internal static string FingerPrintsEnrollForm_FingerCompareFailed {
            get {
                return ResourceManager.GetString("FingerPrintsEnrollForm_FingerCompareFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Overwrite existing finger&apos;s template?.
        /// </summary>
        internal static string FingerPrintsEnrollForm_OverrideTemplate {
            get {
                return ResourceManager.GetString("FingerPrintsEnrollForm_OverrideTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Put your on reader. Please lift your finger off the reader and put it back again in 3 scans as it shows animation in the window..
        /// </summary>
        internal static string FingerPrintsEnrollForm_ScanFinger {
            get {
                return ResourceManager.GetString("FingerPrintsEnrollForm_ScanFinger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Scanner is not selected or plugged out..
        /// </summary>
        internal static string FingerPrintsEnrollForm_ScannerIsNotSelected {
            get {
                return ResourceManager.GetString("FingerPrintsEnrollForm_ScannerIsNotSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Scanning : {0}, Quality : {1}. Lift your finger off the reader and put it back again..
        /// </summary>
        internal static string FingerPrintsEnrollForm_ScanStatus {
            get {
                return ResourceManager.GetString("FingerPrintsEnrollForm_ScanStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 0, 1, 2.
        /// </summary>
        internal static string FingerPrintsEnrollForm_ScanStatusLocalization {
            get {
                return ResourceManager.GetString("FingerPrintsEnrollForm_ScanStatusLocalization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Select finger to enrollment.
        /// </summary>
        internal static string FingerPrintsEnrollForm_SelectFinger {
            get {
                return ResourceManager.GetString("FingerPrintsEnrollForm_SelectFinger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ready to compare finger..
        /// </summary>
        internal static string FPEnrollForm_Ready {
            get {
                return ResourceManager.GetString("FPEnrollForm_Ready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Validation finger image..
        /// </summary>
        internal static string FPEnrollForm_TemplateCaptureFunction_CheckTemplate {
            get {
                return ResourceManager.GetString("FPEnrollForm_TemplateCaptureFunction_CheckTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Selected finger template is absent. Please put your finger and verify it..
        /// </summary>
        internal static string FPEnrollForm_TemplateCheckFailed {
            get {
                return ResourceManager.GetString("FPEnrollForm_TemplateCheckFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error when searching images of people.....
        /// </summary>
        internal static string ImageBioFormFactory_DirectoryNotFound {
            get {
                return ResourceManager.GetString("ImageBioFormFactory_DirectoryNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unfortunately, the access codes compromised and token need to be reset. 
        ///To continue working, you must open Token Administrator utility, type in the token password on the Password tab and click on the Reset Token button..
        /// </summary>
        internal static string StsServerTokenAuthentication_DataIsCompromised {
            get {
                return ResourceManager.GetString("StsServerTokenAuthentication_DataIsCompromised", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Доступ запрещен.
        /// </summary>
        internal static string TokenLockState_AccessDenied {
            get {
                return ResourceManager.GetString("TokenLockState_AccessDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Исчерпано число проходов аутентификации администратора!.
        /// </summary>
        internal static string TokenLockState_AdminAttemptsExceeded {
            get {
                return ResourceManager.GetString("TokenLockState_AdminAttemptsExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Администратор заблокирован.
        /// </summary>
        internal static string TokenLockState_AdminLocked {
            get {
                return ResourceManager.GetString("TokenLockState_AdminLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется аутентификация устройства..
        /// </summary>
        internal static string TokenLockState_Authentication {
            get {
                return ResourceManager.GetString("TokenLockState_Authentication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Исчерпано число проходов аутентификации по отпечатку пальца!.
        /// </summary>
        internal static string TokenLockState_BioAttemptsExceeded {
            get {
                return ResourceManager.GetString("TokenLockState_BioAttemptsExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Аутентификация по отпечатку пальца заблокирована.
        /// </summary>
        internal static string TokenLockState_BioLocked {
            get {
                return ResourceManager.GetString("TokenLockState_BioLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Исчерпано число проходов пользовательской аутентификации!.
        /// </summary>
        internal static string TokenLockState_DsPinAttemptsExceeded {
            get {
                return ResourceManager.GetString("TokenLockState_DsPinAttemptsExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пользователь заблокирован.
        /// </summary>
        internal static string TokenLockState_DsPinLocked {
            get {
                return ResourceManager.GetString("TokenLockState_DsPinLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Смена кода доступа обязательна, иначе дальнейшая работа станет невозможой!.
        /// </summary>
        internal static string TokenLockState_EnforcedPinChange {
            get {
                return ResourceManager.GetString("TokenLockState_EnforcedPinChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Исчерпано число проходов аутентификации по коду доступа!.
        /// </summary>
        internal static string TokenLockState_PinAttemptsExceeded {
            get {
                return ResourceManager.GetString("TokenLockState_PinAttemptsExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Аутентификация по коду доступа заблокирована.
        /// </summary>
        internal static string TokenLockState_PinLocked {
            get {
                return ResourceManager.GetString("TokenLockState_PinLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Исчерпано число проходов аутентификации по коду разблокировки!.
        /// </summary>
        internal static string TokenLockState_PUKAttemptsExceeded {
            get {
                return ResourceManager.GetString("TokenLockState_PUKAttemptsExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Аутентификация по коду разблокировки заблокирована.
        /// </summary>
        internal static string TokenLockState_PUKLocked {
            get {
                return ResourceManager.GetString("TokenLockState_PUKLocked", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
