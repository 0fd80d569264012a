/*
 * Runs each playback request on a thread-pool task with a new AudioProcessor. It keeps the tasks
 * in a list and ties them all to the one CancellationTokenSource made in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QrDisplayPaymentGateway.Class;

public class AudioAccess
{
    private List<Task> _runningTasks;

    private CancellationTokenSource _cancellationTokenSource;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void RunPlayAudioTask(string savePath)
    {
        // The token only stops tasks that have not started yet, because PlayAudio never reads it.
        // The source is never replaced, so after CancelAllTasks every later task is created
        // already canceled and plays nothing.
        CancellationToken cancellationToken = _cancellationTokenSource.Token;
        Task item = Task.Run(() =>
        {
            AudioProcessor audioProcessor = new AudioProcessor();
            audioProcessor.PlayAudio(savePath);
        }, cancellationToken);
        _runningTasks.Add(item);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void CancelAllTasks()
    {
        _cancellationTokenSource.Cancel();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void CleanupCompletedTasks()
    {
        // IsCompleted is also true for canceled and faulted tasks, so those are dropped as well.
        _runningTasks = _runningTasks.Where(t => !t.IsCompleted).ToList();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public AudioAccess()
    {
        cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.Lat4np3zbTgNb();
        _runningTasks = new List<Task>();
        _cancellationTokenSource = new CancellationTokenSource();
    }
}
