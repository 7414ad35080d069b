/*
 * Gives view models helpers that run an action or function synchronously on the Avalonia UI
 * thread, returning any result.
 */
using System;
using Avalonia.Threading;
using ReactiveUI;

namespace DalviLio.ViewModels.Base
{
    public abstract class ViewModelBase : ReactiveObject
    {
        protected void Ui(Action action) => Dispatcher.UIThread.Invoke(action);
        protected T Ui<T>(Func<T> action) => Dispatcher.UIThread.Invoke(action);
    }
}
