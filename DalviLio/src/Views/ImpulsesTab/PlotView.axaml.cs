/*
 * Code-behind for a plot view control; all of its content comes from its markup, which the
 * constructor loads.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Avalonia;
using OxyPlot.Series;

namespace DalviLio.Views.ImpulsesTab;

public partial class PlotView : UserControl
{
    public PlotView()
    {
        InitializeComponent();
    }
}
