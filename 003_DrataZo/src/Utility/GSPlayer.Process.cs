/*
 * Runs the external player as a child process and tracks its lifecycle in a single state value
 * that the rest of the editor watches. The constructor sets the child up with redirected standard
 * streams and no window. Its Exited handler decides whether an exit was asked for (Stopped) or not
 * (Crashed). Every state change goes through the semaphore-guarded CurrentProcessState setter,
 * which posts ProcessStateChange to the UI thread. StartApp always awaits Kill first, clears the
 * last frame, builds the command line and then starts the reused Process object. Kill marks
 * Stopping so the Exited handler treats the exit as requested, then closes or kills the child and
 * polls until the state is Stopped.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using System.Runtime.CompilerServices;

using DrataZo.GameObjects;

namespace DrataZo.Utility
{
    public partial class GSPlayer
    {
        /// <summary>
        /// Read and written only through CurrentProcessState, so every access is guarded by
        /// _processStateMutex.
        /// </summary>
        private ProcessState _processState = ProcessState.Stopped;
        /// <summary>
        /// A semaphore with a count of one, used as a mutex. It is taken inside lock(_process) by
        /// the Exited handler and Kill, always in that order.
        /// </summary>
        private SemaphoreSlim _processStateMutex = new SemaphoreSlim(1);
        /// <summary>
        /// Returned as ImageSource and fed by the SetSurfaceHandle and Render message handlers,
        /// which set the child's surface and copy each frame.
        /// </summary>
        private SurfaceRenderHelper _surfaceRenderer = new SurfaceRenderHelper();

        /// <summary>
        /// One Process object is reused for every run. StartApp calls Close and Start on it again
        /// instead of creating a new one.
        /// </summary>
        protected Process _process;
        protected ProcessStartInfo _processStartInfo;

        public delegate void ProcessStateChangeHandler(GSPlayer sender, ProcessState state);
        /// <summary>
        /// Raised on the UI thread through UIThread.Execute, and only when the state actually
        /// changes.
        /// </summary>
        public event ProcessStateChangeHandler ProcessStateChange;

        public enum ProcessState
        {
            Starting,
            Running,
            Stopping,
            Stopped,
            Crashed
        };

        public GSPlayer()
        {
            _processStartInfo = new ProcessStartInfo();
            _processStartInfo.WorkingDirectory = Directory.GetCurrentDirectory();
            // Redirecting the streams needs UseShellExecute false. StartApp reads stdout and
            // stderr asynchronously and the handlers below echo each line to the console.
            _processStartInfo.RedirectStandardInput = true;
            _processStartInfo.RedirectStandardOutput = true;
            _processStartInfo.RedirectStandardError = true;
            _processStartInfo.CreateNoWindow = true;
            _processStartInfo.UseShellExecute = false;

            _process = new Process();
            _process.StartInfo = _processStartInfo;
            // Without this the Exited event never fires, and Kill's wait loop would never see
            // Stopped.
            _process.EnableRaisingEvents = true;

            _process.Exited += (object sender, EventArgs e) =>
            {
                try
                {
                    // Either call can throw if asynchronous reading was never begun or was already
                    // cancelled by Kill, so failures are only logged.
                    _process.CancelErrorRead();
                    _process.CancelOutputRead();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("GSPlayer: Error canceling child output capture.");
                    Console.WriteLine(ex);
                }

                // An exit that was not asked for is a crash. Kill reads and sets the state under
                // the same lock, so neither overwrites the other's change.
                lock (_process)
                {
                    if (this.CurrentProcessState == ProcessState.Stopping)
                    {
                        this.CurrentProcessState = ProcessState.Stopped;
                    }
                    else
                    {
                        this.CurrentProcessState = ProcessState.Crashed;
                    }
                }
            };

            _process.OutputDataReceived += (object sender, DataReceivedEventArgs e) =>
            {
                // At the end of the stream e.Data is null, so a final empty line is printed.
                Console.WriteLine("(stdout) GSPlayer: {0}", e.Data);
            };

            _process.ErrorDataReceived += (object sender, DataReceivedEventArgs e) =>
            {
                Console.WriteLine("(stderr) GSPlayer: {0}", e.Data);
            };

            // The server's window handle is passed to the child on its command line so the child
            // can send WM_COPYDATA messages back.
            _server = new IPCServer(this);
            RegisterMessageHandlers();
        }

        public ProcessState CurrentProcessState
        {
            protected set
            {
                _processStateMutex.Wait();

                try
                {
                    // Setting the same value again is ignored. For example, Stopped to Stopped
                    // neither logs nor raises the event.
                    if(_processState != value)
                    {
                        Console.WriteLine("GSPlayer CurrentProcessState {0} to {1}",  _processState, value);
                        _processState = value;

                        Action updateLambda = () => 
                        { 
                            var handler = ProcessStateChange;

                            if (handler != null)
                                handler(this, value);
                        };

                        // The event is fired and forgotten, so the setter does not wait for the UI
                        // thread. Handlers receive the value that was set here, even if the state
                        // has changed again by the time they run.
                        UIThread.Execute(updateLambda).Forget();
                    }
                }
                finally
                {
                    _processStateMutex.Release();
                }
            }
            get
            {
                ProcessState p;

                // The getter takes the same semaphore, so it never reads a state while a change is
                // in the middle of being logged.
                _processStateMutex.Wait();
                p = _processState;
                _processStateMutex.Release();

                return p;
            }
        }

        public ImageSource ImageSource
        {
            // The render helper is itself the ImageSource, so bindings follow its frames directly.
            get { return _surfaceRenderer; }
        }

        public BitmapSource TakeScreenshot()
        {
            return _surfaceRenderer.TakeScreenshot();
        }

        public async Task Clear()
        {
            await _surfaceRenderer.Clear();
        }

        /// <summary>
        /// Quotes one argument so a child that splits its command line the usual Windows way gets
        /// it back unchanged: backslashes are literal unless they come before a quote. A null value
        /// becomes empty.
        /// </summary>
        private static string QuoteArgument(string value, bool alwaysQuote)
        {
            if (value == null) value = "";
            // With alwaysQuote false, a value with no space, tab or quote is returned as is. For
            // example, abc stays abc.
            if (!alwaysQuote && value.IndexOfAny(new[] { ' ', '\t', '"' }) < 0) return value;

            var sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char ch in value)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }
                // The backslashes before a quote are doubled and one more escapes the quote. For
                // a\"b this appends three backslashes and the quote, giving "a\\\"b".
                if (ch == '"') sb.Append('\\', backslashes * 2 + 1);
                else sb.Append('\\', backslashes);
                backslashes = 0;
                sb.Append(ch);
            }
            // Trailing backslashes are doubled so the closing quote is not escaped. C:\dir\
            // becomes "C:\dir\\".
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        public async Task StartApp(string projectPath, Scene initialScene)
        {
            // The body runs on the thread pool, so Kill's polling loop does not block the caller's
            // thread.
            await Task.Run(async () => {
                // Kill the old process, which will set the process state to Stopped.
                await this.Kill();

                // Clear the last frame rendered
                await _surfaceRenderer.Clear();

                string userEmail = "";

                if (!string.IsNullOrEmpty(User.Instance.EmailAddress))
                {
                    userEmail = User.Instance.EmailAddress;
                }

                _processStartInfo.FileName = "GSPlayer.exe";
                // The engine path is wrapped in plain quotes, while the email and project path go
                // through QuoteArgument. _server.Handle is written as a number for the child to
                // reply to.
                _processStartInfo.Arguments = string.Format("--engine \"{0}\" --embed {1} --email {2} --scene {3} {4}",
                    App.LuaEnginePath,
                    _server.Handle,
                    QuoteArgument(userEmail, false),
                    initialScene.Id,
                    QuoteArgument(projectPath, true));

                // Update CurrentProcessState then start the new process. It is set only once the
                // arguments are built, so a missing scene throws to the caller with the state still
                // Stopped.
                this.CurrentProcessState = ProcessState.Starting;

                try
                {
                    // Close frees what the previous run held, so Start can be called on the same
                    // object. Refresh drops cached process information.
                    _process.Close();
                    _process.Refresh();
                    // Running is set only when Start reports a new process. Without one no Exited
                    // event will come, so the state goes back to Stopped and the next start's Kill
                    // does not wait for it.
                    this.CurrentProcessState = _process.Start() ? ProcessState.Running : ProcessState.Stopped;
                    // The read loops start only after Start. A failure here is logged and leaves
                    // the child running.
                    try
                    {
                        _process.BeginErrorReadLine();
                        _process.BeginOutputReadLine();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("GSPlayer: Error capturing child output.");
                        Console.WriteLine(ex);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("GSPlayer: Error starting process.");
                    Console.WriteLine(ex);
                    // Any start failure, such as a missing executable, leaves the state at
                    // Stopped, so the next StartApp's Kill skips shutdown.
                    this.CurrentProcessState = ProcessState.Stopped;
                }
            });
        }

        /// <summary>
        /// Brings the child to Stopped and returns only once it is there. When the state is already
        /// Stopped it does nothing.
        /// </summary>
        public async Task Kill()
        {
            await Task.Run(async () => {

                ProcessState state;

                // Read and set under the Exited handler's lock, so an exit between the two is not
                // overwritten with Stopping.
                lock (_process)
                {
                    state = this.CurrentProcessState;

                    // Tell the Exited handler that we're stopping the process
                    if (state != ProcessState.Stopped)
                    {
                        // Starting, Running and Crashed all become Stopping here. The Exited
                        // handler then turns the exit into Stopped instead of Crashed.
                        this.CurrentProcessState = ProcessState.Stopping;
                    }
                }
                
                // A stopped application needs no shutting down
                if (state != ProcessState.Stopped)
                {
                    try
                    {
                        _process.CancelErrorRead();
                        _process.CancelOutputRead();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("GSPlayer: Error canceling child output capture.");
                        Console.WriteLine(ex);
                    }

                    try
                    {
                        // CloseMainWindow returns false when the child has no main window or the
                        // close request cannot be sent, and then the process is killed.
                        if (!_process.CloseMainWindow())
                        {
                            _process.Kill();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("GSPlayer: Error killing child process.");
                        Console.WriteLine(ex);
                    }

                    // A crashed child has already raised its one Exited event, so nothing else
                    // would set Stopped. Without this line the loop below would never end.
                    if (state == ProcessState.Crashed)
                    {
                        // Ensure crashed process is dead
                        try
                        {
                            _process.Kill();
                        }
                        catch
                        {
                            // Even app crashes can't stop me. 
                        }
                        this.CurrentProcessState = ProcessState.Stopped;
                    }

                    // Wait for the ProcessExited event. This means the process is successfully dead and the state is Stopped
                    while (this.CurrentProcessState != ProcessState.Stopped)
                    {
                        await Task.Delay(100);
                    }
                }
            });
        }
    }
}
