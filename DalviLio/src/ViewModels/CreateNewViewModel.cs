/*
 * Creates measurement tabs. The user picks a counter type by its display label, and CreateNew
 * makes a fresh DI scope and stores the type in that scope's CounterTypeHolder. It then resolves
 * the gamma or alpha/beta view model from the scope and registers the scope in the shared
 * MeasurementsViewModel under the view model's Id. IsActive mirrors the serial connection state
 * from the device's status event.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalviLio.Assets;
using DalviLio.ViewModels.Base;
using DalviLio.ViewModels.Impulses.Tab;
using DalviLio.Views.ImpulsesTab;
using NucCounter.API;
using NucSerial.API;
using ReactiveUI;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DalviLio.ViewModels;

public class CreateNewViewModel : ViewModelBase {
   private bool _isActive;
   private int  _selectedIndex;

   private ILogger<CreateNewViewModel> Logger { get; }

   private IServiceProvider Provider { get; }

   private MeasurementsViewModel MeasurementsViewModel { get; }

   private ISerialDevice Serial { get; }

   /// <summary>
   /// Maps display labels to counter types; Types lists the keys in the dictionary's enumeration
   /// order, and SelectedIndex indexes that list.
   /// </summary>
   private IDictionary<string, CounterType> TypesStrings { get; } =
      new ReadOnlyDictionary<string, CounterType>(new Dictionary<string, CounterType>() {
         { Resource.CreateTab_Button_CountersType_Gamma, CounterType.Gamma },
         { Resource.CreateTab_Button_CountersType_Beta,  CounterType.Beta },
         { Resource.CreateTab_Button_CountersType_Alpha, CounterType.Alpha },
      });

   public int
      SelectedIndex {
      get => _selectedIndex;
      set {
         this.RaiseAndSetIfChanged(ref _selectedIndex, value);
         // SelectedTabType is computed from SelectedIndex, so its change must be raised by hand.
         this.RaisePropertyChanged(nameof(SelectedTabType));
      }
   }

   public bool
      IsActive {
      get => _isActive;
      private set => this.RaiseAndSetIfChanged(ref _isActive, value);
   }

   public string
      SelectedTabType =>
      Types[SelectedIndex];

   public IList<string>
      Types {
      // Builds a new list on every read.
      get => TypesStrings.Keys.ToList();
   }

   public ICommand
      CreateCommand {
      get;
   }

   public CreateNewViewModel(IServiceProvider provider) {
      Provider = provider;
      Logger   = provider.GetRequiredService<ILogger<CreateNewViewModel>>();

      MeasurementsViewModel = provider.GetRequiredService<MeasurementsViewModel>();
      Serial                = provider.GetRequiredService<ISerialDevice>();

      CreateCommand = ReactiveCommand.Create(CreateNew);

      Serial.ConnectionStatusUpdate += OnConnectionStatusUpdate;

      this.RaisePropertyChanged(nameof(Types));
   }

   internal void CreateNew() {
      // Each tab gets its own scope, so scoped services such as the CounterTypeHolder are per tab.
      // The scope is not disposed here; MeasurementsViewModel disposes the scopes listed in a
      // change's OldItems.
      var scope   = Provider.CreateScope();
      var prv     = scope.ServiceProvider;
      var typeHolder = prv.GetRequiredService<CounterTypeHolder>();

      // Set before resolving the view model, so anything in the scope that reads the holder
      // afterwards sees the chosen type.
      typeHolder.Type = TypesStrings[SelectedTabType];

      ViewModelTabBase baseModel;
      // Beta and Alpha both take the else branch and share one view model and view type.
      if (typeHolder.Type == CounterType.Gamma) {
         baseModel = prv.GetRequiredService<GammaViewModel>();
         baseModel.Tab = new GammaTabView();
      } else {
         baseModel = prv.GetRequiredService<AlphaBetaViewModel>();
         baseModel.Tab = new AlphaBetaTabView();
      }
      baseModel.Scope = scope;

      Logger.LogDebug("Created new tab {}", baseModel.GetType().Name);
      // MeasurementsViewModel rebuilds Tabs on Items' change notifications, so this add is what
      // makes the tab appear.
      MeasurementsViewModel.Items.Add(baseModel.Id, scope);
   }

   private void OnConnectionStatusUpdate(object? sender, bool e) {
      // True only while the device reports a connection, so creating tabs follows the connection
      // state.
      IsActive = e;
      Logger.LogTrace("Can create new {}", IsActive);
   }
}
