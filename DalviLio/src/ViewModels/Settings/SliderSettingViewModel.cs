/*
 * Models one numeric setting as a slider whose value is not stored here but read and written
 * through the supplied delegates, rounded to one decimal both ways. Text formats the template with
 * the current value.
 */
using System;
using DalviLio.ViewModels.Base;
using ReactiveUI;

namespace DalviLio.ViewModels.Settings
{
    public sealed class SliderSettingViewModel : ViewModelBase
    {
        public string TemplateText { get; }
        public Func<double> Getter { get; }
        public Action<double> Setter { get; }
        
        private bool _isActive;
        private double _minimum;
        private double _maximum;
        
        public SliderSettingViewModel(
            string templateText,
            Func<double> getter,
            Action<double> setter)
        {
            TemplateText = templateText;
            Getter = getter;
            Setter = setter;
        }

        /// <summary>
        /// Minimum and Maximum are 0 until set.
        /// </summary>
        public double Minimum
        {
            get => _minimum;
            set => this.RaiseAndSetIfChanged(ref _minimum, value);
        }

        public double Maximum
        {
            get => _maximum;
            set => this.RaiseAndSetIfChanged(ref _maximum, value);
        }

        public double Value
        {
            // The value is rounded on every read, so a stored 7.46 shows as 7.5.
            get => Math.Round(Getter.Invoke(), 1);
            set
            {
                Setter.Invoke(Math.Round(value, 1));
                // Value itself is not re-notified, only Text, which depends on it.
                this.RaisePropertyChanged(nameof(Text));
            }
        }

        public bool IsActive
        {
            get => _isActive;
            set => this.RaiseAndSetIfChanged(ref _isActive, value);
        }

        public string Text => string.Format(TemplateText, Value);
    }
}
