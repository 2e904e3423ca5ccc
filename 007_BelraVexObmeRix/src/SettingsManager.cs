/*
 * Owns the single ApplicationSettings object, reads it from Settings.xml in the per-user data
 * folder and writes it back as UTF-16 XML. The private constructor, run by the static Instance
 * initializer, ensures the folder exists, builds the serializer, then loads and at once saves. A
 * missing or unreadable default file is thus replaced by defaults, and a loaded file is rewritten
 * after its upgrade. Each Load and Save runs under a mutex named after the file path, so processes
 * sharing a file take turns. Loading upgrades older settings before handing them to
 * DependencyManager; saving the default file also refreshes the lic file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.DependencyManagement;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Класс для хранения настроек приложения
    /// </summary>
    public class SettingsManager
    {
        private const string ConfigFilter = "Configuration files (*.xml)|*.xml";
        /// <summary>
        /// Set by the static initializer, so the first access to the class runs the constructor's
        /// file work.
        /// </summary>
        public static SettingsManager Instance = new SettingsManager();

        /// <summary>
        /// Load, ImportConfig and ResetToDefaults assign a new object here; a reference taken
        /// earlier keeps pointing at the old one.
        /// </summary>
        public ApplicationSettings Settings; // application settings
        public string SettingsStorageRoot;

        /// <summary>
        /// Default settings path. Empty file name arguments resolve to it, and the lic file path is
        /// derived from it.
        /// </summary>
        private readonly string _fullFileName;
        private XmlSerializer serializer;

        public string FileName
        {
            get { return _fullFileName; }
        }

        public readonly LicenseInfo LicenseInfo = new LicenseInfo();

        private SettingsManager()
        {
            try
            {
                // A failure here is reported and does not stop the settings from loading.
                LicenseInfo.Reload();
            }
            catch (Exception Ex)
            {
                Utility.ProcessInternalError(Ex);
            }

            string appDataPath = EnvironmentUtils.GetCurrentUserEVBENORDataFolder();
            
            _fullFileName = appDataPath + Path.DirectorySeparatorChar + "Settings.xml";
            if (!Directory.Exists(appDataPath))
            {
                Directory.CreateDirectory(appDataPath);
            }

            SettingsStorageRoot = appDataPath;            

            try
            {
                serializer = new XmlSerializer(typeof(ApplicationSettings));
            }
            catch (FileNotFoundException)
            {
                // нет файла конфигурации
            }
            // Load comes before Save, so whatever Load produced, upgraded or default, is written
            // straight back to the default file.
            Load(String.Empty);
            Save(string.Empty);
        }

        public void ExportConfig()
        {
            try
            {
                SaveFileDialog sf = new SaveFileDialog();
                sf.AddExtension = true;
                sf.DefaultExt = "xml";
                sf.Filter = ConfigFilter;
                sf.FileName = "Settings.xml";
                sf.OverwritePrompt = true;
                if (sf.ShowDialog() == DialogResult.OK)
                {
                    // A non-empty path makes SaveToFile write only the XML, without touching the
                    // lic file, under a mutex keyed by the chosen path.
                    Save(sf.FileName);
                }
            }
            catch (Exception err)
            {
                Utility.ErrorMessage(err.Message, Resources.ExportError);
            }
        }

        public void ImportConfig()
        {
            try
            {
                OpenFileDialog od = new OpenFileDialog();
                od.AddExtension = true;
                od.DefaultExt = "xml";
                od.Filter = ConfigFilter;

                if (od.ShowDialog() != DialogResult.OK) return;

                // Captured before Load because Load replaces the whole Settings object, so an
                // imported file can't change these two values. If the chosen file fails to load,
                // LoadFromFile shows an error and keeps the current object, and the restore and
                // save below still run.
                string userName = Settings.UserName;
                string serialNumber = Settings.SerialNumber;

                // загружаем настройки из выбранного файла
                Load(od.FileName);

                // возвращаем предыдущее имя пользователя и серийный номер
                Settings.UserName = userName;
                Settings.SerialNumber = serialNumber;
                // Persists the result to the default file, which also regenerates the lic file.
                Save(String.Empty);
            }
            catch (Exception err)
            {
                Utility.ErrorMessage(err.Message, Resources.ImportError);
            }
        }

        /// <summary>
        /// сохранить настройки в файл
        /// </summary>
        /// <param name="FullFileName_Save">FullFileName_Save=string.empty => default config file; </param>
        private void SaveToFile(string FullFileName_Save)
        {
            // Exceptions go to Utility.ProcessInternalError instead of propagating, so callers
            // such as the constructor always continue.
            try
            {
                bool SaveToDefaultFile_NotUserDefinedFile = false;
                if (String.IsNullOrEmpty(FullFileName_Save))
                {
                    FullFileName_Save = _fullFileName;
                    SaveToDefaultFile_NotUserDefinedFile = true;
                }

                // FileMode.Create truncates an existing file before the XML is written.
                FileStream str = new FileStream(FullFileName_Save, FileMode.Create,
                                                FileAccess.ReadWrite, FileShare.ReadWrite);

                TextWriter textWriter = new StreamWriter(str, Encoding.Unicode);
                serializer.Serialize(textWriter, Settings);
                textWriter.Close();

                if (SaveToDefaultFile_NotUserDefinedFile)
                {
                    // The lic file sits beside the default settings file; its path comes from
                    // replacing the file name in the settings path.
                    string licenseFilePath = FullFileName_Save.Replace("Settings.xml", "EVBENOR-Studio.lic");
                    Settings.GenerateLicFile(licenseFilePath);
                }
            }
            catch (Exception err)
            {
                Utility.ProcessInternalError(err);
            }
        }

        /// <summary>
        /// загрузка настроек из файла
        /// </summary>
        /// <param name="FullFileName_Load">FullFileName_Load=string.empty => default config file; </param>
        private void LoadFromFile(string FullFileName_Load)
        {
            // Any exception from opening, deserializing or upgrading lands in the catch. For the
            // default file it yields fresh defaults; for any other file it shows an error and
            // leaves the current Settings in place.
            try
            {
                if (String.IsNullOrEmpty(FullFileName_Load))
                {
                    FullFileName_Load = _fullFileName;
                }
                FileStream str = new FileStream(FullFileName_Load, FileMode.Open,
                                                FileAccess.ReadWrite, FileShare.ReadWrite);

                try
                {
                    Settings = (ApplicationSettings)serializer.Deserialize(str);
                }
                finally
                {
                    str.Close();
                }
                // The upgrade runs before DependencyManager receives the settings, so it gets only
                // current-format values. A malformed Version string makes the Version constructor
                // throw, which sends the default file down the fresh-defaults path.
                UpgradeSettingsToCurrentVersion(Utility.GetShortCurrentVersion());
                DependencyManager.Instance.Settings = Settings;
            }
            catch (Exception)
            {
                // нет файла конфигурации
                if (!FullFileName_Load.Equals(_fullFileName))
                {
                    // порядок загрузки не совпадает с кнопками экспорта/импорта
                    Utility.ErrorMessage(Resources.SettingsLoadError, Resources.ImportError);
                }
                else
                {
                    // действия при загрузке дефолтных настроек
                    Settings = new ApplicationSettings();
                    // Stamping the current version makes the next load find matching versions and
                    // skip every upgrade step.
                    Settings.Version = Utility.GetShortCurrentVersion().ToString();
                }
            }
        }

        /// <summary>
        /// Сохранить настройки в файл
        /// </summary>
        public void Save(string FullFileName_Save)
        {
            SyncSettingsUpdate(SaveToFile, FullFileName_Save);
        }

        /// <summary>
        /// Загрузить настройки из файла
        /// </summary>
        public void Load(string FullFileName_Load)
        {
            SyncSettingsUpdate(LoadFromFile, FullFileName_Load);
        }

        /// <summary>
        /// Обновление настроек с учётом межпроцессных блокировок
        /// </summary>
        /// <param name="func">Функция, которая будет выполняться под межпроцессной блокировкой</param>
        /// <param name="filename">Имя файла, настройки которого будут обновляться</param>
        private void SyncSettingsUpdate(Action<string> func, string filename)
        {
            // The mutex name is the MD5 of the lowercased path, so the same file reached with
            // different letter case shares one lock. A null or blank name locks the default file.
            var mutexGuid = StringExtensions.GetMD5(
                        string.IsNullOrWhiteSpace(filename) ?
                                                    _fullFileName.ToLower() :
                                                    filename.ToLower()
                    );
            // func still receives the original name; SaveToFile and LoadFromFile each resolve an
            // empty name themselves.
            EnvironmentUtils.ExecuteSynchronousOperationThroughMutex(() => func(filename), mutexGuid);
        }

        /// <summary>
        /// метод для приведения конфигурационного файла к версии 
        /// </summary>
        /// <param name="CurrentEVBENORVersion"></param>
        private void UpgradeSettingsToCurrentVersion(Version CurrentEVBENORVersion)
        {
            // A missing stored version counts as 0.0, so every upgrade step below runs.
            Version savedEVBENORVersion = new Version(0, 0);
            if (!String.IsNullOrEmpty(Settings.Version))
            {
                savedEVBENORVersion = new Version(Settings.Version);
            }

            // дорабатываем настройки в зависимости от версии приложения =)
            if (savedEVBENORVersion == CurrentEVBENORVersion)
            {
                // Matching versions need no changes; any other saved version, even a newer one, is
                // restamped with the current version below.
                return;
            }

            // Steps are cumulative and run in order; each block whose threshold is above the saved
            // version runs. Settings saved by 5.0 skip every block up to 5.0 and run those from
            // 5.4 onward.
            Settings.Version = CurrentEVBENORVersion.ToString();

            // V 4.36
            if (savedEVBENORVersion < new Version(4, 36))
            {
                // заглушаем по умолчанию новые детекты
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V001", false);
                // The codes passed to ModifyDetactableErrors across all steps are exactly the
                // codes in the default DisableDetectableErrors string.
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V122", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V126", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V201", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V202", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V203", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V1006", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2001", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2002", false);
            }

            // V 4.37
            if (savedEVBENORVersion < new Version(4, 37))
            {
                // заглушаем по умолчанию новые детекты
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2003", false);
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2004", false);
            }

            // V 4.38
            if (savedEVBENORVersion < new Version(4, 38))
            {
                // заглушаем по умолчанию новые детекты
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2005", false);

            }
            // Resets the preprocessor to the value a fresh ApplicationSettings starts with.
            if (savedEVBENORVersion < new Version(4, 50))
            {
                // препроцессор по умолчанию
                Settings.Preprocessor = PreprocessorOptions.VisualCPPAfterClang;

            }
            

            if (savedEVBENORVersion < new Version(4, 51))
            {
                // разбираем список присутсвующих масок по новым спискам для исключения директорий и файлов
                List<string> newPathMasks = new List<string>(Settings.PathMasks);
                var newFileMasks = new List<string>();

                // Masks with a slash or backslash move to the path list, the rest stay file masks,
                // and unsupported patterns are dropped with a notice shown at most once. Example:
                // file masks *.tlh and \gen\*.h become file mask *.tlh plus path mask \gen\*.h, if
                // both patterns are supported.
                bool warningIssued = false;
                foreach (var mask in Settings.FileMasks)
                {
                    if (!Utility.IsMaskPatternSupported(mask))
                    {
                        if (!warningIssued)
                        {
                            Utility.InformationMessage(Resources.UpgradeIncorrectWildcards);
                        }
                        warningIssued = true;
                        continue;
                    }

                    if (mask.Contains("/") || mask.Contains("\\"))
                        newPathMasks.Add(mask);
                    else
                        newFileMasks.Add(mask);
                }

                // проверяем маски в которых не содержится валидных регулярных выражений
                for (int i = newPathMasks.Count - 1; i >= 0; i--)
                {
                    // Iterating from the end lets RemoveAt drop an entry without shifting any
                    // index still to be visited; empty entries are kept.
                    var mask = newPathMasks[i];
                    if (!string.IsNullOrEmpty(mask) && !(Utility.IsMaskPatternSupported(mask)))
                    {
                        if (!warningIssued)
                        {
                            Utility.InformationMessage(Resources.UpgradeIncorrectWildcards);
                        }
                        warningIssued = true;
                        newPathMasks.RemoveAt(i);
                    }
                }

                // сохраняем изменения
                Settings.FileMasks = newFileMasks.ToArray();
                Settings.PathMasks = newPathMasks.ToArray();
            }

            // V 4.52
            if (savedEVBENORVersion < new Version(4, 52))
            {
                // добавляем в настройки маску wxWidgets
                string[] pathMasks = new string[Settings.PathMasks.Length + 1];
                // Grows the array by one and appends the mask, without looking for an existing
                // copy.
                Settings.PathMasks.CopyTo(pathMasks, 0);
                pathMasks[Settings.PathMasks.Length] = "\\wxWidgets\\";
                Settings.PathMasks = pathMasks;
            }

            // V 4.55
            if (savedEVBENORVersion < new Version(4, 55))
            {
                // добавляем в настройки маску libtiff
                string[] pathMasks = new string[Settings.PathMasks.Length + 1];
                Settings.PathMasks.CopyTo(pathMasks, 0);
                pathMasks[Settings.PathMasks.Length] = "\\libtiff\\";
                Settings.PathMasks = pathMasks;
            }

            // V 4.60
            if (savedEVBENORVersion < new Version(4, 60))
            {
                // новая кнопка OP-анализа не должна становиться нажатой
                Settings.UncheckedButtons = Settings.UncheckedButtons.TrimEnd(' ') + " toolStripButton_OP ";
            }

            // V 4.70
            if (savedEVBENORVersion < new Version(4, 70))
            {
                // заглушаем по умолчанию новые детекты 
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2006", false);
            }

            // V 4.75
            if (savedEVBENORVersion < new Version(4, 75))
            {
                // заглушаем по умолчанию новые детекты 
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2007", false);
            }


            // V 5.0
            if (savedEVBENORVersion < new Version(5, 0))
            {
                // заглушаем по умолчанию новые детекты 
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2008", false);
            }

            // V 5.4
            if (savedEVBENORVersion < new Version(5, 4))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2009", false);
            }

            // V 5.6
            if (savedEVBENORVersion < new Version(5, 6))
            {
                // Makes a stored root end with a separator; a null root is left as is.
                if (Settings.SourceTreeRoot != null)
                {
                    if (!Settings.SourceTreeRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        Settings.SourceTreeRoot += Path.DirectorySeparatorChar;
                    }
                }
            }

            if (savedEVBENORVersion < new Version(5, 17))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2010", false);
            }
            if (savedEVBENORVersion < new Version(5, 18))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2011", false);
            }
            if (savedEVBENORVersion < new Version(5, 20))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2012", false);
            }
            if (savedEVBENORVersion < new Version(5, 23))
            {
                Common.ModifyDetactableErrors(ref Settings.DisableDetectableErrors, "V2013", false);
            }

            if (savedEVBENORVersion < new Version(5, 28))
            {
                // DisableCSAnalysis is cleared only when Utility.SettingsContainVisibleCSErrors
                // returns true; otherwise it keeps its stored value.
                if (Utility.SettingsContainVisibleCSErrors(Settings))
                    Settings.DisableCSAnalysis = false;
            }
        }

        public void ResetErrorsToDefaults()
        {
            // Only the disabled code list is reset, copied from a fresh instance so it matches the
            // field initializer. The change is saved to the default file.
            Settings.DisableDetectableErrors = new ApplicationSettings().DisableDetectableErrors;
            Save(string.Empty);
        }

        public void ResetToDefaults()
        {
            // The user name and serial number survive the reset. The version stamp lets the next
            // load skip the upgrade steps, and saving to the default file refreshes the lic file.
            string UserName = Settings.UserName;
            string SerialNumber = Settings.SerialNumber;

            Settings = new ApplicationSettings();
            
            Settings.UserName = UserName;
            Settings.SerialNumber = SerialNumber;
            Settings.Version = Utility.GetShortCurrentVersion().ToString();
            Save(string.Empty);
        }
    }
}
