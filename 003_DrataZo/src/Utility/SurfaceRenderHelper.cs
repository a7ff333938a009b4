/*
 * Shows a natively rendered Direct3D 9 surface in WPF. The constructor creates a native
 * RenderHelper scene, and SetSourceSurface feeds it a texture handle. Each rendered surface
 * becomes the back buffer of the D3DImage base. CopySourceSurface renders again, TakeScreenshot
 * copies the buffer, Clear installs a cleared surface, and Dispose destroys the scene.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows;

namespace DrataZo.Utility
{
    /// <summary>
    /// A wrapper around a D3DImage that renders a source surface
    /// </summary>
    public class SurfaceRenderHelper : D3DImage, IDisposable
    {        
        /// <summary>
        /// P/Invoke bindings into RenderHelper.dll using stdcall; every call after SceneCreate
        /// takes the scene id as its first argument.
        /// </summary>
        private static class RenderHelper
        {
            [DllImport("RenderHelper.dll", CallingConvention = CallingConvention.StdCall)]
            public static extern int SceneCreate();

            [DllImport("RenderHelper.dll", CallingConvention = CallingConvention.StdCall)]
            public static extern bool SceneDestroy(int scene);

            [DllImport("RenderHelper.dll", CallingConvention = CallingConvention.StdCall)]
            public static extern IntPtr SceneSetSourceTexture(int scene, IntPtr handle, int width, int height);

            [DllImport("RenderHelper.dll", CallingConvention = CallingConvention.StdCall)]
            public static extern IntPtr SceneGetBackBuffer(int scene);

            [DllImport("RenderHelper.dll", CallingConvention = CallingConvention.StdCall)]
            public static extern IntPtr SceneRender(int scene);

            [DllImport("RenderHelper.dll", CallingConvention = CallingConvention.StdCall)]
            public static extern IntPtr SceneClear(int scene);
        }

        /// <summary>
        /// Native scene id; Dispose resets it to 0, which also blocks a second SceneDestroy.
        /// </summary>
        private int _scene;

        public SurfaceRenderHelper()
        {
            _scene = RenderHelper.SceneCreate();
        }

        private int _sourceSurfaceWidth;

        private int _sourceSurfaceHeight;

        private IntPtr _sourceSurfaceHandle = IntPtr.Zero;
        /// <summary>
        /// Set the handle to the source surface
        /// </summary>
        public void SetSourceSurface(IntPtr handle, int width, int height)
        {
            _sourceSurfaceHandle = handle;
            _sourceSurfaceWidth = width;
            _sourceSurfaceHeight = height;
            
            // D3DImage accepts SetBackBuffer and AddDirtyRect only while locked, so both calls sit
            // between Lock and Unlock.
            Lock();
            RenderHelper.SceneSetSourceTexture(_scene, handle, width, height);
            var backSurface = RenderHelper.SceneRender(_scene);
            // The true argument lets WPF use software fallback when hardware rendering is
            // unavailable.
            SetBackBuffer(D3DResourceType.IDirect3DSurface9, backSurface, true);
            Unlock();
        }

        /// <summary>
        /// Renders the scene again and publishes the new surface; unlike SetSourceSurface, it also
        /// marks the image dirty.
        /// </summary>
        public void CopySourceSurface()
        {
            Lock();
            var backSurface = RenderHelper.SceneRender(_scene);
            SetBackBuffer(D3DResourceType.IDirect3DSurface9, backSurface, true);
            if (backSurface != IntPtr.Zero) // only dirty if there is a valid backSurface
                AddDirtyRect(new Int32Rect(0, 0, (int)this.Width, (int)this.Height));
            Unlock();
        }

        /// <summary>
        /// Copies the current back buffer into a BitmapSource; the finally block unlocks even if
        /// the copy throws.
        /// </summary>
        public BitmapSource TakeScreenshot()
        {
            Lock();
            try
            {
                return this.CopyBackBuffer();
            }
            finally
            {
                Unlock();
            }
        }

        public async Task Clear()
        {
            // D3DImage is bound to its thread, so the locked work runs through UIThread.Execute,
            // which Clear awaits.
            await UIThread.Execute(() => {
                // Exceptions from the native clear or the base calls are swallowed, and the
                // finally block still unlocks.
                try
                {
                    Lock();

                    var backSurface = RenderHelper.SceneClear(_scene);
                    SetBackBuffer(D3DResourceType.IDirect3DSurface9, backSurface, true);
                    if (backSurface != IntPtr.Zero)
                        AddDirtyRect(new Int32Rect(0, 0, (int)this.Width, (int)this.Height));
                }
                catch (Exception)
                {
                }
                finally
                {
                    Unlock();
                }
            });
        }

        /// <summary>
        /// Destroys the native scene once; later calls find 0 and do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_scene != 0)
            {
                RenderHelper.SceneDestroy(_scene);
                _scene = 0;
            }
        }
    }
}
