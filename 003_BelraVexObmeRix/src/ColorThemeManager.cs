/*
 * Keeps per-component colors loaded from the plugin's current theme and answers color lookups,
 * falling back to blue for grid links and gray otherwise. RescanColorTheme substitutes the default
 * GUID for an empty one and reloads only when the theme has changed.
 */
using System;
using System.Collections;
using System.Drawing;

namespace BelraVex.ObmeRix
{
	public class ColorThemeManager
	{
		public static ColorThemeManager Manager = new ColorThemeManager();

		public static string DefaultThemeGUID = "de3dbbcd-f642-433c-8353-8f1df4370aba";

		public string LoadedTheme { get { return LoadedThemeGuid; } }
		string LoadedThemeGuid = string.Empty;

		Hashtable ColorSelectorTable = new Hashtable();

		public ColorThemeManager() { }

		public Color? GetColorForComponent(EVBENORColorIndexes field)
		{
			if (ColorSelectorTable[field] is Color)
					return (Color)ColorSelectorTable[field];

			if (field == EVBENORColorIndexes.GridLink)
				return Color.Blue;

			return Color.Gray;
		}

		public void RescanColorTheme()
		{
			string themeGUID = ProcessingEngine.PluginInstance.GetColorThemeGUID();

			if (String.IsNullOrEmpty(themeGUID))
				themeGUID = DefaultThemeGUID;

			// LoadedThemeGuid starts empty and themeGUID is never empty here, so the first rescan
			// always loads.
			if (LoadedThemeGuid.Equals(themeGUID))
				return;

			// The GUID is stored only on success, so a failed load is tried again on the next
			// rescan.
			if (LoadTheme())
				LoadedThemeGuid = themeGUID;
		}

		bool LoadTheme()
		{
			bool loaded;

			ColorSelectorTable.Clear();

			ColorSelectorTable = ProcessingEngine.PluginInstance.GetControlColors(out loaded);

			return loaded;
		}
	}
}
