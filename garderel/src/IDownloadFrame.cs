/*
 * While shown, a per-frame callback copies DownloadManager's progress into the bar and two texts;
 * OnShow adds it to the timer and OnHide removes it.
 */
using UnityEngine.UI;
using Util;

// A frame that shows the download progress of DownloadManager while it is shown.
public abstract class IDownloadFrame : BehaviorWrapper
{
    public abstract GuiBar progressBar { get; }
    public abstract Text progressValue { get; }
    public abstract Text wholeSize { get; }

    protected abstract void OnRetry();
    protected abstract void OnCode();

    public override void OnShow()
    {
        base.OnShow();
        TimerManager.Inst().onFrameUpdate.Add(OnProgress);
    }

    public override void OnHide()
    {
        TimerManager.Inst().onFrameUpdate.Rmv(OnProgress);
        base.OnHide();
    }

    void OnProgress()
    {
        var p = DownloadManager.Inst().progress;
        // Nothing updates until max is positive, so the texts keep their old values.
        if (p.max <= 0) return;
        progressBar.value = p.Percent();
        // Truncated, not rounded: 0.678 shows 67%.
        progressValue.text = (int)(p.Percent() * 100) + "%";
        // Divides by 2^20; a max of 3145728 shows 3.00MB.
        wholeSize.text = (p.max / 1048576f).ToString("0.00") + "MB";
    }
}
