/*
 * Code-behind for a list control whose constructor only loads its markup layout and adds no
 * behavior.
 */
using System.Reactive;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Interactivity;
using ReactiveUI;

namespace DalviLio.Views.ImpulsesTab;

public partial class LoggerList : UserControl
{
    public LoggerList()
    {
        InitializeComponent();
    }
}
