/*
 * Gives the editor and the child player a two-way message channel built on WM_COPYDATA. IPCServer
 * is a hidden native window whose handle goes to the child. Each incoming message is copied into a
 * COPYDATASTRUCT, its dwData is read as a MessageType, and DispatchMessageFromBuffer checks its
 * size and routes it through the _messageHandlers table filled by RegisterMessageHandlers.
 * Outgoing Send methods marshal a fixed-layout struct into unmanaged memory and send it to the
 * window that last sent a message in. Until the child has sent at least one message, that target
 * handle is zero. Incoming handlers update the surface renderer, the debug console or the current
 * scene fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows;
using System.Collections.Generic;


using DrataZo.GameObjects;

namespace DrataZo.Utility
{
    public partial class GSPlayer
    {
        /// <summary>
        /// The numeric values travel in dwData in both directions, counting from Hello = 0 to
        /// SceneStartedMessage = 15. Inserting a member renumbers every member after it, so both
        /// ends must agree on the order.
        /// </summary>
        public enum MessageType
        {
            Hello,
            SetSurfaceHandle,
            SetSurfaceSize,
            MousePressEvent,
            MouseReleaseEvent,
            MouseMoveEvent,
            KeyDownEvent,
            KeyUpEvent,
            Render,
            LostFocus,
            DebugMessage,
            LuaStackMessage,
            ResetGameEvent,
            PauseGameEvent,
            ResumeGameEvent,
            SceneStartedMessage,
        };
        /// <summary>
        /// Receives a pointer into the WM_COPYDATA buffer, which stays valid only while WndProc is
        /// handling the message.
        /// </summary>
        protected delegate void MessageHandler(IntPtr data);
        /// <summary>
        /// Holds at most one handler per type, and a later assignment replaces an earlier one.
        /// Types with no entry are dropped.
        /// </summary>
        protected Dictionary<MessageType, MessageHandler> _messageHandlers = new Dictionary<MessageType, MessageHandler>();

        private const Int32 WM_COPYDATA = 0x004A;
        protected IPCServer _server;

        /// <summary>
        /// Set by the SceneStartedMessage handler and exposed through CurrentSceneKey.
        /// </summary>
        protected string _currentSceneKey;
        protected string _currentSceneName;


        protected class IPCServer : NativeWindow
        {
            protected GSPlayer _owner;
            protected IntPtr _clientWindow = IntPtr.Zero;

            public IPCServer(GSPlayer owner)
            {
                _owner = owner;
                var cp = new CreateParams();
                // Default CreateParams give a window with no visible style, used only as a message
                // target.
                CreateHandle(cp);
                // Lets WM_COPYDATA through the window's message filter, so a sender at a lower
                // integrity level can still reach this window.
                GSPlayer.ChangeWindowMessageFilterEx(Handle, WM_COPYDATA, ChangeWindowMessageFilterExAction.Allow, IntPtr.Zero);
            }

            protected override void WndProc(ref Message m)
            {
                switch (m.Msg)
                {
                    case WM_COPYDATA:
                        // For WM_COPYDATA, wParam is the sender's window handle. It is kept as the
                        // target for every later outgoing message.
                        _clientWindow = m.WParam;
                        var cds = (COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam, typeof(COPYDATASTRUCT));
                        // Dispatch runs synchronously inside WndProc, while lpData is still valid.
                        _owner.DispatchMessageFromBuffer(cds);
                        break;
                }

                base.WndProc(ref m);
            }


            /// <summary>
            /// SendMessage is synchronous, and the system copies the data for WM_COPYDATA, so both
            /// buffers can be freed right after it returns. For example, a KeyDownEvent sends
            /// cbData = 4. An empty struct such as LostFocus still marshals to 1 byte.
            /// </summary>
            public void SendMessageToClient<T>(MessageType type, T msg)
            {
                 // Do the data marshalling
                int messageSize = Marshal.SizeOf(msg);
                IntPtr msgPtr = Marshal.AllocHGlobal(messageSize);
                // fDeleteOld is false because the memory has just been allocated and holds nothing
                // to release.
                Marshal.StructureToPtr(msg, msgPtr, false);

                // Fill in the copydata struct
                var cds = new COPYDATASTRUCT()
                {
                    cbData = messageSize,
                    dwData = (UInt32)type,
                    lpData = msgPtr
                };

                // Marshal the copydata struct
                int structSize = Marshal.SizeOf(cds);
                IntPtr structPtr = Marshal.AllocHGlobal(structSize);
                Marshal.StructureToPtr(cds, structPtr, false);

                // Send the message
                GSPlayer.SendMessage(_clientWindow, (uint)WM_COPYDATA, Handle, structPtr);

                // Free memory
                Marshal.FreeHGlobal(structPtr);
                Marshal.FreeHGlobal(msgPtr);
            }
        }

        /// <summary>
        /// The values are those the Win32 ChangeWindowMessageFilterEx call takes for reset, allow
        /// and disallow.
        /// </summary>
        public enum ChangeWindowMessageFilterExAction : uint
        {
            Reset   = 0,
            Allow   = 1,
            DisAllow = 2,
        };

        /// <summary>
        /// A changeInfo of zero asks for no extended result.
        /// </summary>
        [DllImport("user32", EntryPoint = "ChangeWindowMessageFilterEx", SetLastError = true)]
        public static extern bool ChangeWindowMessageFilterEx(IntPtr hwnd,
           uint msg, ChangeWindowMessageFilterExAction action,
           IntPtr changeInfo);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Field order and sizes must match the native COPYDATASTRUCT; dwData is 32 bits here while
        /// lpData follows IntPtr width, which matches in a 32-bit process (the editor builds for
        /// x86).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct COPYDATASTRUCT
        {
            public UInt32 dwData;
            public int cbData;
            public IntPtr lpData;
        }

        struct Hello
        {
            public UInt32 version;
        }

        struct SetSurfaceHandle
        {
            /// <summary>
            /// A surface handle that SetSourceSurface takes together with its width and height.
            /// Each Render message then copies from it.
            /// </summary>
            public IntPtr value;
            public int width;
            public int height;
        };

        struct SetSurfaceSize
        {
            public float zoom;
            public int width;
            public int height;
        };

        struct KeyDownEvent
        {
            public int keyCode;
        };

        struct KeyUpEvent
        {
            public int keyCode;
        };

        struct MouseMoveEvent
        {
            public float x;
            public float y;
        };

        struct MousePressEvent
        {
            public float x;
            public float y;
        };

        struct MouseReleaseEvent
        {
            public float x;
            public float y;
        };

        struct LostFocus
        {
        };

        /// <summary>
        /// The struct has no CharSet, so it uses ANSI. The string is an inline buffer of 8192
        /// one-byte characters, read up to the first null.
        /// </summary>
        struct DebugMessage
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8192)]
            public String message;
        };

        /// <summary>
        /// The count comes first and the 8192-byte buffer follows, for 8196 bytes in all.
        /// </summary>
        struct LuaStackMessage
        {
            public int count;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8192)]
            public String stack;
        };

        struct ResetGameEvent
        {
            /// <summary>
            /// I1 makes the bool a single byte instead of the default four-byte Win32 BOOL.
            /// </summary>
            [MarshalAs(UnmanagedType.I1)]
            public bool resetProjectPath;
        };

        struct PauseGameEvent
        {
        };

        struct ResumeGameEvent
        {
        };

        struct SceneStartedMessage
        {
            /// <summary>
            /// The two inline 512-character ANSI buffers give a fixed message size of 1024 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
            public string sceneKey;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
            public string sceneName;
        };
    
        /// <summary>
        /// Gives the smallest buffer accepted for each incoming type that carries a payload. Zero
        /// means no check, so Render is accepted with any size, even with a null lpData.
        /// </summary>
        private static int ExpectedMessageSize(MessageType type)
        {
            switch (type)
            {
                case MessageType.Hello: return Marshal.SizeOf(typeof(Hello));
                case MessageType.SetSurfaceHandle: return Marshal.SizeOf(typeof(SetSurfaceHandle));
                case MessageType.DebugMessage: return Marshal.SizeOf(typeof(DebugMessage));
                case MessageType.LuaStackMessage: return Marshal.SizeOf(typeof(LuaStackMessage));
                case MessageType.SceneStartedMessage: return Marshal.SizeOf(typeof(SceneStartedMessage));
                default: return 0;
            }
        }

        private void DispatchMessageFromBuffer(COPYDATASTRUCT buffer)
        {
            // An unknown number still casts to MessageType. It then has no entry in
            // _messageHandlers and is ignored.
            var type = (MessageType)(int)buffer.dwData;

            int expectedSize = ExpectedMessageSize(type);
            // Drops short buffers before PtrToStructure could read past them. For example, a
            // 100-byte DebugMessage fails against 8192.
            if (buffer.cbData < expectedSize || (expectedSize > 0 && buffer.lpData == IntPtr.Zero))
            {
                return;
            }

            MessageHandler handler = null;
            if (_messageHandlers.TryGetValue(type, out handler))
            {
                handler(buffer.lpData);
            }
        }

        protected T UnwrapMessage<T>(IntPtr data)
        {
            // Copies the struct out of the sender's buffer, so the result stays usable after
            // WndProc returns.
            var msg = (T)Marshal.PtrToStructure(data, typeof(T));
            return msg;
        }

        protected void RegisterMessageHandlers()
        {
            _messageHandlers[MessageType.Hello] = (IntPtr data) =>
            {
                var hello = UnwrapMessage<Hello>(data);
            };

            _messageHandlers[MessageType.SetSurfaceHandle] = (IntPtr data) =>
            {
                var msg = UnwrapMessage<SetSurfaceHandle>(data);
                _surfaceRenderer.SetSourceSurface(msg.value, msg.width, msg.height);
            };

            _messageHandlers[MessageType.Render] = (IntPtr data) =>
            {
                _surfaceRenderer.CopySourceSurface();
            };

            _messageHandlers[MessageType.DebugMessage] = (IntPtr data) =>
            {
                var msg = UnwrapMessage<DebugMessage>(data);
                // A content that is not a DebugConsole makes the cast yield null, and the text is
                // dropped.
                var mw = System.Windows.Application.Current.MainWindow as Xaml.MainWindow;
                var console = mw.DebugWindow.Content as Xaml.DebugConsole;
                if (console != null)
                {
                    console.OutputTextBox.AppendText(msg.message + "\n");
                }
            };

            _messageHandlers[MessageType.LuaStackMessage] = (IntPtr data) =>
            {
                var msg = UnwrapMessage<LuaStackMessage>(data);
                var mw = System.Windows.Application.Current.MainWindow as Xaml.MainWindow;
                var console = mw.DebugWindow.Content as Xaml.DebugConsole;
                if (console != null)
                {
                    // A count of 3 with stack x is written as "(3) - x" plus a newline.
                    var outMsg = string.Format("({0}) - {1}\n", msg.count, msg.stack);
                    console.OutputTextBox.AppendText(outMsg);
                }
            };

            _messageHandlers[MessageType.SceneStartedMessage] = (IntPtr data) =>
            {
                var msg = UnwrapMessage<SceneStartedMessage>(data);
                // These values are read back by CurrentSceneKey and CurrentSceneName.
                _currentSceneKey = msg.sceneKey;
                _currentSceneName = msg.sceneName;                
            };
        }

        /// <summary>
        /// virtualKey is sent unchanged in the four-byte keyCode field.
        /// </summary>
        public void SendKeyDown(int virtualKey)
        {
            var msg = new KeyDownEvent
            {
                keyCode = virtualKey
            };

            _server.SendMessageToClient(MessageType.KeyDownEvent, msg);
        }

        public void SendKeyUp(int virtualKey)
        {
            var msg = new KeyUpEvent
            {
                keyCode = virtualKey
            };

            _server.SendMessageToClient(MessageType.KeyUpEvent, msg);
        }

        public void SendMouseMove(float x, float y)
        {
            var msg = new MouseMoveEvent
            {
                x = x,
                y = y
            };

            _server.SendMessageToClient(MessageType.MouseMoveEvent, msg);
        }


        public void SendMousePress(float x, float y)
        {
            var msg = new MousePressEvent
            {
                x = x,
                y = y
            };

            _server.SendMessageToClient(MessageType.MousePressEvent, msg);
        }

        public void SendMouseRelease(float x, float y)
        {
            var msg = new MouseReleaseEvent
            {
                x = x,
                y = y
            };

            _server.SendMessageToClient(MessageType.MouseReleaseEvent, msg);
        }


        public void SendLostFocus()
        {
            var msg = new LostFocus
            {
            };

            _server.SendMessageToClient(MessageType.LostFocus, msg);
        }

        /// <summary>
        /// Sends the zoom and pixel size as one SetSurfaceSize message.
        /// </summary>
        public void SendResolutionChange(float zoom, int width, int height)
        {
            var msg = new SetSurfaceSize
            {
                zoom = zoom,
                width = width,
                height = height
            };

            _server.SendMessageToClient(MessageType.SetSurfaceSize, msg);
        }

        public void SendResetGameEvent(bool resetProjectPath)
        {
            // Don't send it if we're going away.
            switch (this.CurrentProcessState)
            {
            // No reset goes to a child that is leaving or gone. Starting and Running pass on to
            // the send.
            case ProcessState.Stopping:
            case ProcessState.Stopped:
            case ProcessState.Crashed: return;
            }

            if (resetProjectPath) 
            {
                // Marking Stopping first makes the child's coming exit a requested one, so the
                // Exited handler sets Stopped instead of Crashed.
                this.CurrentProcessState = ProcessState.Stopping;
            }
            
            var msg = new ResetGameEvent
            {
                resetProjectPath = resetProjectPath
            };
            _server.SendMessageToClient(MessageType.ResetGameEvent, msg);
        }

        public void SendPauseGameEvent()
        {
            var msg = new PauseGameEvent
            {
            };
            _server.SendMessageToClient(MessageType.PauseGameEvent, msg);
        }

        public void SendResumeGameEvent()
        {
            var msg = new ResumeGameEvent
            {
            };
            _server.SendMessageToClient(MessageType.ResumeGameEvent, msg);
        }

        public string CurrentSceneKey
        {
            get { return _currentSceneKey; }
        }

        public string CurrentSceneName
        {
            get { return _currentSceneName; }
        }
    }
}
