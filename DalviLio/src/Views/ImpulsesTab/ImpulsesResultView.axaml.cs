using Avalonia.Controls;

namespace DalviLio.Views.ImpulsesTab;

public partial class ImpulsesResultView : UserControl
{
    public ImpulsesResultView()
    {
        InitializeComponent();
    }
}
