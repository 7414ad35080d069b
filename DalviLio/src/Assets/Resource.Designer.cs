namespace DalviLio.Assets {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public Resource() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DalviLio.Assets.Resource", typeof(Resource).Assembly);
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
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подключение.
        /// </summary>
        public static string ConnectTab_Title {
            get {
                return ResourceManager.GetString("ConnectTab.Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отключен.
        /// </summary>
        public static string ConnectTab_Status_Disconnected {
            get {
                return ResourceManager.GetString("ConnectTab.Status.Disconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подключен.
        /// </summary>
        public static string ConnectTab_Status_Connected {
            get {
                return ResourceManager.GetString("ConnectTab.Status.Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подключить.
        /// </summary>
        public static string ConnectTab_Button_Connect {
            get {
                return ResourceManager.GetString("ConnectTab.Button.Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отключить.
        /// </summary>
        public static string ConnectTab_Button_Disconnect {
            get {
                return ResourceManager.GetString("ConnectTab.Button.Disconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обновить.
        /// </summary>
        public static string ConnectTab_Button_Refresh {
            get {
                return ResourceManager.GetString("ConnectTab.Button.Refresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создать.
        /// </summary>
        public static string CreateTab_Button_Create {
            get {
                return ResourceManager.GetString("CreateTab.Button.Create", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Альфа счетчик.
        /// </summary>
        public static string CreateTab_Button_CountersType_Alpha {
            get {
                return ResourceManager.GetString("CreateTab.Button.CountersType.Alpha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Бета счетчик.
        /// </summary>
        public static string CreateTab_Button_CountersType_Beta {
            get {
                return ResourceManager.GetString("CreateTab.Button.CountersType.Beta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Гамма счетчик.
        /// </summary>
        public static string CreateTab_Button_CountersType_Gamma {
            get {
                return ResourceManager.GetString("CreateTab.Button.CountersType.Gamma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проба.
        /// </summary>
        public static string MeasurementTab_Title {
            get {
                return ResourceManager.GetString("MeasurementTab.Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проба {0}.
        /// </summary>
        public static string MeasurementTab_TabTitle {
            get {
                return ResourceManager.GetString("MeasurementTab.TabTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрыть вкладку.
        /// </summary>
        public static string MeasurementTab_CloseTab {
            get {
                return ResourceManager.GetString("MeasurementTab.CloseTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на НУД.
        /// </summary>
        public static string Window_Title {
            get {
                return ResourceManager.GetString("Window.Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подключен: {0}.
        /// </summary>
        public static string Window_ConnectionStatus_Connected {
            get {
                return ResourceManager.GetString("Window.ConnectionStatus.Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отключен.
        /// </summary>
        public static string Window_ConnectionStatus_Disconnected {
            get {
                return ResourceManager.GetString("Window.ConnectionStatus.Disconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Экран не установлен.
        /// </summary>
        public static string Window_ShieldStatus_NotInstalled {
            get {
                return ResourceManager.GetString("Window.ShieldStatus.NotInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Бета экран установлен.
        /// </summary>
        public static string Window_ShieldStatus_BetaShieldInstalled {
            get {
                return ResourceManager.GetString("Window.ShieldStatus.BetaShieldInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Гамма экран установлен.
        /// </summary>
        public static string Window_ShieldStatus_GammaShieldInstalled {
            get {
                return ResourceManager.GetString("Window.ShieldStatus.GammaShieldInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Экран установлен некоректно.
        /// </summary>
        public static string Window_ShieldStatus_InstalledIncorrectly {
            get {
                return ResourceManager.GetString("Window.ShieldStatus.InstalledIncorrectly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите порт.
        /// </summary>
        public static string ConnectTab_Status_SelectPort {
            get {
                return ResourceManager.GetString("ConnectTab.Status.SelectPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подключение.
        /// </summary>
        public static string ConnectTab_Status_Connecting {
            get {
                return ResourceManager.GetString("ConnectTab.Status.Connecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создание.
        /// </summary>
        public static string CreateTab_Title {
            get {
                return ResourceManager.GetString("CreateTab.Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на За все время.
        /// </summary>
        public static string ImpulsesView_AllTimeTitle {
            get {
                return ResourceManager.GetString("ImpulsesView.AllTimeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на За последние.
        /// </summary>
        public static string ImpulsesView_LastTwoTitle {
            get {
                return ResourceManager.GetString("ImpulsesView.LastTwoTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на мс.
        /// </summary>
        public static string ImpulsesView_TimeTitle {
            get {
                return ResourceManager.GetString("ImpulsesView.TimeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Точность.
        /// </summary>
        public static string ImpulsesView_AccuracyTitle {
            get {
                return ResourceManager.GetString("ImpulsesView.AccuracyTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Остановить.
        /// </summary>
        public static string ImpulsesView_Button_State_Stop {
            get {
                return ResourceManager.GetString("ImpulsesView.Button.State.Stop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Начать.
        /// </summary>
        public static string ImpulsesView_Button_State_Start {
            get {
                return ResourceManager.GetString("ImpulsesView.Button.State.Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имп.
        /// </summary>
        public static string ImpulsesView_UnitText {
            get {
                return ResourceManager.GetString("ImpulsesView.UnitText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Зарегистрированные гамма лучи.
        /// </summary>
        public static string ImpulsesView_UnitText_Status_Gamma {
            get {
                return ResourceManager.GetString("ImpulsesView.UnitText.Status.Gamma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отсчет за интервал.
        /// </summary>
        public static string ImpulsesView_UnitText_Status_AlphaBeta {
            get {
                return ResourceManager.GetString("ImpulsesView.UnitText.Status.AlphaBeta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Звуковой сигнал.
        /// </summary>
        public static string SettingsTab_Switch_BeepSound {
            get {
                return ResourceManager.GetString("SettingsTab.Switch.BeepSound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запись в лог отключена.
        /// </summary>
        public static string SettingsTab_Switch_State_Disabled {
            get {
                return ResourceManager.GetString("SettingsTab.Switch.State.Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выключен.
        /// </summary>
        public static string SettingsTab_Button_State_Disabled {
            get {
                return ResourceManager.GetString("SettingsTab.Button.State.Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Включен.
        /// </summary>
        public static string SettingsTab_Button_State_Enabled {
            get {
                return ResourceManager.GetString("SettingsTab.Button.State.Enabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запись в лог включена.
        /// </summary>
        public static string SettingsTab_Switch_State_Enabled {
            get {
                return ResourceManager.GetString("SettingsTab.Switch.State.Enabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Альфа эффективность.
        /// </summary>
        public static string SettingsTab_Slider_AlphaEfficiency {
            get {
                return ResourceManager.GetString("SettingsTab.Slider.AlphaEfficiency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Бета эффективность.
        /// </summary>
        public static string SettingsTab_Slider_BetaEfficiency {
            get {
                return ResourceManager.GetString("SettingsTab.Slider.BetaEfficiency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сенситивность.
        /// </summary>
        public static string SettingsTab_Slider_Sensitivity {
            get {
                return ResourceManager.GetString("SettingsTab.Slider.Sensitivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Время окна (в миллисекундах).
        /// </summary>
        public static string SettingsTab_Slider_WindowSize {
            get {
                return ResourceManager.GetString("SettingsTab.Slider.WindowSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройка.
        /// </summary>
        public static string SettingsTab_Title {
            get {
                return ResourceManager.GetString("SettingsTab.Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранить.
        /// </summary>
        public static string SettingTab_Button_Save {
            get {
                return ResourceManager.GetString("SettingTab.Button.Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конечные условия.
        /// </summary>
        public static string SettingsTab_CheckBox_Stop {
            get {
                return ResourceManager.GetString("SettingsTab.CheckBox.Stop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Точность.
        /// </summary>
        public static string SettingsTab_Slider_StopAccyracy {
            get {
                return ResourceManager.GetString("SettingsTab.Slider.StopAccyracy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Время.
        /// </summary>
        public static string SettingsTab_Slider_StopTime {
            get {
                return ResourceManager.GetString("SettingsTab.Slider.StopTime", resourceCulture);
            }
        }
    }
}
