using Avalonia.Controls;

namespace DalviLio.Views.ConnectTab;

public partial class ConnectView : UserControl
{
    public ConnectView()
    {
        InitializeComponent();
    }
}
