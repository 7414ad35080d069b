/*
 * Avalonia user control that loads its XAML when constructed, and mirrors list selections into the
 * view model by storing the chosen string's position in Types as SelectedIndex.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using DalviLio.ViewModels;

namespace DalviLio.Views.CreateNewTab;

public class CreateNewTab : UserControl
{
    public CreateNewTab()
    {
        InitializeComponent();
    }

    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }
    }

    private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Only the first newly added item is used; removals alone leave SelectedIndex unchanged.
        if (DataContext is CreateNewViewModel vm && e != null && e.AddedItems != null && e.AddedItems.Count > 0)
        {
            // IndexOf yields -1 when the string is absent from Types.
            vm.SelectedIndex = vm.Types.IndexOf((string)e.AddedItems[0]);
        }
    }
}
