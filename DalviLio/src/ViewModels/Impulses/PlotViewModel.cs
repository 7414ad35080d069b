/*
 * Draws one line per counter from its ten-second counts into an OxyPlot model. UpdatePlot rebuilds
 * the series from the counters that have at least one count, then resizes the axes and invalidates
 * the plot. It runs once at construction and again, through the UI thread, on every counter change
 * event. Points holds the data of the current series, so the axis scaling can see all of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using NucCounter.API;
using DalviLio.Assets;
using DalviLio.ViewModels.Base;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace DalviLio.ViewModels.Impulses
{
    public class PlotViewModel : ViewModelBase, IDisposable
    {
        private ILogger<PlotViewModel> Logger { get; }
        private ICounterService CounterService { get; }
        private List<List<DataPoint>> Points { get; }
        private List<Guid> SelectedGuids { get; }
        
        public PlotModel PlotModel { get; }
        
        public PlotViewModel(ILogger<PlotViewModel> logger, ICounterService counterService)
        {
            logger.LogTrace("Plot init");
            Logger = logger;
            CounterService = counterService;

            SelectedGuids = [];
            PlotModel = new PlotModel
            {
                Background = OxyColor.FromArgb(0, 0, 0, 0)
            };
            
            Points = [];
            UpdatePlot();

            counterService.CounterChanged += OnSelectedCounterChanged;
        }

        private void OnSelectedCounterChanged(object? sender, Guid e)
        {
            // Ui runs the rebuild synchronously on the Avalonia UI thread, where PlotModel is
            // changed.
            Ui(UpdatePlot);
        }

        private void UpdatePlot()
        {
            // Pages that are null or have an empty TenSecondsCount are left out, so every point
            // list is non-empty when Max runs below.
            var selected = CounterService.Counters.Values
                .Where(item => item is { TenSecondsCount.Count: > 0 })
                .ToArray();
            UpdatePlotSeries(selected);
            UpdatePlotAxes();
            PlotModel.InvalidatePlot(true);
        }

        private void UpdatePlotAxes()
        {
            // With no series, the axes from the previous update stay as they are.
            if (Points.Count <= 0)
            {
                return;
            }
            
            var points = new List<DataPoint>();
            Logger.LogTrace("Called UpdatePlotAxes Points.Count {}", points.Count);
            foreach (var item in Points)
            {
                foreach (var point in item)
                {
                    points.Add(point);
                }
            }

            var max = points.Select(point => point.Y).Max();
            // The Y axis gets headroom of half the peak: a highest point of 40 gives a Y maximum
            // of 60.
            var maxY = 3 * max / 2.0;

            PlotModel.Axes.Clear();
            // The X axis is fixed to positions 1 through 12, whatever the number of points.
            PlotModel.Axes.Add(new LinearAxis
            {
                Minimum = 1,
                Maximum = 12,
                Position = AxisPosition.Bottom,
            });
            // The Y axis starts at 0, so intervals that counted nothing stay on the plot.
            PlotModel.Axes.Add(new LinearAxis
            {
                Minimum = 0,
                Maximum = maxY,
                Position = AxisPosition.Left,
            });
        }

        private void UpdatePlotSeries(params ICounterPage[] pages)
        {
            PlotModel.Series.Clear();
            Points.Clear();
            
            foreach (var counterPage in pages)
            {
                // Each count becomes a point at its one-based index, rounded to two decimals:
                // counts 3.456 and 7 give (1, 3.46) and (2, 7).
                Points.Add(counterPage.TenSecondsCount
                    .Select((item, index) => new DataPoint(index + 1, Math.Round(item, 2)))
                    .ToList());
            }
            
            foreach (var points in Points)
            {
                PlotModel.Series.Add(new LineSeries
                {
                    ItemsSource = points,
                    Color = OxyColors.Automatic
                });
            }
        }

        public void Dispose()
        {
            Logger.LogDebug("Dispose {}", GetType().Name);
            CounterService.CounterChanged -= OnSelectedCounterChanged;
        }
    }
}
