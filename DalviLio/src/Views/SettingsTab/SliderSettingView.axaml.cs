/*
 * Avalonia user control whose constructor only loads its markup-defined layout.
 */
using Avalonia.Controls;

namespace DalviLio.Views.SettingsTab;

public partial class SliderSettingView : UserControl
{
    public SliderSettingView()
    {
        InitializeComponent();
    }
}
