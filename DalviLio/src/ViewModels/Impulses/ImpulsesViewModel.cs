/*
 * Presents live figures for the selected counter on the impulses tab and starts or stops a
 * measurement. Each display string is computed on every read from the counter page found under
 * SelectedGuid, and falls back to a placeholder when no page is found. RaiseUpdate re-notifies
 * these strings after a selection change, a counter change or a state change. A scheduler tick
 * every 100 ms refreshes only the elapsed-time text. Dispose stops that tick, detaches from the
 * counter service and disposes the measurement model.
 */
using System;
using System.Reactive;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using NucCounter.API;
using DalviLio.Assets;
using DalviLio.Models;
using DalviLio.ViewModels.Base;
using DalviLio.ViewModels.Impulses.Tab;
using CalneVo.API;
using NucUtils;
using ReactiveUI;

namespace DalviLio.ViewModels.Impulses
{
    public class ImpulsesViewModel : ViewModelBase, IDisposable
    {
        private ILogger<ImpulsesViewModel> Logger { get; }
        private System.Threading.CancellationTokenSource TokenSource { get; }
        private CounterTypeHolder TypeHolder { get; }
        private CounterType Type => TypeHolder.Type;
        private ICounterService CounterService { get; }
        private MeasurementModel Measurement { get; }

        public event EventHandler? Updated;
        
        private readonly ReactiveCommand<Unit, Unit> _changeStateCommand;
        public MeasurementState State => Measurement.State;
        private bool _isButtonActive;

        private Guid _selectedGuid;
        /// <summary>
        /// The setter always notifies, even when the same Guid is assigned again.
        /// </summary>
        public Guid SelectedGuid
        {
            get => _selectedGuid;
            set
            {
                _selectedGuid = value;
                RaiseUpdate();
            }
        }

        /// <summary>
        /// Shows "--" until the session has run more than two minutes: 1:59 elapsed gives "--", and
        /// 2:01 gives the session count.
        /// </summary>
        public string ImpulsesAllTimeText => ReturnDefault(counterPage => counterPage.ElapsedTime > TimeSpan.FromMinutes(2)
            ? counterPage.SessionCount.ToStringDefault(2)
            : "--", "--");

        /// <summary>
        /// Uses the first entry of the last-two-minutes list, or 0 when that list is empty.
        /// </summary>
        public string ImpulsesLastTwoText => ReturnDefault(counterPage =>
            (counterPage.LastTwoMinutesCounts.Count == 0
                ? 0
                : counterPage.LastTwoMinutesCounts[0]).ToStringDefault(2), "--");
        
        public string TimeText => ReturnDefault(counterPage => counterPage.FormattedElapsedTime,
            TimeSpan.Zero.ToStringDefault());

        /// <summary>
        /// An accuracy of exactly 0 renders as "-%". With no counter page the text is "--%".
        /// </summary>
        public string AccuracyText => ReturnDefault(counterPage =>
            (counterPage.SessionAccuracy != 0 ? counterPage.SessionAccuracy.ToStringDefault(0) : "-") + "%", "--%");

        /// <summary>
        /// Reads the counter type on each get and picks the gamma label or the alpha/beta label.
        /// </summary>
        public string UnitText => Utils.Format(Resource.ImpulsesView_UnitText,
            Type == CounterType.Gamma
                ? Resource.ImpulsesView_UnitText_Status_Gamma
                : Resource.ImpulsesView_UnitText_Status_AlphaBeta);

        public string ButtonText => State == MeasurementState.New
            ? Resource.ImpulsesView_Button_State_Start
            : Resource.ImpulsesView_Button_State_Stop;
        /// <summary>
        /// True only while the state is New or Active and the button flag is set; any other state
        /// disables the button.
        /// </summary>
        public bool ButtonActive
        {
            get => State is MeasurementState.New
                   or MeasurementState.Active
                   && _isButtonActive;
            set => this.RaiseAndSetIfChanged(ref _isButtonActive, value);
        }

        public ICommand ChangeStateCommand => _changeStateCommand;

        public ImpulsesViewModel(
            ILogger<ImpulsesViewModel> logger,
            IScheduler scheduler,
            ICounterService counterService,
            CounterTypeHolder counterTypeHolder,
            MeasurementModel measurementModel)
        {
            Logger = logger;
            TokenSource = new System.Threading.CancellationTokenSource();
            
            TypeHolder = counterTypeHolder;
            CounterService = counterService;
            Measurement = measurementModel;
            
            counterService.CounterChanged += OnCounterChanged;
     
            _changeStateCommand = ReactiveCommand.Create(ChangeState);
            _isButtonActive = true;
     
            // The token from TokenSource is passed here, so Dispose can stop this periodic
            // TimeText refresh.
            scheduler.Every(TimeSpan.FromMilliseconds(100), () => this.RaisePropertyChanged(nameof(TimeText)),
                TokenSource.Token);
        }

        /// <summary>
        /// The finalizer only logs, so tracing shows when an instance is collected.
        /// </summary>
        ~ImpulsesViewModel()
        {
            Logger.LogTrace("Deconstructing {}", GetType().Name);
        }

        private void OnCounterChanged(object? sender, Guid e)
        {
            // Updates only for changes to the counter that the measurement model has selected;
            // other counters are ignored.
            if (Measurement.Selected == e)
            {
                RaiseUpdate();
            }
        }
     
        private void ChangeState()
        {
            // The model changes state first, so ButtonText and ButtonActive read the new state
            // when they are notified.
            Measurement.ChangeState(this);
            RaiseUpdate();
        }

        private void RaiseUpdate()
        {
            // Subscribers to Updated are told before the individual property notifications go out.
            Updated?.Invoke(this, EventArgs.Empty);
            this.RaisePropertyChanged(nameof(ImpulsesAllTimeText));
            this.RaisePropertyChanged(nameof(ImpulsesLastTwoText));
            this.RaisePropertyChanged(nameof(TimeText));
            this.RaisePropertyChanged(nameof(AccuracyText));
            this.RaisePropertyChanged(nameof(ButtonText));
            this.RaisePropertyChanged(nameof(ButtonActive));
        }
     
        /// <summary>
        /// Looks the selected Guid up in the service's counters. notNull runs only when the lookup
        /// succeeds; otherwise defaultReturn is returned unchanged.
        /// </summary>
        private T ReturnDefault<T>(Func<ICounterPage, T> notNull, T defaultReturn)
        {
            return CounterService.Counters.TryGetValue(SelectedGuid, out var counterPage)
                ? notNull.Invoke(counterPage)
                : defaultReturn;
        }

        public void Dispose()
        {
            // Subscribers get one last Updated before the model is disposed.
            Updated?.Invoke(this, EventArgs.Empty);
            Logger.LogDebug("Dispose {}", GetType().Name);

            // Cancel and Dispose run only while cancellation has not been requested, so a second
            // Dispose call skips them.
            if (!TokenSource.IsCancellationRequested)
            {
                TokenSource.Cancel();
                TokenSource.Dispose();
            }
            
            CounterService.CounterChanged -= OnCounterChanged;

            Measurement.Dispose();
        }
    }
}
