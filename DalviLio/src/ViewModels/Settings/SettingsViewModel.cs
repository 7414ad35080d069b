/*
 * Backs the settings tab with one control model per setting. The constructor first stores the
 * injected AppSettings into the configuration. It then binds each slider's getter and setter
 * straight to Configuration.AppSettings, so moving a slider changes the live settings at once. The
 * beep switch instead reads and writes the serial device itself. SaveNewConfig collects the
 * current control values into a new AppSettings and hands it to the configuration, and on each
 * connection the configured beep state is pushed to the device.
 */
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using NucConfiguration.API;
using DalviLio.Assets;
using DalviLio.ViewModels.Base;
using NucSerial.API;
using NucUtils;
using ReactiveUI;

namespace DalviLio.ViewModels.Settings
{
    public sealed class SettingsViewModel : ViewModelBase
    {
        private ISerialDevice Serial { get; }
        private IConfiguration Configuration { get; }
        public SwitcherSettingViewModel BeepSwitcher { get; }
        public SliderSettingViewModel BetaDetectionPercentageSlider { get; set; }
        public SliderSettingViewModel AlphaDetectionPercentageSlider { get; set; }
        public SliderSettingViewModel SensitivityFactorSlider { get; }
        public SliderSettingViewModel WindowSizeSlider { get; }
        public SliderSettingViewModel StopAccuracySlider { get; }
        public SliderSettingViewModel StopTimeSlider { get; }

        /// <summary>
        /// A null from the view is stored as false, and the stop-accuracy slider is activated or
        /// deactivated to match.
        /// </summary>
        public bool? UseStopAccuracy
        {
            get => Configuration.AppSettings.UseStopAccuracy;
            set
            {
                Configuration.AppSettings.UseStopAccuracy = value.GetValueOrDefault();
                StopAccuracySlider.IsActive = value.GetValueOrDefault();
            }
        }
        
        /// <summary>
        /// Works like UseStopAccuracy, for the stop-time flag and its slider.
        /// </summary>
        public bool? UseStopTime
        {
            get => Configuration.AppSettings.UseStopTime;
            set
            {
                Configuration.AppSettings.UseStopTime = value.GetValueOrDefault();
                StopTimeSlider.IsActive = value.GetValueOrDefault();
            }
        }
        
        public string SaveButtonText { get; private set; } = Resource.SettingTab_Button_Save;

        public SettingsViewModel(
            ISerialDevice serial,
            IOptions<AppSettings> options,
            IConfiguration configuration)
        {
            Serial = serial;
            Configuration = configuration;
            
            // This has to run before the sliders are built, because their getters and their
            // initial IsActive values read Configuration.AppSettings.
            configuration.SaveNew(options.Value);
                
            // The switch is enabled only while the serial port is open. Its value lives on the
            // device, not in the configuration.
            BeepSwitcher = new SwitcherSettingViewModel(
                Resource.SettingsTab_Switch_BeepSound,
                enabled: () => Serial.IsOpen,
                getter: () => Serial.Beep,
                setter: value => Serial.Beep = value);

            // The int cast truncates. The slider has already rounded to one decimal, so 45.7 is
            // stored as 45.
            BetaDetectionPercentageSlider = new SliderSettingViewModel(
                Resource.SettingsTab_Slider_BetaEfficiency,
                getter: () => configuration.AppSettings.BetaDetectionPercentage,
                setter: value => configuration.AppSettings.BetaDetectionPercentage = (int)value)
            {
                Minimum = 1,
                Maximum = 100,
                IsActive = true
            };

            AlphaDetectionPercentageSlider = new SliderSettingViewModel(
                Resource.SettingsTab_Slider_AlphaEfficiency,
                getter: () => configuration.AppSettings.AlphaDetectionPercentage,
                setter: value => configuration.AppSettings.AlphaDetectionPercentage = (int)value)
            {
                Minimum = 1,
                Maximum = 100,
                IsActive = true
            };
            
            SensitivityFactorSlider = new SliderSettingViewModel(
                Utils.Format(Resource.SettingsTab_Slider_Sensitivity, "{0}", Resource.ImpulsesView_UnitText_Status_Gamma),
                getter: () => configuration.AppSettings.SensitivityFactor,
                setter: value => configuration.AppSettings.SensitivityFactor = (int)value)
            {
                Minimum = 96,
                Maximum = 144,
                IsActive = true
            };
            
            // WindowSize takes the slider value without an int cast, within the 7 to 8 range.
            WindowSizeSlider = new SliderSettingViewModel(
                Utils.Format(Resource.SettingsTab_Slider_WindowSize, "{0}", Resource.ImpulsesView_UnitText_Status_AlphaBeta),
                getter: () => configuration.AppSettings.WindowSize,
                setter: value => configuration.AppSettings.WindowSize = value)
            {
                Minimum = 7,
                Maximum = 8,
                IsActive = true
            };

            StopAccuracySlider = new SliderSettingViewModel(
                Resource.SettingsTab_Slider_StopAccyracy,
                getter: () => configuration.AppSettings.StopAccuracy,
                setter: value => configuration.AppSettings.StopAccuracy = (int)value)
            {
                Minimum = 1,
                Maximum = 200,
                IsActive = configuration.AppSettings.UseStopAccuracy
            };

            // Stop time is stored as a TimeSpan but edited in minutes: a slider value of 90
            // becomes 1 h 30 min.
            StopTimeSlider = new SliderSettingViewModel(
                Resource.SettingsTab_Slider_StopTime,
                getter: () => configuration.AppSettings.StopTime.TotalMinutes,
                setter: value => configuration.AppSettings.StopTime = TimeSpan.FromMinutes(value))
            {
                Minimum = 1,
                Maximum = 120,
                IsActive = configuration.AppSettings.UseStopTime
            };
            
            serial.ConnectionStatusUpdate += OnConnectionStatusUpdate;
        }

        private void OnConnectionStatusUpdate(object? sender, bool e)
        {
            // Only a connect (true) is handled; a disconnect leaves the switch untouched.
            if (e)
            {
                // The device is written only when its beep state differs from the configured one.
                if (Serial.Beep != Configuration.AppSettings.Beep)
                {
                    Serial.Beep = Configuration.AppSettings.Beep;
                }

                // An empty property name notifies all properties, so IsEnabled, Value, Text and
                // ButtonText re-read the now connected device.
                BeepSwitcher.RaisePropertyChanged(string.Empty);
            }
        }

        public void SaveNewConfig()
        {
            // Beep comes from the switch, which reads the device. Numeric slider values are
            // rounded to whole numbers before the int cast; with Math.Round's default to-even
            // rounding, 12.5 becomes 12.
            Configuration.SaveNew(new AppSettings
            {
                Beep = BeepSwitcher.Value,

                BetaDetectionPercentage = (int)Math.Round(BetaDetectionPercentageSlider.Value, 0),
                AlphaDetectionPercentage = (int)Math.Round(AlphaDetectionPercentageSlider.Value, 0),

                SensitivityFactor = (int)Math.Round(SensitivityFactorSlider.Value, 0),
                WindowSize = WindowSizeSlider.Value,

                StopAccuracy = (int)Math.Round(StopAccuracySlider.Value, 0),
                UseStopAccuracy = UseStopAccuracy.GetValueOrDefault(),

                StopTime = TimeSpan.FromMinutes(StopTimeSlider.Value),
                UseStopTime = UseStopTime.GetValueOrDefault(),
            });
        }
    }
}
