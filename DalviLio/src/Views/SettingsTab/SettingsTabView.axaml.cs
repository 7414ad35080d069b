using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace DalviLio.Views.SettingsTab
{
    /// <summary> Представление для вкладки "Настройки". </summary>
    public class SettingsTabView : UserControl
    {
        /// <summary> Конструктор. </summary>
        public SettingsTabView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passing false skips loading the markup, so the view stays empty.
        /// </summary>
        public void InitializeComponent(bool loadXaml = true)
        {
            if (loadXaml) AvaloniaXamlLoader.Load(this);
        }
    }
}
