/*
 * Lets the user pick a serial port and open or close it through the injected serial device,
 * exposing status and error text for binding. Connect checks its guards, sets IsActive to false,
 * then opens the port on a background task. The device's ConnectionStatusUpdate event, not Connect
 * itself, sets IsSuccessfully and the connected status text. The token source marks an attempt in
 * flight so a second Connect is ignored.
 */
using System.Collections.ObjectModel;
using DynamicData;
using Microsoft.Extensions.Logging;
using DalviLio.Assets;
using DalviLio.ViewModels.Base;
using NucSerial.API;
using ReactiveUI;

namespace DalviLio.ViewModels;

public class ConnectViewModel : ViewModelBase {
   private string      _selectedDevice = string.Empty;
   private string      _statusText     = Resource.ConnectTab_Status_Disconnected;
   private bool        _isActive       = true;
   private string      _exceptionText  = string.Empty;
   /// <summary>
   /// Non-null and not cancelled while an open attempt runs, which Connect treats as busy. It is
   /// cancelled when the attempt ends, which allows the next attempt.
   /// </summary>
   private CancellationTokenSource? _tokenSource;
   private bool _isSuccessfully;

   private ILogger<ConnectViewModel> Logger { get; }
   private ISerialDevice Serial { get; }

   public bool
      IsSuccessfully {
      get => _isSuccessfully;
      private set => this.RaiseAndSetIfChanged(ref _isSuccessfully, value);
   }

   public bool
      IsActive {
      get => _isActive;
      private set => this.RaiseAndSetIfChanged(ref _isActive, value);
   }

   public string
      ExceptionText {
      get => _exceptionText;
      private set => this.RaiseAndSetIfChanged(ref _exceptionText, value);
   }

   public string
      StatusText {
      get => _statusText;
      private set => this.RaiseAndSetIfChanged(ref _statusText, value);
   }

   public ObservableCollection<string>
      DeviceNames {
      get;
   }

   public string
      SelectedDevice {
      get => _selectedDevice;
      set => this.RaiseAndSetIfChanged(ref _selectedDevice, value);
   }

   public ConnectViewModel(ILogger<ConnectViewModel> logger, ISerialDevice serial) {
      Logger   = logger;
      Serial   = serial;
      // Any open or close of the device, from whichever caller, updates IsSuccessfully and
      // StatusText through this handler.
      serial.ConnectionStatusUpdate += OnConnectionStatusUpdate;
      // Initial snapshot of port names; later changes show only after UpdateDevices.
      DeviceNames = new ObservableCollection<string>(serial.Ports);
   }

   private void OnConnectionStatusUpdate(object? sender, bool e) {
      IsSuccessfully = e;
      StatusText = e ? string.Format(Resource.ConnectTab_Status_Connected, Serial.PortName) : Resource.ConnectTab_Status_Disconnected;
   }

   public void UpdateDevices() {
      var ports = Serial.Ports;
      // Refills the same collection instance, so anything bound to DeviceNames stays attached.
      DeviceNames.Clear();
      DeviceNames.AddRange(ports);
   }

   public void Disconnect() {
      if (Serial.IsOpen) {
         Serial.Close();
      }
   }

   public void Connect() {
      if (_tokenSource is { IsCancellationRequested: false }) {
         return;
      }

      if (Serial.IsOpen) {
         return;
      }

      if (string.IsNullOrEmpty(SelectedDevice)) {
         StatusText = Resource.ConnectTab_Status_SelectPort;
         return;
      }

      StatusText = Resource.ConnectTab_Status_Connecting;
      // IsActive stays false until the attempt's finally block, whether Open succeeds or throws.
      IsActive   = false;

      _tokenSource = new CancellationTokenSource();
      Task.Run(() => {
         try {
            // SelectedDevice is read when the task runs, not when Connect was called.
            Serial.PortName = SelectedDevice;
            Serial.Open();
         } catch (Exception ex) {
            Logger.LogError("Error throw while connecting {}", ex);
            ExceptionText = ex.GetType().ToString();
            StatusText    = ex.Message;
         } finally {
            IsActive = true;
            // Cancelling is what lets the first guard in Connect accept the next call.
            Task.Run(_tokenSource.Cancel);
         }
      }, _tokenSource.Token);
   }
}
