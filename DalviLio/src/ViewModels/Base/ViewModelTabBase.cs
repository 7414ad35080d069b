/*
 * Base for tab view models: each instance gets a fresh Id, and its service scope and tab control
 * can each be assigned once, since later assignments are ignored by ??=.
 */
using System;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using DalviLio.Views.ImpulsesTab;

namespace DalviLio.ViewModels.Base
{
    public abstract class ViewModelTabBase : ViewModelBase
    {
        public Guid Id { get; } = Guid.NewGuid();
        public abstract string Title { get; }
        public abstract bool IsEnableCloseButton { get; }
        public abstract ICommand CloseButtonCommand { get; }

        private protected IServiceScope? _scope { get; set; }
        internal IServiceScope Scope
        {
            // The null-forgiving getter returns null if read before the first assignment.
            get => _scope!;
            set => _scope ??= value;
        }
        
        private protected UserControlTab? _tab { get; set; }
        internal UserControlTab Tab
        {
            get => _tab!;
            set => _tab ??= value;
        }
    }
}
