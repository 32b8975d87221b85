/*
 * Shows the remaining VIP time, counting down once a second on the UI dispatcher. Each new
 * duration from the user state becomes an absolute end time. Every tick formats the gap between
 * that end and now, or shows the placeholder when there is no gap left.
 */
using Avalonia.Threading;
using IxmeZa.Core.Managers;
using ReactiveUI;

namespace IxmeZa.Desktop.ViewModels;

public class VipDurationCounterViewModel : ViewModelBase
{
    private readonly DispatcherTimer _timer;
    private DateTimeOffset? _vipEnd;
    private string _remainingVipTime;

    public VipDurationCounterViewModel(IStateManager stateManager)
    {
        VipTimePlaceholder = Translate("VipTimePlaceholder_Text");
        _remainingVipTime = VipTimePlaceholder;
        stateManager.UserState.WhenAnyValue(state => state.RemainingVipDuration).Subscribe(duration =>
        {
            // Storing an end instant instead of a duration lets the display count down without new
            // data; a null or non-VIP duration clears it.
            _vipEnd = duration is { IsVip: true } ? DateTimeOffset.UtcNow + duration.Remaining : null;
            Tick();
        });
        // DispatcherTimer fires on the UI thread, so the callback can set the bound property
        // directly.
        _timer = new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Background, (_, _) => Tick());
        _timer.Start();
    }

    public string VipTimePlaceholder { get; }

    public string RemainingVipTime
    {
        get => _remainingVipTime;
        private set => this.RaiseAndSetIfChanged(ref _remainingVipTime, value);
    }

    private void Tick()
    {
        // A null end gives a null difference, and null > Zero is false, so the placeholder shows;
        // a passed end does the same.
        var left = _vipEnd - DateTimeOffset.UtcNow;
        // {0} receives the whole days and {1} the full TimeSpan; for example, 2 days 3 hours gives
        // 2 and 2.03:00:00.
        RemainingVipTime = left > TimeSpan.Zero ? string.Format(Translate("VipRemainingTime_Text"), left.Value.Days, left.Value) : VipTimePlaceholder;
    }
}
