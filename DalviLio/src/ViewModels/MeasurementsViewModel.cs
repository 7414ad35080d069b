/*
 * Holds the DI scopes of open measurement tabs keyed by Guid and derives Tabs from them. Every
 * change to Items rebuilds Tabs from scratch, and afterwards the scopes reported as removed are
 * disposed.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NucCounter.API;
using DalviLio.ViewModels.Base;
using DalviLio.ViewModels.Impulses.Tab;
using NucUtils;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace DalviLio.ViewModels;

public class MeasurementsViewModel : ViewModelBase {
   private ILogger<MeasurementsViewModel> Logger { get; }

   public ObservableCollection<BaseMeasurementViewModel>
      Tabs { get; }

   public ObservableDictionary<Guid, IServiceScope>
      Items { get; }

   public MeasurementsViewModel(ILogger<MeasurementsViewModel> logger) {
      Logger = logger;
      Items = new();
      Tabs = new();
      Items.CollectionChanged += AdditionalTabsChanged;
   }

   private void AdditionalTabsChanged(object? sender, NotifyCollectionChangedEventArgs e) {
      Logger.LogTrace("Check unused references and add tabs if added new scope");

      // A full rebuild, so Tabs order follows the enumeration order of Items.Values.
      Tabs.Clear();

      foreach (var scope in Items.Values) {
         // Same choice as in CreateNew: the gamma view model for Gamma, the alpha/beta one for
         // every other type.
         var type = scope.ServiceProvider.GetRequiredService<CounterTypeHolder>().Type == CounterType.Gamma ? 
            typeof(GammaViewModel) : 
            typeof(AlphaBetaViewModel);
         // GetService gives null for an unregistered type, so a scope without a
         // BaseMeasurementViewModel gets no tab instead of throwing.
         if (scope.ServiceProvider.GetService(type) is BaseMeasurementViewModel baseModel) {
            Tabs.Add(baseModel);
         }
      }

      if (e is { OldItems: not null }) {
         foreach (var deletedTab in e.OldItems) {
            // Removed entries are key/value pairs; disposing the scope disposes that tab's scoped
            // services.
            if (deletedTab is KeyValuePair<Guid, IServiceScope>(_, var scope)) {
               scope.Dispose();
            }
         }
      }

      GC.Collect();
      
      Logger.LogTrace("Items count {}", Items.Count);
   }
}
