/*
 * Tests the scheduler taken from the container, checking that a periodic job keeps running while a
 * job beside it throws, and that it stops once its token is cancelled. It also tests the
 * observable dictionary's ordering and its change notifications.
 */
using CalneVo.API;
using Microsoft.Extensions.DependencyInjection;
using NucUtils;
using System.Collections.Specialized;
using Xunit;

namespace NucTests;

public class SchedulerTests
{
    [Fact]
    public async Task EveryRunsAgainUntilItsTokenIsCancelled()
    {
        using var host = TestHost.Build();
        var scheduler = host.Services.GetRequiredService<IScheduler>();
        using var tokenSource = new CancellationTokenSource();
        var runs = 0;
        var failures = 0;

        // A job that throws runs again, and the other jobs go on.
        scheduler.Every(TimeSpan.FromMilliseconds(50), () => throw new InvalidOperationException($"failure {Interlocked.Increment(ref failures)}"), tokenSource.Token);
        scheduler.Every(TimeSpan.FromMilliseconds(50), () => Interlocked.Increment(ref runs), tokenSource.Token);
        // Polls for up to 100 × 50 ms, about five seconds, until each job has run enough times.
        for (var i = 0; i < 100 && (Volatile.Read(ref runs) < 3 || Volatile.Read(ref failures) < 2); i++)
            await Task.Delay(50);
        Assert.True(Volatile.Read(ref runs) >= 3);
        Assert.True(Volatile.Read(ref failures) >= 2);

        tokenSource.Cancel();
        // Lets any run already under way finish before the count is taken.
        await Task.Delay(100);
        var afterCancel = Volatile.Read(ref runs);
        // 300 ms spans six periods of 50 ms, so any run still scheduled would show up as a higher
        // count.
        await Task.Delay(300);
        Assert.Equal(afterCancel, Volatile.Read(ref runs));
    }

    [Fact]
    public void ObservableDictionaryKeepsInsertionOrderAndRaisesPairs()
    {
        var dictionary = new ObservableDictionary<int, string>();
        var events = new List<NotifyCollectionChangedEventArgs>();
        dictionary.CollectionChanged += (_, e) => events.Add(e);

        dictionary.Add(3, "c");
        dictionary.Add(1, "a");
        dictionary.Add(2, "b");
        // The duplicate key throws, and neither it nor the second, failed Remove raises an event.
        // That leaves three adds and one remove, four events in all.
        Assert.Throws<ArgumentException>(() => dictionary.Add(1, "again"));
        Assert.True(dictionary.Remove(1));
        Assert.False(dictionary.Remove(1));

        // "c" then "b" follows the order of insertion, not the order of the keys.
        Assert.Equal(["c", "b"], dictionary.Values);
        Assert.Equal(4, events.Count);
        Assert.Equal(NotifyCollectionChangedAction.Remove, events[3].Action);
        // The remove event carries the removed key-value pair, not only the value.
        Assert.Equal(new KeyValuePair<int, string>(1, "a"), events[3].OldItems![0]);
    }
}
