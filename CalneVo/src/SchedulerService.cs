/*
 * Runs registered actions repeatedly on a fixed interval from one background thread. Every adds a
 * job under the shared lock and starts the loop thread on first use. The loop then polls the job
 * list about every 10 ms, drops jobs whose token is cancelled, and runs each due job, waiting for
 * all of them before the next pass. Each job decides whether it is due from its interval, its
 * creation time and its last run, and records the run time afterwards.
 */
using Microsoft.Extensions.Logging;
using CalneVo.API;
using MibetecUtils;

namespace CalneVo;

public class SchedulerService : IScheduler
{
    private ILogger<SchedulerService> Logger { get; }
    /// <summary>
    /// Guards the job list for both the loop's scan and Every's add-and-start, so a registration
    /// never lands in the middle of a pass.
    /// </summary>
    private readonly object _lock = new object();
    
    private IList<SchedulersTask> Tasks { get; }
    private Thread EventLoop { get; }
    private CancellationTokenSource CancellationTokenSource { get; }

    public SchedulerService(ILogger<SchedulerService> logger)
    {
        Logger = logger;
        Tasks = new SynchronizedCollection<SchedulersTask>();
        CancellationTokenSource = new CancellationTokenSource();
        // A background thread does not keep the process alive. The cancellation token is passed in
        // as the start argument and cast back here.
        EventLoop = new Thread(s => { Loop((CancellationToken)s); })
        {
            IsBackground = true
        };
    }

    private void Loop(CancellationToken t)
    {
        while (!t.IsCancellationRequested)
        {
            List<Task> taskList = new List<Task>();

            lock (_lock)
            {
                for (var i = 0; i < Tasks.Count; i++)
                {
                    if (Tasks.TryGet(i, out SchedulersTask schedulersTask))
                    {
                        if (schedulersTask.Token.IsCancellationRequested)
                        {
                            // Decrementing i keeps the next job, which shifts into this slot, from
                            // being skipped.
                            Tasks.RemoveAt(i--);
                            continue;
                        }

                        if (schedulersTask.IsNeedRun)
                            taskList.Add(schedulersTask.Run(Logger));
                    }
                }
            }

            if (taskList.Count > 0)
                Task.WaitAll(taskList.ToArray());

            // This sleep sets how often due status is checked, so sub-second intervals are kept
            // only to about this grain plus the time a pass takes.
            Thread.Sleep(10);
        }
    }

    public void Every(TimeSpan span, Action task, CancellationToken cancellationToken)
    {
        // Label that appears in the error log when this job's action throws.
        const string unknown = "<Unknown>";
        lock (_lock)
        {
            Tasks.Add(new SchedulersTask(span, task, cancellationToken, unknown));

            // A thread can be started only once, so later registrations just join the running
            // loop; the check is under the lock so that two first registrations start it once.
            if (Tasks.Count > 0 && !EventLoop.IsAlive)
                EventLoop.Start(CancellationTokenSource.Token);
        }

        Logger.LogDebug("New task added");
    }

    private class SchedulersTask
    {
        private DateTime StartTime { get; }
        private DateTime LastRun { get; set; }
        private TimeSpan Interval { get; }
        private Action Action { get; }
        private readonly object _lock = new object();

        public CancellationToken Token { get; }
        public string Debug { get; }

        public SchedulersTask(TimeSpan span, Action action, CancellationToken token, string debug)
        {
            Interval = span;
            Action = action;
            Token = token;
            // Both times start at creation, so the first run comes no sooner than one interval
            // later.
            LastRun = DateTime.Now;
            StartTime = DateTime.Now;
            Debug = debug;
        }

        public bool IsNeedRun
        {
            get
            {
                lock (_lock)
                {
                    if (Token.IsCancellationRequested)
                        return false;

                    // A zero interval never runs, and the job stays listed until its token is
                    // cancelled.
                    if (Interval == TimeSpan.Zero)
                        return false;
                    // Below one second, a job is due once more than one interval has passed since
                    // its last run. For example, a 200 ms job runs on the first poll after 200 ms.
                    if (Interval.TotalSeconds < 1)
                    {
                        return DateTime.Now - LastRun > Interval;
                    }

                    long startMilliseconds = ((DateTimeOffset)StartTime).ToUnixTimeMilliseconds();
                    // Whole seconds since creation, truncated by integer division.
                    long elapsedSeconds = (DateTimeOffset.Now.ToUnixTimeMilliseconds() - startMilliseconds) / 1000L;
                    // Longer intervals are also aligned to creation time. With a 5 s interval,
                    // elapsed 10 passes (10 % 5 = 0) but 12 does not, so the job is due only
                    // during seconds that are multiples of the interval and more than 5 s after
                    // its last run.
                    if (elapsedSeconds % Interval.TotalSeconds != 0)
                        return false;

                    return DateTime.Now - LastRun > Interval;
                }
            }
        }

        public async Task Run(ILogger<SchedulerService> logger)
        {
            lock (_lock)
            {
                // Due status is checked again under this task's lock. The action runs
                // synchronously before Run returns, so the task it returns is already complete. An
                // action that throws is logged and runs again at its next interval, so the loop and
                // the other jobs go on.
                if (IsNeedRun)
                {
                    try
                    {
                        Action();
                    }
                    catch (Exception e)
                    {
                        logger.LogError(e, "Scheduled task {} failed", Debug);
                    }
                    // Set after the action even when it threw, so the next interval is measured
                    // from when this run finished.
                    LastRun = DateTime.Now;
                }
            }
        }
    }
}
