// Stand-in for the phone platform: touch, keys and timers of Silverlight for Windows Phone
// (System.Windows.Input, System.Windows.Threading).
namespace System.Windows.Input
{
    public class KeyEventArgs : RoutedEventArgs
    {
        public int PlatformKeyCode { get; internal set; }
        public bool Handled { get; set; }
    }
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    /// <summary>A touch: the stand-in does no layout, so its position is the same for every element.</summary>
    public class MouseEventArgs : RoutedEventArgs
    {
        internal Point Position;
        public Point GetPosition(UIElement relativeTo) => Position;
    }

    public class MouseButtonEventArgs : MouseEventArgs { }
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class ManipulationDelta
    {
        public Point Translation { get; internal set; }
    }

    public class ManipulationDeltaEventArgs : RoutedEventArgs
    {
        public ManipulationDelta CumulativeManipulation { get; internal set; }
    }

    public class ManipulationVelocities
    {
        public Point LinearVelocity { get; internal set; }
    }

    public class ManipulationCompletedEventArgs : RoutedEventArgs
    {
        public bool IsInertial { get; internal set; }
        public ManipulationVelocities FinalVelocities { get; internal set; }
    }
}

namespace System.Windows.Threading
{
    /// <summary>A timer that never ticks: nothing the app needs waits on it.</summary>
    public class DispatcherTimer
    {
        public TimeSpan Interval { get; set; }
#pragma warning disable CS0067
        public event EventHandler Tick;
#pragma warning restore CS0067
        public void Start() { }
        public void Stop() { }
    }
}
