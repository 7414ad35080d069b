/*
 * Keeps a history of snapshots for each counter and exposes it as a flat list of rows. Every
 * minute, Log appends one LoggerListItemModel per counter to that counter's list in Lines, then
 * rebuilds Rows from scratch. When the counter collection reports removed entries, their history
 * is dropped. Dispose unhooks the collection handler and cancels the one-minute timer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;
using DynamicData;
using Microsoft.Extensions.Logging;
using NucCounter.API;
using DalviLio.Model;
using DalviLio.ViewModels.Base;
using CalneVo.API;

namespace DalviLio.ViewModels.Impulses.Logger
{
    public class LoggerListViewModel : ViewModelBase, IDisposable
    {
        private ILogger<LoggerListViewModel> Logger { get; }
        private ICounterService CounterService { get; }
        private CancellationTokenSource TokenSource { get; }
        public ObservableCollection<LoggerListItemModel> Rows { get; } = [];
        /// <summary>
        /// Snapshot lists are keyed by counter id. Each list grows by one entry per tick for as
        /// long as its counter exists.
        /// </summary>
        private IDictionary<Guid, List<LoggerListItemModel>> Lines { get; }
        public LoggerListViewModel(ILogger<LoggerListViewModel> logger, ICounterService counterService, IScheduler scheduler)
        {
            logger.LogTrace("LoggerListViewModel init");
            Logger = logger;
            CounterService = counterService;
            TokenSource = new CancellationTokenSource();

            Lines = new Dictionary<Guid, List<LoggerListItemModel>>();
            
            counterService.Counters.CollectionChanged += OnCollectionChanged;
            scheduler.Every(TimeSpan.FromMinutes(1), Log, TokenSource.Token);
        }

        private void Log()
        {
            // Every counter gets a snapshot here, disposed ones included. The first tick for an id
            // creates its list.
            foreach (var (id, counterPage) in CounterService.Counters)
            {
                if (Lines.TryGetValue(id, out var rows))
                {
                    rows.Add(new LoggerListItemModel(counterPage));
                }
                else
                {
                    Lines.Add(id, [new LoggerListItemModel(counterPage)]);
                }
            }

            // Rows is cleared and refilled rather than appended to. With two counters, after three
            // ticks it holds six rows, grouped by counter in the order of the counters collection.
            Rows.Clear();
            foreach (var counterPage in CounterService.Counters.Values)
            {
                // Null or disposed pages keep their history in Lines but add no rows.
                if (counterPage == null || counterPage.Disposed)
                {
                    continue;
                }
                
                if (Lines.TryGetValue(counterPage.Id, out var rows))
                {
                    Rows.AddRange(rows);
                }
            }
        }

        private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs? e)
        {
            // Only Remove notifications are handled, and history is released only for items shaped
            // as KeyValuePair<Guid, ICounterPage>.
            if (e is { OldItems: not null, Action: NotifyCollectionChangedAction.Remove })
            {
                foreach (var old in e.OldItems)
                {
                    if (old is KeyValuePair<Guid, ICounterPage>(var id, _))
                    {
                        Lines.Remove(id);
                    }
                }
            }
        }

        public void Dispose()
        {
            Logger.LogDebug("Dispose {}", GetType().Name);
            CounterService.Counters.CollectionChanged -= OnCollectionChanged;
            TokenSource.Cancel();
            TokenSource.Dispose();
        }
    }
}
