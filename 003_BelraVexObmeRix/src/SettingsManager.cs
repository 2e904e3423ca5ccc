/*
 * Keeps one process-wide settings object. The static Instance is built when the type is first
 * used: it reads the licence info, loads the per-user Settings.xml and writes it straight back.
 * Every load and save goes through SyncSettingsUpdate, which passes the work to
 * EnvironmentUtils.ExecuteSynchronousOperationThroughMutex with a key made from the lower-cased
 * file path, so operations on the same file share one key. Loading deserializes the file and then
 * upgrades older settings step by step. Saving to the default location also regenerates the
 * licence file beside it. Import and the resets replace settings but keep the user name and serial
 * number, then save to the default file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Microsoft.VisualStudio.Shell;
using System.Text;
using BelraVex.ObmeRix.CommonTypes;
using System.Xml.Serialization;

namespace BelraVex.ObmeRix
{
    public class SettingsManager
    {
        /// <summary>
        /// A failure in its Reload is reported through Utility.ProcessInternalError and does not
        /// stop the settings from loading.
        /// </summary>
        public readonly LicenseInfo LicenseInfo;

        /// <summary>
        /// Replaced as a whole object by load, import and reset, so a caller holding an earlier
        /// reference keeps the old values.
        /// </summary>
        public ApplicationSettings Settings;

        /// <summary>
        /// Folder that holds Settings.xml and the licence file; set in the constructor.
        /// </summary>
        public string SettingsStorageRoot;

        private const string ConfigFilter = "Configuration files (*.xml)|*.xml";
        private readonly String _fullFileName;
        /// <summary>
        /// If creating it throws FileNotFoundException, it stays null: loading the default file
        /// then falls back to defaults, and saving reports an internal error.
        /// </summary>
        private XmlSerializer Serializer;

        public String FileName
        {
            get
            {
                return _fullFileName; 
            }
        }

        private SettingsManager()
        {
            //Reading the product ID from the EVBENOR-Studio.lic
            LicenseInfo = new LicenseInfo();

            try
            {
                LicenseInfo.Reload();
            }
            catch (Exception e)
            {
                Utility.ProcessInternalError(e);
            }

            //Defining the path to the settings file location
            String roamingFolder = EnvironmentUtils.GetCurrentUserEVBENORDataFolder();

            // SaveToFile derives the licence path by replacing Settings.xml in this path, so the
            // two names must stay in step.
            _fullFileName = roamingFolder + Path.DirectorySeparatorChar + "Settings.xml";

            // The folder has to exist before the first save, because opening a FileStream in a
            // missing folder throws.
            if (!Directory.Exists(roamingFolder))
            {
                Directory.CreateDirectory(roamingFolder);
            }

            //Loading Settings
            SettingsStorageRoot = roamingFolder;

            try
            {
                Serializer = new System.Xml.Serialization.XmlSerializer(typeof(ApplicationSettings));
            }
            catch (System.IO.FileNotFoundException)
            {
            } 

            // Load must come first: it always leaves a non-null Settings (defaults if the file is
            // missing or unreadable), and Save then writes that object, including any upgraded
            // version.
            Load(string.Empty);

            //If the file does not exist, the defaults loaded above are saved to it.
            Save(string.Empty);
        }

        /// <summary>
        /// Writes the settings to a user-chosen file; since that name is not empty, no licence file
        /// is generated. Dialog errors are shown to the user, but errors while writing are handled
        /// inside SaveToFile and reported as internal errors.
        /// </summary>
        public void ExportConfig()
        {
            try
            {
                System.Windows.Forms.SaveFileDialog d = new System.Windows.Forms.SaveFileDialog();
                d.AddExtension = true;
                d.DefaultExt = "xml";
                d.Filter = ConfigFilter;
                d.FileName = "Settings.xml";
                d.OverwritePrompt = true;

                if (d.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Save(d.FileName);
                }
            }
            catch (Exception e)
            {
                Utility.ErrorMessage(e.Message, Resources.ExportError);
            }
        }

        /// <summary>
        /// Loads a user-chosen file, puts back the previous user name and serial number so the
        /// import cannot change them, and saves to the default file, which also refreshes the
        /// licence file. If the chosen file fails to load, LoadFromFile shows an error and Settings
        /// keeps its old object, so the save writes back the old values.
        /// </summary>
        public void ImportConfig()
        {
            try
            {
                System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
                dialog.AddExtension = true;
                dialog.DefaultExt = "xml";
                dialog.Filter = ConfigFilter;

                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                String oldUserName = this.Settings.UserName;
                String oldSerialNumber = this.Settings.SerialNumber;

                this.Load(dialog.FileName);

                this.Settings.UserName = oldUserName;
                this.Settings.SerialNumber = oldSerialNumber;

                this.Save(string.Empty);
            }
            catch (Exception e)
            {
                Utility.ErrorMessage(e.Message, Resources.ImportError);
            }
        }

        /// <summary>
        /// An empty name means the default Settings.xml and also triggers licence regeneration; any
        /// other name only writes the XML. FileMode.Create truncates the target. Exceptions,
        /// including those from GenerateLicFile, go to Utility.ProcessInternalError and are not
        /// rethrown.
        /// </summary>
        private void SaveToFile(string FullFileName_Save)
        {
            try
            {
                //If the file name of destination is set to empty: (being saved in the default user folder's location)
                bool generateLicFile = false;

                if (string.IsNullOrEmpty(FullFileName_Save))
                {
                    FullFileName_Save = _fullFileName;
                    generateLicFile = true;
                }

                using (System.IO.TextWriter textWriter = new System.IO.StreamWriter(new System.IO.FileStream(FullFileName_Save, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite), Encoding.Unicode))
                {
                    Serializer.Serialize(textWriter, Settings);
                }

                if (generateLicFile)
                {
                    // Puts the licence file in the same folder as Settings.xml, with a different
                    // file name.
                    string licFileFullName = FullFileName_Save.Replace("Settings.xml", "EVBENOR-Studio.lic");
                    Settings.GenerateLicFile(licFileFullName);
                }
            }
            catch (Exception e)
            {
                Utility.ProcessInternalError(e);
            }
        }

        /// <summary>
        /// Deserializes the file and then upgrades it. If this fails for a user-chosen file, an
        /// error is shown and Settings is left as it was. If it fails for the default file
        /// (missing, corrupt, malformed Version, or no serializer), defaults stamped with the
        /// current version are installed silently, so they skip the upgrade.
        /// </summary>
        private void LoadFromFile(String FullFileName_Load)
        {
            ApplicationSettings oldSettings = Settings;
            try
            {
                if (string.IsNullOrEmpty(FullFileName_Load))
                {
                    FullFileName_Load = _fullFileName;
                }

                // FileMode.Open throws when the file is missing, which sends a first run into the
                // defaults branch below.
                using (FileStream fs = new System.IO.FileStream(FullFileName_Load, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite))
                {
                    Settings = (ApplicationSettings)Serializer.Deserialize(fs);
                }

                //Updating the previous versions of the Settings to the new format
                UpgradeSettingsToCurrentVersion(Utility.GetShortCurrentVersion());
            }
            catch (Exception)
            {
                // The test is an exact, case-sensitive string comparison, so a failure on a path
                // spelled exactly like the default file gets defaults instead of an error message.
                if (!FullFileName_Load.Equals(_fullFileName))
                {
                    Settings = oldSettings;
                    Utility.ErrorMessage(Resources.SettingsLoadError, Resources.ImportError);
                }
                else
                {
                    Settings = new ApplicationSettings();
                    Settings.Version = Utility.GetShortCurrentVersion().ToString();
                }
            }
        }

        //Saving an updated settings file to a file in the "Application Data"
        public void Save(string FullFileName_Save)
        {
            SyncSettingsUpdate(SaveToFile, FullFileName_Save); 
        }

        //Loading the settings from the file from "Application Data"
        public void Load(string FullFileName_Load)
        {
            SyncSettingsUpdate(LoadFromFile, FullFileName_Load);
        }

        /// <summary>
        /// When filename is blank, the key is built from the default path; otherwise it comes from
        /// the given name, lower-cased in both cases so that letter case does not change the key.
        /// func receives the original filename and resolves an empty name itself.
        /// </summary>
        private void SyncSettingsUpdate(Action<String> func, string filename)
        {

            string filemd5 = String.IsNullOrWhiteSpace(filename) ? _fullFileName.ToLower().GetMD5() : filename.ToLower().GetMD5();

            EnvironmentUtils.ExecuteSynchronousOperationThroughMutex(() => func(filename), filemd5);
        }

        /// <summary>
        /// Applies every step whose threshold is above the stored version, in ascending order, so a
        /// 4.36 file gets every step from 4.37 on, and an empty Version (read as 0.0) gets all of
        /// them. An equal version returns at once. A newer stored version gets no steps but is
        /// still restamped with the current one. A malformed version string throws, and
        /// LoadFromFile's catch handles it.
        /// </summary>
        private void UpgradeSettingsToCurrentVersion(Version CurrentEVBENORVersion)
        {
            Version SettingFileVersion = new Version(0, 0);

            if (!string.IsNullOrEmpty(Settings.Version))
            {
                SettingFileVersion = new Version(Settings.Version);
            }

            if (SettingFileVersion == CurrentEVBENORVersion)
            {
                return;
            }

            Settings.Version = CurrentEVBENORVersion.ToString();

            if (SettingFileVersion < new Version(4, 36))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V001", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V122", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V126", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V201", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V202", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V203", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V1006", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2001", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2002", false);
            }

            if (SettingFileVersion < new Version(4, 37))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2003", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2004", false);
            }

            if (SettingFileVersion < new Version(4, 38))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2005", false);
            }

            if (SettingFileVersion < new Version(4, 50))
            {
                // Files older than 4.50 have their preprocessor set to VisualCPPAfterClang,
                // whatever value they held.
                Settings.Preprocessor = PreprocessorOptions.VisualCPPAfterClang;
            }

            // Splits the old FileMasks: unsupported patterns are dropped, patterns that contain a
            // slash or backslash move to PathMasks, and the rest stay as file masks. Example:
            // {"*.tlh", "\gen\"} becomes FileMasks {"*.tlh"} and adds "\gen\" to PathMasks.
            // Unsupported path masks are then removed as well.
            if (SettingFileVersion < new Version(4, 51))
            {
                List<string> PathMasksList = new List<string>(Settings.PathMasks);
                List<string> FileMasksList = new List<string>();

                bool print = false;
                foreach (string item in Settings.FileMasks)
                {
                    if (!Utility.IsMaskPatternSupported(item))
                    {
                        if (!print)
                        {
                            Utility.InformationMessage(Resources.UpgradeIncorrectWildcards);
                        }
                        // print makes the notice appear at most once across both loops.
                        print = true;
                    }
                    else if (item.Contains(@"/") || (item.Contains(@"\")))
                    {
                        PathMasksList.Add(item);
                    }
                    else
                    {
                        FileMasksList.Add(item);
                    }
                }

                // Iterating backwards keeps the indexes valid while RemoveAt deletes entries;
                // empty entries are skipped and kept.
                for (int i = PathMasksList.Count - 1; i >= 0; i--)
                {
                    string element = PathMasksList[i];
                    if (!string.IsNullOrEmpty(element))
                    {
                        if (!Utility.IsMaskPatternSupported(element))
                        {
                            if (!print)
                            {
                                Utility.InformationMessage(Resources.UpgradeIncorrectWildcards);
                            }
                            print = true;
                            PathMasksList.RemoveAt(i);
                        }
                    }
                }

                Settings.FileMasks = FileMasksList.ToArray();
                Settings.PathMasks = PathMasksList.ToArray();
            }

            if (SettingFileVersion < new Version(4, 52))
            {
                // The entry is appended without checking whether it is already present, so after
                // this step the list can hold it twice.
                string[] list = new string[Settings.PathMasks.Length + 1];
                Settings.PathMasks.CopyTo(list, 0);
                list[Settings.PathMasks.Length] = @"\wxWidgets\";

                Settings.PathMasks = list;
            }

            if (SettingFileVersion < new Version(4, 55))
            {
                string[] list = new string[Settings.PathMasks.Length + 1];
                Settings.PathMasks.CopyTo(list, 0);
                list[Settings.PathMasks.Length] = @"\libtiff\";

                Settings.PathMasks = list;
            }

            if (SettingFileVersion < new Version(4, 60))
            {
                // Trailing spaces are trimmed first, so the names stay separated by single spaces;
                // the appended text ends with a space.
                Settings.UncheckedButtons = Settings.UncheckedButtons.TrimEnd(new char[] { ' ' }) + " toolStripButton_OP ";
            }

            if (SettingFileVersion < new Version(4, 70))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2006", false);
            }

            if (SettingFileVersion < new Version(4, 75))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2007", false);
            }

            if (SettingFileVersion < new Version(5, 0))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2008", false);
            }

            if (SettingFileVersion < new Version(5, 4))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2009", false);
            }

            if (SettingFileVersion < new Version(5, 6))
            {
                // A null root is left as it is; any other root gets a trailing separator, so an
                // empty string becomes just the separator.
                if (Settings.SourceTreeRoot != null)
                {
                    if (!Settings.SourceTreeRoot.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    {
                        Settings.SourceTreeRoot = Settings.SourceTreeRoot + System.IO.Path.DirectorySeparatorChar;
                    }
                }
            }

            if (SettingFileVersion < new Version(5, 17))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2010", false);
            }

            if (SettingFileVersion < new Version(5, 18))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2011", false);
            }

            if (SettingFileVersion < new Version(5, 20))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2012", false);
            }

            if (SettingFileVersion < new Version(5, 23))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2013", false);
            }

            // Because && stops early, SettingsContainVisibleCSErrors is only called for files
            // older than 5.28.
            if (SettingFileVersion < new Version(5, 28) && Utility.SettingsContainVisibleCSErrors(Settings))
            {
                Settings.DisableCSAnalysis = false;
            }
        }

        /// <summary>
        /// Takes the default code list from a fresh instance, so the defaults are defined in one
        /// place, then saves to the default file.
        /// </summary>
        public void ResetErrorsToDefaults()
        {
            Settings.DisableDetectableErrors = (new ApplicationSettings()).DisableDetectableErrors;
            Save(string.Empty);
        }

        /// <summary>
        /// Keeps the user name and serial number and stamps the current version, so the next load
        /// skips the upgrade. The default-file save also regenerates the licence file.
        /// </summary>
        public void ResetToDefaults()
        {
            String oldUserName = Settings.UserName;
            String oldSerialNumber = Settings.SerialNumber;

            Settings = new ApplicationSettings();

            Settings.UserName = oldUserName;
            Settings.SerialNumber = oldSerialNumber;
            Settings.Version = Utility.GetShortCurrentVersion().ToString();

            Save(string.Empty);
        }

        /// <summary>
        /// The constructor, with its file and mutex work, runs when the type is first used; any
        /// exception it lets escape reaches callers wrapped in a TypeInitializationException.
        /// </summary>
        public static SettingsManager Instance = new SettingsManager();
    }
}
