using System;
using Avalonia.Controls;
using Avalonia.Threading;

namespace DalviLio.Views.ImpulsesTab;

/// <summary>
/// Base of the views that a measurement tab shows.
/// </summary>
public abstract class UserControlTab : UserControl
{
    /// <summary>
    /// The type of view model the view expects as DataContext.
    /// </summary>
    public abstract Type DataContextType { get; }

    protected T Ui<T>(Func<T> action) => Dispatcher.UIThread.Invoke(action);
}
