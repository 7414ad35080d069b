using Avalonia.Controls;

namespace DalviLio.Views.ImpulsesTab;

public partial class ImpulsesView : UserControl
{
    public ImpulsesView()
    {
        InitializeComponent();
    }
}
