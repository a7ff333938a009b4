/*
 * Declares the preview control's event handler signatures, two fixed-layout geometry structs and a
 * cursor-shape enum, with no logic or shared state. The delegates carry either a double volume, a
 * bool flag or nothing. So callers depend on the shapes and member orders alone.
 */
namespace QuameDex {
  using System.Runtime.InteropServices;

  /// <summary>
  /// Delegate and structure types of the preview control's events, built once in the QuameDex
  /// interop assembly.
  /// </summary>
  public delegate void IPelriRexEvents_audioInstanceVolumeChangedEventHandler([In] double p_volume);

  public delegate void IPelriRexEvents_masterMusicVolumeChangedEventHandler([In] double p_volume);

  public delegate void IPelriRexEvents_masterSoundVolumeChangedEventHandler([In] double p_volume);

  public delegate void IPelriRexEvents_pauseAllAudioInstancesChangedEventHandler();

  public delegate void IPelriRexEvents_pauseAudioInstanceChangedEventHandler();

  public delegate void IPelriRexEvents_playAudioInstanceChangedEventHandler();

  public delegate void IPelriRexEvents_replayAudioInstanceChangedEventHandler();

  public delegate void IPelriRexEvents_resumeAllAudioInstancesChangedEventHandler();

  public delegate void IPelriRexEvents_resumeAudioInstanceChangedEventHandler();

  public delegate void IPelriRexEvents_stopAllAudioInstancesChangedEventHandler();

  public delegate void IPelriRexEvents_stopAudioInstanceChangedEventHandler();

  /// <summary>
  /// Of the no-volume handlers, only this one passes a value, a bool flag.
  /// </summary>
  public delegate void IPelriRexEvents_timerStoppedChangedEventHandler([In] bool p_flag);

  /// <summary>
  /// Sequential layout with Pack = 4 keeps the four ints in declared order, 16 bytes in all, so
  /// reordering fields changes the memory layout seen through interop.
  /// </summary>
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
  [Guid("34030F30-E359-4FE6-AB82-39766F5D91EE")]
  public struct QRect {
    public int left;
    public int top;
    public int right;
    public int bottom;
  }

  /// <summary>
  /// Same layout rule as QRect: two ints, 8 bytes, x before y.
  /// </summary>
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
  [Guid("3BE838A3-3FAC-BFC4-4C6C-37C44D030252")]
  public struct QPoint {
    public int x;
    public int y;
  }

  /// <summary>
  /// Members take implicit values from 0 (ArrowCursor) to 16 (BusyCursor), so inserting one
  /// mid-list shifts every later value.
  /// </summary>
  public enum MousePointer {
    ArrowCursor,
    UpArrowCursor,
    CrossCursor,
    WaitCursor,
    IBeamCursor,
    SizeVerCursor,
    SizeHorCursor,
    SizeBDiagCursor,
    SizeFDiagCursor,
    SizeAllCursor,
    BlankCursor,
    SplitVCursor,
    SplitHCursor,
    PointingHandCursor,
    ForbiddenCursor,
    WhatsThisCursor,
    BusyCursor
  }
}
