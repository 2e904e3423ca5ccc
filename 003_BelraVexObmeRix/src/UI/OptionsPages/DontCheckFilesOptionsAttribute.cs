/*
 * Marks a mask list of the "Don't Check Files" page: whether it holds file names or folder paths,
 * and whether its rows get the button that browses for a folder.
 */
using System;
using System.Windows;

namespace BelraVex.ObmeRix.UI.OptionsPages
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DontCheckFilesOptionsAttribute : Attribute
    {
        public enum TypeData
        {
            FileName,
            Path
        }

        public DontCheckFilesOptionsAttribute(bool showButtonExplorer, TypeData typeData)
        {
            VisibilityButtonExplorer = showButtonExplorer ? Visibility.Visible : Visibility.Collapsed;
            TypeDataProperty = typeData;
        }

        public Visibility VisibilityButtonExplorer { get; private set; }

        public TypeData TypeDataProperty { get; private set; }
    }
}
