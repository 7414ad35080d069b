/*
 * Models one on/off setting whose state lives behind the supplied delegates. Text describes the
 * current state, ButtonText names the action that would flip it, and Switch toggles the state
 * through Value.
 */
using System;
using DalviLio.Assets;
using DalviLio.ViewModels.Base;
using ReactiveUI;

namespace DalviLio.ViewModels.Settings
{
    public class SwitcherSettingViewModel : ViewModelBase
    {
        public string TemplateText { get; init; }
        public Func<bool> Enabled { get; init; }
        public Func<bool> Getter { get; init; }
        public Action<bool> Setter { get; init; }

        public SwitcherSettingViewModel(string templateText, Func<bool> enabled, Func<bool> getter, Action<bool> setter)
        {
            TemplateText = templateText;
            Enabled = enabled;
            Getter = getter;
            Setter = setter;
        }

        /// <summary>
        /// IsEnabled raises no notification itself; it is re-read only when PropertyChanged is
        /// raised for all properties.
        /// </summary>
        public bool IsEnabled => Enabled.Invoke();
        
        public bool Value
        {
            get => Getter.Invoke();
            set
            {
                Setter.Invoke(value);
                this.RaisePropertyChanged(nameof(Text));
            }
        }
        public string Text => string.Format(TemplateText, Value
            ? Resource.SettingsTab_Switch_State_Enabled
            : Resource.SettingsTab_Switch_State_Disabled);

        /// <summary>
        /// The labels are swapped relative to Value: true shows the Disabled button text.
        /// </summary>
        public string ButtonText => Value
            ? Resource.SettingsTab_Button_State_Disabled
            : Resource.SettingsTab_Button_State_Enabled;

        /// <summary>
        /// The Value setter notifies only Text, so ButtonText is raised here as well.
        /// </summary>
        public void Switch()
        {
            Value = !Value;
            this.RaisePropertyChanged(nameof(Text));
            this.RaisePropertyChanged(nameof(ButtonText));
        }
    }
}
