using System.Globalization;
using NucCounter.API;
using NucUtils;

namespace DalviLio.Model;

/// <summary>
/// Модель вывод одной строки в таблицу логов.
/// </summary>
public class LoggerListItemModel
{
    /// <summary>
    /// Время начала измерения
    /// </summary>
    public string StartTime { get; }
    /// <summary>
    /// Времени прошло с начала измерения
    /// </summary>
    public string ElapsedTime { get; }
    /// <summary>
    /// регистрируемые точности измерений
    /// </summary>
    public string Accuracy { get; }
    /// <summary>
    /// Количество зарегистрированных импульсов
    /// </summary>
    public string Impulses { get; }

    /// <param name="page">
    /// Изменяемая сессия измерения
    /// </param>
    public LoggerListItemModel(ICounterPage page)
    {
        // Start time follows the user's current culture.
        this.StartTime = page.SessionStartTime.ToString(CultureInfo.CurrentCulture);
        this.ElapsedTime = page.ElapsedTime.ToStringDefault();
        // Accuracy is formatted with 0 decimals and impulses with 2.
        this.Accuracy = page.SessionAccuracy.ToStringDefault(0);
        this.Impulses = page.SessionCount.ToStringDefault(2);
    }
}
