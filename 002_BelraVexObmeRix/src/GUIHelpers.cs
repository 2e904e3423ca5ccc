/*
 * Windows Forms helpers. WaitCursor shows the wait cursor until it is disposed.
 * NativeWindowWrapper presents a raw window handle as an IWin32Window owner. ColorThemeManager is
 * a shared instance that caches the host's control colours for a theme, reloads them only when the
 * theme identifier changes, and gives fallback colours for missing entries.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace BelraVex.ObmeRix
{
    public sealed class WaitCursor : IDisposable
    {
        /// <summary>
        /// This is the cursor captured at construction. Nested instances restore cursors in reverse
        /// order when disposed.
        /// </summary>
        private Cursor m_OldCursor;

        public WaitCursor()
        {
            m_OldCursor = Cursor.Current;

            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = m_OldCursor;
        }
    }

    public class NativeWindowWrapper : IWin32Window
    {
        private IntPtr _hwnd;

        public NativeWindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    }

    /// <summary>
    /// This class supports updating the UI color theme
    /// </summary>
    public class ColorThemeManager
    {
        public static ColorThemeManager Manager = new ColorThemeManager();

        public string LoadedTheme
        {
            get { return LoadedThemeGuid; }
        }
        /// <summary>
        /// After the fallback, CurrentTheme is never empty, so the first rescan always loads a
        /// table.
        /// </summary>
        private string LoadedThemeGuid = string.Empty;
        /// <summary>
        /// Used when the host reports no theme.
        /// </summary>
        public static string DefaultThemeGUID = "de3dbbcd-f642-433c-8353-8f1df4370aba";

        /// <summary>
        /// Maps EVBENORColorIndexes keys to Color values and is replaced on each load.
        /// </summary>
        private Hashtable ColorSelectorTable = new Hashtable();


        public Nullable<Color> GetColorForComponent(EVBENORColorIndexes field)
        {
            // A missing key gives null. For example, an unmapped GridLink gives Blue, and any
            // other unmapped field gives Gray.
            Nullable<Color> ColorSelector = this.ColorSelectorTable[field] as Nullable<Color>;

            if (ColorSelector.HasValue)
            {
                return ColorSelector.Value;
            }
            else if (field == EVBENORColorIndexes.GridLink)
                return Color.Blue;
            else
                return Color.Gray;
        }

        public ColorThemeManager()
        {}

        public void RescanColorTheme()
        {
            string CurrentTheme = ProcessingEngine.PluginInstance.GetColorThemeGUID();

            if (string.IsNullOrEmpty(CurrentTheme))
                CurrentTheme = DefaultThemeGUID;
            
            if (LoadedThemeGuid.Equals(CurrentTheme)) 
                return;

            // On failure the old identifier is kept, so the next rescan tries again.
            if (LoadTheme())
                LoadedThemeGuid = CurrentTheme;
        }

        private bool LoadTheme()
        {
            bool success = false;

            this.ColorSelectorTable.Clear();
            // The table is replaced with what the host returns, even when success is false.
            this.ColorSelectorTable = ProcessingEngine.PluginInstance.GetControlColors(out success);

            return success;
        }
    }
}
