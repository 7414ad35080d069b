namespace CalneVo.API;

public interface IScheduler
{
    /// <summary>
    /// Runs task every span until cancellationToken is cancelled.
    /// </summary>
    void Every(TimeSpan span, Action task, CancellationToken cancellationToken);
}
