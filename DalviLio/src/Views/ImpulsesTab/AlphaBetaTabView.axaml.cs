/*
 * Code-behind for a tab control that reports AlphaBetaViewModel as the data context type it
 * expects and builds its markup when constructed.
 */
using Avalonia.Controls;
using DalviLio.ViewModels.Impulses.Tab;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using Avalonia.Layout;
using Avalonia.Media;
using DalviLio.ViewModels.Impulses;
using Axis = OxyPlot.Axes.Axis;

namespace DalviLio.Views.ImpulsesTab;

public partial class AlphaBetaTabView : UserControlTab
{
    public override Type DataContextType => typeof(AlphaBetaViewModel);
    
    public AlphaBetaTabView()
    {
        InitializeComponent();
    }
}
