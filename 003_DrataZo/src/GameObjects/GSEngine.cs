/*
 * Wraps the native GSEngine.dll. The outer class declares cdecl P/Invoke entry points for engine
 * state, projects, zipping, ADB devices, audio and crash reports. Instance owns one native state
 * plus a private temp folder. CreateInstance builds an Instance on a thread-pool thread: its
 * constructor creates a fresh folder under App.TempPath, then Recreate allocates a state and
 * initialises the engine with that folder. LoadProject and SaveSparseProject pass the held handle
 * to native code, UnloadProject swaps in a new state after unloading, and Dispose removes the
 * folder and destroys the state.
 */
using System;
using System.Runtime.InteropServices;
using DrataZo.Utility;
using System.IO;
using System.Threading.Tasks;

namespace DrataZo.GameObjects
{

    internal class GSEngine
    {
        #region LowLevel Native methods
        /// <summary>
        /// Every import below resolves its entry point from this library by name when it is first
        /// called, so the DLL only has to be loadable at that moment.
        /// </summary>
        private const string ENGINE_DLL = "GSEngine.dll";

        [DllImport(ENGINE_DLL, EntryPoint = "NewState", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GS_NewState();

        /// <summary>
        /// String arguments are marshalled as ANSI char pointers (LPStr) and the bool as a single
        /// byte (I1), so the native signature must expect char* and a 1-byte boolean.
        /// </summary>
        [DllImport(ENGINE_DLL, EntryPoint = "InitEngine", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GS_InitEngine(IntPtr state, [MarshalAs(UnmanagedType.LPStr)] string saveFilePath, [MarshalAs(UnmanagedType.I1)] bool shouldUseGlEs2, [MarshalAs(UnmanagedType.LPStr)] string networkPublicKey, [MarshalAs(UnmanagedType.LPStr)] string networkPrivateKey, [MarshalAs(UnmanagedType.LPStr)] string networkGameKey);

        [DllImport(ENGINE_DLL, EntryPoint = "DestroyState", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GS_DestroyState(IntPtr state);

        [DllImport(ENGINE_DLL, EntryPoint = "LoadProject", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GS_LoadProject(IntPtr state, [MarshalAs(UnmanagedType.LPStr)] string projectPath);

        /// <summary>
        /// Unlike LoadProject this takes no state handle; Instance.UnloadProject follows it with
        /// Recreate to obtain a fresh state.
        /// </summary>
        [DllImport(ENGINE_DLL, EntryPoint = "UnloadProject", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GS_UnloadProject();

        [DllImport(ENGINE_DLL, EntryPoint = "SaveSparseProject", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GS_SaveSparseProject(IntPtr state, [MarshalAs(UnmanagedType.LPStr)] string sparsePath);

        [DllImport(ENGINE_DLL, EntryPoint = "ZipFile", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GS_ZipFile([MarshalAs(UnmanagedType.LPStr)] string sourcePath, [MarshalAs(UnmanagedType.LPStr)] string zipFile);

        [DllImport(ENGINE_DLL, EntryPoint = "GetViewerVersion", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GS_GetViewerVersion();

        [DllImport(ENGINE_DLL, EntryPoint = "OpenGLSupported", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GS_OpenGLSupported();

        [DllImport(ENGINE_DLL, EntryPoint = "StartADBListener", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GS_StartADBListener([MarshalAs(UnmanagedType.LPStr)] string adbPath);

        [DllImport(ENGINE_DLL, EntryPoint = "StopADBListener", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GS_StopADBListener();

        /// <summary>
        /// The device list arrives as a COM SAFEARRAY of BSTRs, which the marshaller turns into a
        /// managed string array.
        /// </summary>
        [DllImport(ENGINE_DLL, EntryPoint = "GetADBDevices", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GS_GetAdbDevices([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out string[] devices);

        [DllImport(ENGINE_DLL, EntryPoint = "StartADBForwarding", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GS_StartADBForwarding([MarshalAs(UnmanagedType.LPStr)] string device);

        [DllImport(ENGINE_DLL, EntryPoint = "SendProjectToADBViewer", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool GS_SendProjectToADBViewer([MarshalAs(UnmanagedType.LPStr)] string projectFileName, [MarshalAs(UnmanagedType.LPStr)] string device);

        /// <summary>
        /// Returns a raw pointer to an ANSI string; GS_GetAdbProjectFile below converts it to a
        /// managed string.
        /// </summary>
        [DllImport(ENGINE_DLL, EntryPoint = "GetAdbProjectFile", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GS_InternalGetAdbProjectFile();

        [DllImport(ENGINE_DLL, EntryPoint = "SetAudioHwnd", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GS_SetAudioHwnd([MarshalAs(UnmanagedType.SysInt)] IntPtr hwnd);

        [DllImport(ENGINE_DLL, EntryPoint = "HandleAudioEvent", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GS_HandleAudioEvent([MarshalAs(UnmanagedType.SysInt)] IntPtr hwnd);

        [DllImport(ENGINE_DLL, EntryPoint = "PlayMusicFile", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int GS_PlayMusic(IntPtr fileName);

        [DllImport(ENGINE_DLL, EntryPoint = "StopMusicFile", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GS_StopMusic();

        [DllImport(ENGINE_DLL, EntryPoint = "SaveCrashReport", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GS_SaveCrashReport([MarshalAs(UnmanagedType.LPStr)] string reportFilename);

        /// <summary>
        /// Marshal.PtrToStringAnsi copies the native characters up to the first null into a new
        /// managed string, and returns null when the pointer is IntPtr.Zero.
        /// </summary>
        public static string GS_GetAdbProjectFile()
            { return Marshal.PtrToStringAnsi(GS_InternalGetAdbProjectFile()); }
        #endregion

        #region Convenience methods
        /// <summary>
        /// Creates a new instance of the GS engine.
        /// </summary>
        /// <remarks>
        /// This method returns a Task in order to avoid blocking the UI thread during the creation process.
        /// Once the instance is created, use it synchronously.
        /// </remarks>
        /// <returns>The created instance</returns>
        public static async Task<Instance> CreateInstance()
        {
            // Task.Run moves the directory creation and native engine initialisation done by the
            // constructor onto the thread pool; the awaiting caller resumes with the finished
            // Instance.
            return await Task.Run(() => new Instance());
        }
        #endregion

        #region Convenience classes
        public class Instance : IDisposable
        {
            #region Convenience fields & properties
            /// <summary>
            /// Absolute path of this instance's private folder, assigned in the constructor and
            /// handed to the engine as its save path.
            /// </summary>
            protected string _tempFolder;

            public string TempFolder
            {
                get { return _tempFolder; }
            }
            #endregion

            #region Native delegates
            /// <summary>
            /// Handle to the native engine state; IntPtr.Zero means none is held, and Recreate and
            /// Dispose set it back to zero after destroying it.
            /// </summary>
            protected IntPtr _state = IntPtr.Zero;
            #endregion

            #region Constructors
            internal Instance()
            {
                // generate a random folder to isolate it from other processes
                do
                {
                    // GetRandomFileName yields a random name; the loop draws again while a folder
                    // of that name already exists, so the instance never reuses an existing
                    // folder.
                    _tempFolder = Path.Combine(App.TempPath, Path.GetRandomFileName());
                }
                while (Directory.Exists(_tempFolder));

                Directory.CreateDirectory(_tempFolder);

                // create the state
                Recreate();
            }
            #endregion

            #region Convenience methods
            protected void Recreate()
            {
                // Destroying any existing state first lets this run both from the constructor,
                // where no state exists yet, and after UnloadProject, without leaving the old
                // state allocated.
                if (_state != IntPtr.Zero)
                {
                    GS_DestroyState(_state);
                    _state = IntPtr.Zero;
                }

                _state = GS_NewState();
                // The trailing backslash passes the folder as a directory path, and true is given
                // for shouldUseGlEs2.
                GS_InitEngine(_state, _tempFolder + "\\", true, "", "", "");
            }
            #endregion

            #region IDisposable
            public void Dispose()
            {
                // delete the temp folder

                if (_tempFolder != null)
                {
                    UtilityMethods.DeleteDirectory(_tempFolder, false);
                }

                // close the state

                if (_state != IntPtr.Zero)
                {
                    // Any exception from the native destroy is swallowed so Dispose does not
                    // throw; in that case _state stays non-zero and a later Dispose tries again.
                    try
                    {
                        GS_DestroyState(_state);
                        _state = IntPtr.Zero;
                    }
                    catch (Exception) { }
                }
            }
            #endregion

            #region Native pseudo-wrappers
            public void LoadProject(string path)
            {
                GS_LoadProject(_state, path);
            }

            public void SaveSparseProject(string path)
            {
                GS_SaveSparseProject(_state, path);
            }

            public void UnloadProject()
            {
                GS_UnloadProject();
                // Because the native unload takes no state, a new state is built straight away so
                // the instance is ready for the next LoadProject.
                Recreate();
            }
            #endregion
        }

        /// <summary>
        /// The members carry explicit numbers, so their integer values stay 0 and 1 even if the
        /// members are reordered.
        /// </summary>
        public enum GSAllocatorType
        {
            GSStandardAllocatorType = 0,
            GSPoolAllocatorType = 1
        }
        #endregion
    }
}
