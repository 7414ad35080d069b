/*
 * Turns the serial device's state into the main window's display state, and holds the four child
 * view models for the window to bind to. The connection and shield events carry no data that is
 * stored here. They only raise change notifications, and each text or brush property is rebuilt on
 * read from Serial.IsOpen, PortName and Shield. Shield values are turned into a label and a colour
 * by looking them up in two dictionaries keyed by ShieldState.
 */
using Avalonia;
using Avalonia.Media;
using DalviLio.Assets;
using DalviLio.ViewModels.Base;
using DalviLio.ViewModels.Settings;
using NucSerial.API;
using ReactiveUI;
using Microsoft.Extensions.DependencyInjection;

namespace DalviLio.ViewModels;

public sealed class MainWindowViewModel : ViewModelBase {
   private          SettingsViewModel _settingsViewModel;
   private          ConnectViewModel  _connectViewModel;
   private          MeasurementsViewModel _measurementsViewModel;
   private          CreateNewViewModel _createNewViewModel;

   private ISerialDevice Serial { get; }

   private IDictionary<ShieldState, string> ShieldText { get; } = new Dictionary<ShieldState, string>() {
      { ShieldState.NotInstalled, Resource.Window_ShieldStatus_NotInstalled },
      { ShieldState.BetaShieldInstalled, Resource.Window_ShieldStatus_BetaShieldInstalled },
      { ShieldState.GammaShieldInstalled, Resource.Window_ShieldStatus_GammaShieldInstalled },
      { ShieldState.InstalledIncorrectly, Resource.Window_ShieldStatus_InstalledIncorrectly },
   };

   /// <summary>
   /// Every entry has alpha 255. NotInstalled uses the same red (230, 30, 127) as the disconnected
   /// connection background.
   /// </summary>
   private IDictionary<ShieldState, Color> ShieldColor { get; } = new Dictionary<ShieldState, Color>() {
      { ShieldState.NotInstalled, Color.FromArgb(255, 230, 30,  127) },
      { ShieldState.BetaShieldInstalled, Color.FromArgb(255, 227, 227, 36) },
      { ShieldState.GammaShieldInstalled, Color.FromArgb(255, 36, 227, 192) },
      { ShieldState.InstalledIncorrectly, Color.FromArgb(255, 184, 184, 184) },
   };

   /// <summary>
   /// FromUInt32 takes ARGB, so these values carry a full alpha to make the brushes opaque.
   /// </summary>
   public IBrush
      AnimationStartColor => new SolidColorBrush(Color.FromUInt32(0xFF000083), 1);

   /// <summary>
   /// Like AnimationStartColor, it builds a new brush on each read instead of caching one.
   /// </summary>
   public IBrush
      AnimationColor => new SolidColorBrush(Color.FromUInt32(0xFF000029), 1);

   /// <summary>
   /// The setters raise PropertyChanged only when a different instance is assigned. The constructor
   /// writes the backing fields directly, so no notification fires during construction.
   /// </summary>
   public MeasurementsViewModel
      MeasurementsViewModel {
      get => _measurementsViewModel;
      set => this.RaiseAndSetIfChanged(ref _measurementsViewModel, value);
   }

   public SettingsViewModel
      SettingsViewModel {
      get => _settingsViewModel;
      set => this.RaiseAndSetIfChanged(ref _settingsViewModel, value);
   }
   
   public ConnectViewModel
      ConnectViewModel {
      get => _connectViewModel;
      set => this.RaiseAndSetIfChanged(ref _connectViewModel, value);
   }

   public CreateNewViewModel
      CreateNewViewModel {
      get => _createNewViewModel;
      set => this.RaiseAndSetIfChanged(ref _createNewViewModel, value);
   }

   /// <summary>
   /// Computed on each read; OnConnectionStatusUpdate raises change notifications so bindings
   /// re-read it.
   /// </summary>
   public string
      ConnectionStatusText =>
      Serial.IsOpen ? 
         string.Format(Resource.Window_ConnectionStatus_Connected, Serial.PortName) : 
         Resource.Window_ConnectionStatus_Disconnected;

   /// <summary>
   /// The background is green (50, 168, 82) when the port is open and otherwise red, so it follows
   /// the same Serial.IsOpen test as ConnectionStatusText.
   /// </summary>
   public IBrush
      ConnectionTextBackground =>
      new SolidColorBrush(
         Serial.IsOpen ? Color.FromArgb(255, 50,   168, 82) : Color.FromArgb(255, 230, 30, 127), 
         1);

   /// <summary>
   /// Throws KeyNotFoundException if the device reports a ShieldState not listed in ShieldText;
   /// ShieldColor has the same rule.
   /// </summary>
   public string
      ShieldStateText =>
      ShieldText[Serial.Shield];

   public IBrush
      ShieldTextBackground =>
      new SolidColorBrush(ShieldColor[Serial.Shield], 1);

   /// <summary>
   /// The handlers are attached before the child view models are resolved.
   /// </summary>
   public MainWindowViewModel(IServiceProvider serviceProvider, ISerialDevice serial) {
      Serial = serial;
      serial.ConnectionStatusUpdate += OnConnectionStatusUpdate;
      serial.ShieldUpdate += OnShieldUpdate;

      // Child view models come from the root provider, so all of them and this window share the
      // same ISerialDevice subscriptions.
      _connectViewModel = serviceProvider.GetRequiredService<ConnectViewModel>();
      _settingsViewModel = serviceProvider.GetRequiredService<SettingsViewModel>();
      _createNewViewModel = serviceProvider.GetRequiredService<CreateNewViewModel>();
      _measurementsViewModel = serviceProvider.GetRequiredService<MeasurementsViewModel>();
   }

   /// <summary>
   /// Both connection properties are derived from Serial.IsOpen, so both are raised. The bool
   /// argument itself is not read.
   /// </summary>
   private void OnConnectionStatusUpdate(object? sender, bool e) {
      this.RaisePropertyChanged(nameof(ConnectionStatusText));
      this.RaisePropertyChanged(nameof(ConnectionTextBackground));
   }

   /// <summary>
   /// The new state in e is ignored. The bindings re-read Serial.Shield through ShieldStateText and
   /// ShieldTextBackground.
   /// </summary>
   private void OnShieldUpdate(object? sender, ShieldState e) {
      this.RaisePropertyChanged(nameof(ShieldStateText));
      this.RaisePropertyChanged(nameof(ShieldTextBackground));
   }
}
