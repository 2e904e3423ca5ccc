/*
 * Names the color slots for the tool window's grid, toolbar, search field, property grid and
 * menus. Values run implicitly from 0 (GridHeaderBackground) to 30 (MenuMouseOverColor2), so
 * inserting a member renumbers every member after it.
 */
namespace BelraVex.ObmeRix
{
    public enum EVBENORColorIndexes
    {
        GridHeaderBackground,
        GridHeaderText,
		GridBackground,
        GridText,
		GridLink,
        ToolStripPressedButtonBackground,
        ToolStripPressedButtonText,
        ToolStripPressedButtonBorder,
        ToolStripUnPressedButtonText,
        ToolStripBackgroundGradientBegin,
        ToolStripBackgroundGradientMiddle,
        ToolStripBackgroundGradientEnd,
        ToolStripSeparatorHighlight,
        ToolStripSeparatorBackground,
		SearchFieldUnfocusedBackground,
		SearchFieldBackground,
		SearchFieldText,
        ToolWindowBackgroundCommon,
        PropertyGridBorder,
        PropertyGridTextBold,
        PropertyGridText,
        PropertyComboBoxBackground,
        PropertyComboBoxText,

        /// <summary>
        /// Menu slots begin here, at value 23.
        /// </summary>
        MenuBackgroundGradientBegin,
        MenuBackgroundGradientEnd,
        MenuSubmenuGlyph,
        MenuSeparatorBackground,
        MenuText,
        MenuMouseOverColorMain,
        MenuMouseOverColor1,
        MenuMouseOverColor2,
    }
}
