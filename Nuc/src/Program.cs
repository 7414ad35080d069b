/*
 * Starts the application as a .NET generic host. Main prepares a configuration object rooted at
 * the program's base directory, adds it to the host's configuration, and runs the host. Configure
 * registers options, console logging and the device, counter, view and view-model services, and
 * the host starts the hosted user-interface service when it runs.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.DependencyInjection;
using DalviLio.ViewModels;
using DalviLio.ViewModels.Settings;
using DalviLio.Views;
using Microsoft.Extensions.Configuration;
using CalneVo;
using CalneVo.API;
using NucSerial.API;
using NucSerial;
using NucCounter;
using Microsoft.Extensions.Logging;
using NucConfiguration;
using NucCounter.API;
using NucConfiguration.API;
using DalviLio.Models;
using System.Threading;
using DalviLio.ViewModels.Impulses;
using DalviLio.ViewModels.Impulses.Logger;
using DalviLio.ViewModels.Impulses.Tab;
using DalviLio;

namespace Nuc
{
    internal class Program
    {
        /// <summary>
        /// Marks the starting thread as a single-threaded COM apartment.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            var configuration = new NucConfiguration.Configuration(AppContext.BaseDirectory);
            configuration.SaveDefault(false);

            // Name the thread we start on
            Thread.CurrentThread.Name = "Main";

            // The generic host runs all ConfigureAppConfiguration delegates before
            // ConfigureServices, so Configure's context already holds the sources added by
            // configuration.Configure despite the call order written here.
            var root = Host.CreateDefaultBuilder()
                .ConfigureServices(Configure)
                .ConfigureAppConfiguration(configuration.Configure)
                .Build();

            // Runs until the main window is closed.
            root.Run();
        }

        internal static void Configure(HostBuilderContext ctx, IServiceCollection services)
        {
            // Binds the "App" section to AppSettings, so consumers can receive it as
            // IOptions<AppSettings>.
            var appSettings = ctx.Configuration.GetSection("App");
            services.AddOptions<AppSettings>().Bind(appSettings);

            // A second Configuration instance, separate from the one in Main; this is the instance
            // the container hands out as NucConfiguration.API.IConfiguration.
            var configuration = new NucConfiguration.Configuration(AppContext.BaseDirectory);
            configuration.SaveDefault(false);
            configuration.UseAppSettings();

            services.AddLogging(builder =>
            {
                builder.AddSimpleConsole(options =>
                {
                    options.ColorBehavior = Microsoft.Extensions.Logging.Console.LoggerColorBehavior.Enabled;
                    options.IncludeScopes = true;
                    // Timestamps print like "14:03:27.512 ", and the trailing space separates them
                    // from the rest of the line.
                    options.TimestampFormat = "HH:mm:ss.fff ";
                    options.SingleLine = true;
                }).SetMinimumLevel(LogLevel.Trace);
            });

            // Initialise our injection services for UI and logic
            services.AddSingleton<NucConfiguration.API.IConfiguration>(_ => configuration)
                .AddSingleton<IScheduler, SchedulerService>()
                .AddSingleton(TimeProvider.System)
                .AddSingleton<ISerialDevice, NucDevice>()
                .AddScoped<ICounterService, NucCounterService>()
                .AddTransient<MeasurementModel>()
                .AddTransient<CounterPage>(NucCounterPageFactory.CounterPageFactory)

                .AddScoped<CounterTypeHolder>()

                .AddHostedService<UserInterfaceService>()
                .AddSingleton<App>()

                .AddTransient<MainWindow>()
                .AddTransient<MainWindowViewModel>()
                .AddSingleton<SettingsViewModel>()
                .AddSingleton<ConnectViewModel>()
                .AddSingleton<MeasurementsViewModel>()
                .AddSingleton<CreateNewViewModel>()

                .AddScoped<GammaViewModel>()
                .AddScoped<AlphaBetaViewModel>()
                .AddScoped<LoggerListViewModel>()
                .AddTransient<ImpulsesViewModel>()
                .AddScoped<PlotViewModel>();
        }
    }

}
