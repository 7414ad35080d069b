/*
 * Code-behind for a control that only loads its markup layout.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;

namespace DalviLio.Views.ImpulsesTab.Logger;

public partial class LoggerItem : UserControl
{
    public LoggerItem()
    {
        // Builds the children declared in the paired markup; they exist only after this call.
        InitializeComponent();
    }
}
