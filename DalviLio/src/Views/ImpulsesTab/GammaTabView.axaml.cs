/*
 * Code-behind for a tab control that expects a GammaViewModel context, builds its markup, and on
 * finalization clears DataContext through the Ui helper.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using DalviLio.ViewModels.Impulses.Tab;
using System;

namespace DalviLio.Views.ImpulsesTab;

public partial class GammaTabView : UserControlTab
{
    public override Type DataContextType => typeof(GammaViewModel);
    
    public GammaTabView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// A finalizer runs only when the garbage collector reclaims the view, so this happens at an
    /// unpredictable time.
    /// </summary>
    ~GammaTabView()
    {
        this.Ui<object>(() =>
        {
            DataContext = null;

            return null;
        });
        Console.WriteLine($"Deconstructing {GetType().Name}");
    }
}
