/*
 * Turns the evaluated MSBuild compiler properties of one Visual C++ project file into a
 * preprocess-only command line, in either the cl-style ObmeRix dialect or Clang syntax. The
 * constructor resolves the file's project configuration, the project-level and per-file compiler
 * tools, and the per-file rule storage that the Get_ helpers read from.
 * GenerateCompilerCommandLine then calls the helpers in a fixed order and appends include
 * directories, the precompiled header directory, the preprocess switches, the raw additional
 * options and the source path. Precompiled headers are tracked in a per-project dictionary shared
 * through ProcessingEngine.Instance: GetPrecompiledHeaderPath fills it and RestoreHeadersFromPch
 * reads it. For Clang, the free-form additional options are passed through
 * TransformCommandLine_VCPPtoCLang, which maps cl switches to Clang flags or defines and expands
 * response files one level deep.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using BelraVex.ObmeRix.CommonTypes;
using Microsoft.VisualStudio.VCProjectEngine;
using Microsoft.Win32;

using VCConfiguration = Microsoft.VisualStudio.VCProjectEngine.VCConfiguration;
using VCFile          = Microsoft.VisualStudio.VCProjectEngine.VCFile;
using VCFileConfiguration = Microsoft.VisualStudio.VCProjectEngine.VCFileConfiguration;
using VCCLCompilerTool    = Microsoft.VisualStudio.VCProjectEngine.VCCLCompilerTool;
using ProjectItem     = EnvDTE.ProjectItem;
using IVCCollection   = Microsoft.VisualStudio.VCProjectEngine.IVCCollection;
using static BelraVex.ObmeRix.ObmeRix;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Builds the preprocessor command line for one project file, in either the Microsoft-style
    /// syntax (PreprocessorEnum.ObmeRix) or Clang syntax. Every Get_ helper returns an empty
    /// string or one or more options, each starting with a space, so the results can be
    /// concatenated directly.
    /// </summary>
    public class MSVCParamsGenerator
    {
        /// <summary>
        /// The item is cast to a ProjectItem. ct is the project-level compiler tool, looked up by
        /// name in the configuration's tool collection. ctf is the per-file tool, and fCLRule is
        /// ctf viewed as rule storage, so EvaluateMSBuildProperty reads values as they apply to
        /// this one file. If the file configuration has no compiler tool, both ctf and fCLRule are
        /// null, and GenerateCompilerCommandLine returns an empty string before any helper touches
        /// them.
        /// </summary>
        public MSVCParamsGenerator (object Item, string currentPlatform, string ifileName, 
                                    PreprocessorEnum Preprocessor)
        {
            VCFile VCFile = ((ProjectItem)Item).Object as VCFile;
            VCFileConfiguration VCFileCfg = 
                       ((MSVCProjectEngine)ObmeRix.Package.CppProjectEngineInstance).GetVCFileConfiguration ((ProjectItem)Item, VCFile);

            sourceFileName = Application.GetSourceFilename ((EnvDTE.ProjectItem)Item);
            // cfg is the project configuration behind the file configuration. It is later used to
            // expand macros in include and forced-file lists and to read IntDir.
            cfg = (VCConfiguration)VCFileCfg.ProjectConfiguration;	
            ct = null;
            // The tool is looked up by its name in the configuration's tool collection. If it is
            // absent, "as" gives null.
            ct = ((IVCCollection)cfg.Tools).Item ("VCCLCompilerTool") as VCCLCompilerTool;
            ctf = null;
            ctf = VCFileCfg.Tool as VCCLCompilerTool;
            fCfg = VCFileCfg;
            projectItem = (EnvDTE.ProjectItem)Item;
            fCLRule = ctf as IVCRulePropertyStorage;
            preprocessor = Preprocessor;
            this.currentPlatform = currentPlatform;
            this.ifileName = ifileName;
        }
        /// <summary>
        /// Every helper reads its property through this method. The helpers call ToLower or Equals
        /// directly on the returned value.
        /// </summary>
        private string EvaluateMSBuildProperty(string PropertyName)
        {
            return fCLRule.GetEvaluatedPropertyValue(PropertyName);
        }
        /// <summary>
        /// Maps CompileAsManaged to /clr variants for ObmeRix, or to the __cplusplus_cli define for
        /// Clang. Every managed mode gives the same define in Clang. The method returns nothing
        /// when WP80ToolSetPath evaluates to a non-empty value. Unrecognised values, such as
        /// "false", give an empty result.
        /// </summary>
        private string Get_CommonLanguageRuntime()
        {
            string res = string.Empty;

            // We do not know how to handle moonlight right now.
            // If token used in watching project (that uses CTP2010 toolset) there'll be
            // useless error message below
            if(!string.IsNullOrEmpty(fCfg.Evaluate("$(WP80ToolSetPath)")))
                return res;

            // This property is read from the project-level tool ct, not from the per-file rule
            // storage used by the other helpers.
            string CompileAsManaged = (ct as IVCRulePropertyStorage).GetEvaluatedPropertyValue ("CompileAsManaged");
            bool unsupportedClrMode = false;
            string clrFlags = "";

            // The value is compared in lower case, so "Pure" selects the "pure" case and yields "
            // /clr:pure" for ObmeRix.
            switch (CompileAsManaged.ToLower()) {
                case "true":
                    if (preprocessor == PreprocessorEnum.ObmeRix)
                        clrFlags += " /clr";
                    else if (preprocessor == PreprocessorEnum.Clang)
                        clrFlags += " -D \"__cplusplus_cli\"";
                    break;
                case "pure":
                    {
                        unsupportedClrMode = true;
                        if (preprocessor == PreprocessorEnum.ObmeRix)
                            clrFlags += " /clr:pure";
                        else if (preprocessor == PreprocessorEnum.Clang)
                            clrFlags += " -D \"__cplusplus_cli\"";
                    }
                    break;
                case "safe":
                    {
                        unsupportedClrMode = true;
                        if (preprocessor == PreprocessorEnum.ObmeRix)
                            clrFlags += " /clr:safe";
                        else if (preprocessor == PreprocessorEnum.Clang)
                            clrFlags += " -D \"__cplusplus_cli\"";
                    }
                    break;
                case "oldsyntax":
                    {
                        unsupportedClrMode = true;
                        if (preprocessor == PreprocessorEnum.ObmeRix)
                            clrFlags += " /clr:oldSyntax";
                        else if (preprocessor == PreprocessorEnum.Clang)
                            clrFlags += " -D \"__cplusplus_cli\"";
                    }
                    break;
            }
            // The pure, safe and oldSyntax modes log message V007 in the background with the
            // project name. Their flags are still emitted.
            if (unsupportedClrMode) {
                Utility.LogMessageFromExtensionInBackground ("V007", Resources.CLRMessage, 
                                                              AppInstance.GetProjectName(projectItem));
            }
            res = clrFlags;
            return res;
        }
        /// <summary>
        /// For ObmeRix the raw text is returned with no leading space, which is why
        /// GenerateCompilerCommandLine inserts one before it. For Clang the text is translated and
        /// then prefixed with a space.
        /// </summary>
        private string Get_AdditionalOptions()
        {
            string retStr = string.Empty;
            retStr = EvaluateMSBuildProperty ("AdditionalOptions");

            // I can't find any <AdditionalOptions> values with CR or LF symbols in 
            // standard CppProperty pages, so replacing CR and LF with space symbol at once
            retStr = retStr.Replace ("\n", " ").Replace ("\r", " ");
            // compileAsC comes from the per-file tool's CompileAs setting. The translator uses it
            // only to decide whether /Za also defines __STDC__.
            if (preprocessor == PreprocessorEnum.Clang) {
                bool compileAsC = ctf.CompileAs == CompileAsOptions.compileAsC;
                retStr = " " + TransformCommandLine_VCPPtoCLang (retStr, compileAsC, false);
            }
            return retStr;
        }
        /// <summary>
        /// ObmeRix gets one /I per include directory and one /AI per #using directory. Clang gets
        /// only the include directories, with "-I ".
        /// </summary>
        private string Get_AdditionalIncludes()
        {
            string res = string.Empty;
            string AdditionalIncludeDirectories = EvaluateMSBuildProperty ("AdditionalIncludeDirectories");
            string AdditionalUsingDirectories = EvaluateMSBuildProperty ("AdditionalUsingDirectories");

            if (preprocessor == PreprocessorEnum.ObmeRix) {
                res  += SplitDirectoriesOrFiles (AdditionalIncludeDirectories, "/I" , true, preprocessor);
                res  += SplitDirectoriesOrFiles (AdditionalUsingDirectories,   "/AI", true, preprocessor);
            }
            else if (preprocessor == PreprocessorEnum.Clang)
                res += SplitDirectoriesOrFiles (AdditionalIncludeDirectories, "-I ", true, preprocessor);

            // %NAME% environment references are expanded after the options are assembled, so they
            // are resolved inside the quoted paths as well.
            return Environment.ExpandEnvironmentVariables (res);
        }
        /// <summary>
        /// Emitted only for ObmeRix. "true" gives /WX, "false" gives /WX-, and any other value,
        /// including empty, gives nothing.
        /// </summary>
        private string Get_WarnAsError()
        {
            string res = string.Empty;
            if (preprocessor == PreprocessorEnum.ObmeRix) {
                switch (EvaluateMSBuildProperty ("TreatWarningAsError").ToLower()) {
                    case "true":
                        res += " /WX";
                        break;
                    case "false":
                        res += " /WX-";
                        break;
                }
            }
            return res;
        }
        /// <summary>
        /// Each define becomes /D"NAME" for ObmeRix or -D "NAME" for Clang. The quoting and
        /// escaping are done by SplitDefines.
        /// </summary>
        private string Get_PreprocessorDefinitions()
        {
            string res = string.Empty;
            string preprocessorDefenitions = EvaluateMSBuildProperty ("PreprocessorDefinitions");

            if (preprocessor == PreprocessorEnum.ObmeRix)
                res += SplitDefines (preprocessorDefenitions, "/D");
            else if (preprocessor == PreprocessorEnum.Clang)
                res += SplitDefines (preprocessorDefenitions, "-D ");

            return res;
        }
        /// <summary>
        /// Emitted only for ObmeRix. The value is matched case-insensitively, so "TRUE" also adds
        /// /X.
        /// </summary>
        private string Get_IgnoreStandInc()
        {
            string res = string.Empty;
            if (preprocessor == PreprocessorEnum.ObmeRix) {
                string IgnoreStandardIncludePath = EvaluateMSBuildProperty ("IgnoreStandardIncludePath");
                if (IgnoreStandardIncludePath.Equals ("true", StringComparison.InvariantCultureIgnoreCase))
                    res += " /X";
            }
            return res;
        }
        /// <summary>
        /// When the value is "true", Clang gets both -openmp and an explicit _OPENMP define. An
        /// explicit "false" produces /openmp- only in the ObmeRix dialect.
        /// </summary>
        private string Get_OpenMP()
        {
            string res = string.Empty;
            string OpenMPSupport = EvaluateMSBuildProperty ("OpenMPSupport").ToLower();

            if (OpenMPSupport.Equals ("true")) {
                if (preprocessor == PreprocessorEnum.ObmeRix)
                    res += " /openmp";
                else if (preprocessor == PreprocessorEnum.Clang)
                    res += " -openmp -D \"_OPENMP\"";
            }
            else if (OpenMPSupport.Equals ("false") && preprocessor == PreprocessorEnum.ObmeRix)
                res += " /openmp-";

            return res;
        }
        /// <summary>
        /// For ObmeRix, forced includes first pass through RestoreHeadersFromPch so that .pch
        /// entries become their headers. Forced #using files are emitted only for ObmeRix. Clang
        /// receives the forced includes unchanged, each with "-include ".
        /// </summary>
        private string Get_ForceIncludeFiles()
        {
            string res = string.Empty;
            string ForcedIncludeFiles = EvaluateMSBuildProperty ("ForcedIncludeFiles");
            string ForcedUsingFiles = EvaluateMSBuildProperty ("ForcedUsingFiles");

            if (preprocessor == PreprocessorEnum.ObmeRix) {
                res += SplitDirectoriesOrFiles (RestoreHeadersFromPch (ForcedIncludeFiles), "/FI",
                                                false, preprocessor);
                res += SplitDirectoriesOrFiles (ForcedUsingFiles, "/FU", false, preprocessor);
            }
            else if (preprocessor == PreprocessorEnum.Clang)
                res += SplitDirectoriesOrFiles (ForcedIncludeFiles, "-include ", false, preprocessor);

            return res;
        }

        //Some headers files in <forcedIncludes> can be compiled as pch files.
        //But pch files are not processed by EVBENOR-Studio, so we should replace pch files on
        //the corresponding headers.
        private string RestoreHeadersFromPch(string includes)
        {
            // I don't know the default value for ForcedIncludeFiles parameter, 
            // if it empty we should return empty string.
            // If string is empty .NET doesn't build list of string from the string.
            if (string.IsNullOrEmpty(includes))
                return includes;

            // Each ';'-separated entry is kept exactly as written, quotes included, unless its
            // name ends in ".pch" (case-insensitive). Such an entry is replaced by every recorded
            // header whose pch file name matches. It is dropped when the project has no unique
            // name or when no match exists. Example: with the mapping {"D:\o\b.pch" ->
            // "D:\s\b.h"}, the input "a.h;b.pch" becomes "a.h;D:\s\b.h".
            List<string> list = new List<string>();
            string[] forceIncludes = includes.Split(new char[] { ';' });

            foreach (string header in forceIncludes)
            {
                // Quotes are stripped only for the extension test and the name comparison. Entries
                // that are not pch files are added untrimmed.
                string fileName = header.Trim(new char[] {'"'});
                int idx = fileName.LastIndexOf('.');
                if (idx != -1
                    && fileName.Substring(idx).ToLower() == ".pch")
                {
                    //is pch file

                    string projectUniqueName = projectItem.ContainingProject.UniqueName;
                    if (string.IsNullOrEmpty(projectUniqueName))
                        continue;

                    Dictionary<string, string> headers;// key: pch-name; value: header-name
                    // TryGetValue leaves headers null when the project has no dictionary yet. In
                    // that case every pch entry is dropped.
                    ProcessingEngine.Instance.PrecompiledHeadersInCurrentRun.
                                         TryGetValue(projectUniqueName, out headers);
                    if (headers != null) {
                        foreach (KeyValuePair<string, string> pair in headers) {
                            
                            // Only file names are compared, in lower case. Pch outputs with the
                            // same name in different directories therefore all match, and each
                            // matching header is added.
                            if (System.IO.Path.GetFileName(pair.Key).ToLower() ==
                                System.IO.Path.GetFileName(fileName).ToLower())
                            {
                                list.Add(pair.Value);
                            }
                        }
                    }
                }
                else
                    list.Add(header);
            }

            // An empty list joins to an empty string, which SplitDirectoriesOrFiles turns into no
            // options at all.
            return string.Join(";", list.ToArray());
        }

        /// <summary>
        /// Undefines use the same splitting and quoting as the defines, with /U or "-U ".
        /// </summary>
        private string Get_Undefines()
        {
            string res = string.Empty;
            string UndefinePreprocessorDefinitions = EvaluateMSBuildProperty ("UndefinePreprocessorDefinitions");

            if (preprocessor == PreprocessorEnum.ObmeRix)
                res += SplitDefines (UndefinePreprocessorDefinitions, "/U");
            else if (preprocessor == PreprocessorEnum.Clang)
                res += SplitDefines (UndefinePreprocessorDefinitions, "-U ");

            return res;
        }
        /// <summary>
        /// Emitted only for ObmeRix. It is three-state: "true" gives /GF, "false" gives /GF-, and
        /// anything else gives nothing.
        /// </summary>
        private string Get_StringPooling()
        {
            string res = string.Empty;

            if (preprocessor == PreprocessorEnum.ObmeRix) {
                string StringPooling = EvaluateMSBuildProperty ("StringPooling").ToLower();
                
                if (StringPooling.Equals ("true"))
                    res += " /GF";
                else if (StringPooling.Equals ("false"))
                    res += " /GF-";
            }
            return res;
        }
        /// <summary>
        /// Emitted only for ObmeRix, with the same three-state pattern: /Gm, /Gm-, or nothing.
        /// </summary>
        private string Get_MinimalRebuild()
        {
            string res = string.Empty;

            if (preprocessor == PreprocessorEnum.ObmeRix) {
                string MinimalRebuild = EvaluateMSBuildProperty ("MinimalRebuild").ToLower();
                
                if (MinimalRebuild.Equals ("true"))
                    res += " /Gm";
                else if (MinimalRebuild.Equals ("false"))
                    res += " /Gm-";
            }
            return res;
        }
        /// <summary>
        /// All three recognised modes collapse to -fexceptions for Clang. Any other value, such as
        /// "false", emits nothing in either dialect.
        /// </summary>
        private string Get_ExceptionHandling()
        {
            string res = string.Empty;
            string ExceptionHandling = EvaluateMSBuildProperty ("ExceptionHandling").ToLower();

            switch (ExceptionHandling) {
                case "async":
                    if (preprocessor == PreprocessorEnum.ObmeRix)
                        res += " /EHa";
                    else if (preprocessor == PreprocessorEnum.Clang)
                        res += " -fexceptions";
                    break;
                case "sync":
                    if (preprocessor == PreprocessorEnum.ObmeRix)
                        res += " /EHsc";
                    else if (preprocessor == PreprocessorEnum.Clang)
                        res += " -fexceptions";
                    break;
                case "synccthrow":
                    if (preprocessor == PreprocessorEnum.ObmeRix)
                        res += " /EHs";
                    else if (preprocessor == PreprocessorEnum.Clang)
                        res += " -fexceptions";
                    break;
            }
            return res;
        }
        private string Get_Runtimelibrary()
        {
            string res = string.Empty;
            string RuntimeLibrary = EvaluateMSBuildProperty ("RuntimeLibrary").ToLower();

            // Clang only sees _MT and, for the DLL variants, _DLL. The debug and release variants
            // differ only in the ObmeRix dialect.
            switch (RuntimeLibrary) {
                case "multithreaded":
                    if (preprocessor == PreprocessorEnum.ObmeRix)
                        res += " /MT";
                    else if (preprocessor == PreprocessorEnum.Clang)
                        res += " -D \"_MT\"";
                    break;
                case "multithreadeddebug":
                    if (preprocessor == PreprocessorEnum.ObmeRix)
                        res += " /MTd";
                    else if (preprocessor == PreprocessorEnum.Clang)
                        res += " -D \"_MT\"";
                    break;
                case "multithreadeddll":
                    if (preprocessor == PreprocessorEnum.ObmeRix)
                        res += " /MD";
                    else if (preprocessor == PreprocessorEnum.Clang)
                        res += " -D \"_MT\" -D \"_DLL\"";

                    break;
                case "multithreadeddebugdll":
                    if (preprocessor == PreprocessorEnum.ObmeRix)
                        res += " /MDd";
                    else if (preprocessor == PreprocessorEnum.Clang)
                        res += " -D \"_MT\" -D \"_DLL\"";
                    break;
            }
            return res;
        }
        /// <summary>
        /// Emitted only for ObmeRix. Values such as "Default", which are not among the five byte
        /// sizes, emit nothing.
        /// </summary>
        private string Get_StructMemberAlignment()
        {
            string res = string.Empty;

            if (preprocessor == PreprocessorEnum.ObmeRix) {
                string StructMemberAlignment = EvaluateMSBuildProperty ("StructMemberAlignment").ToLower();

                switch (StructMemberAlignment) {
                    case "1byte":
                        res += " /Zp1";
                        break;
                    case "2bytes":
                        res += " /Zp2";
                        break;
                    case "4bytes":
                        res += " /Zp4";
                        break;
                    case "8bytes":
                        res += " /Zp8";
                        break;
                    case "16bytes":
                        res += " /Zp16";
                        break;
                }
            }
            return res;
        }
        /// <summary>
        /// RTTI is three-way. "true" gives /GR or the _CPPRTTI define. "false" gives /GR- only when
        /// the file is not managed, and always gives -fno-rtti in Clang. An empty value is treated
        /// as enabled for Clang. Example: RuntimeTypeInfo "false" with CompileAsManaged "true"
        /// emits nothing for ObmeRix.
        /// </summary>
        private string Get_RuntimeTypeInfo()
        {
            string res = string.Empty;
            string RuntimeTypeInfo = EvaluateMSBuildProperty ("RuntimeTypeInfo").ToLower();
            string CompileAsManaged = string.Empty;

            // CompileAsManaged stays empty when WP80ToolSetPath evaluates to non-empty text. The
            // check below treats an empty value the same as "false".
            if (string.IsNullOrEmpty(fCfg.Evaluate("$(WP80ToolSetPath)")))
                CompileAsManaged = EvaluateMSBuildProperty ("CompileAsManaged").ToLower();

            if (RuntimeTypeInfo.Equals ("true")) {
                if (preprocessor == PreprocessorEnum.ObmeRix)
                    res += " /GR";
                else if (preprocessor == PreprocessorEnum.Clang)
                    res += " -D \"_CPPRTTI\"";
            }
            else if (RuntimeTypeInfo.Equals ("false")) {
                if (preprocessor == PreprocessorEnum.ObmeRix) {
                    if (CompileAsManaged.Equals ("false") || string.IsNullOrEmpty (CompileAsManaged))
                        res += " /GR-";
                }
                else if (preprocessor == PreprocessorEnum.Clang)
                    res += " -fno-rtti";
            }
            else if (string.IsNullOrEmpty (RuntimeTypeInfo) && preprocessor == PreprocessorEnum.Clang)
                res += " -D \"_CPPRTTI\"";


            return res;
        }
        /// <summary>
        /// Returns the /Yc or /Yu switch, for ObmeRix only. The out parameters give the header
        /// name, the resolved pch output path, and whether this file creates the pch. Clang gets no
        /// switch here, but it still uses the out values for the include directory added later.
        /// </summary>
        private string Get_PrecompiledHeader(out string PrecompHeaderOutput, out string PrecompiledHeaderFile, out bool Create)
        {
            string res = string.Empty;

            Create = false;
            PrecompiledHeaderFile = string.Empty;
            string intDir = string.Empty;
            PrecompHeaderOutput = string.Empty;

            // Both names are read before the mode switch, so they are returned even when the file
            // neither creates nor uses a pch.
            PrecompiledHeaderFile = EvaluateMSBuildProperty ("PrecompiledHeaderFile");
            PrecompHeaderOutput = EvaluateMSBuildProperty ("PrecompiledHeaderOutputFile");

            string PrecompiledHeader = EvaluateMSBuildProperty ("PrecompiledHeader").ToLower();
            switch (PrecompiledHeader) {
                case "create":
                    if (preprocessor == PreprocessorEnum.ObmeRix)
                        res += " /Yc\"" + PrecompiledHeaderFile + "\"";
                    Create = true;
                    break;
                case "use":
                    if (preprocessor == PreprocessorEnum.ObmeRix)
                        res += " /Yu\"" + PrecompiledHeaderFile + "\"";
                    break;
            }

            // intDir holds the value returned by AppInstance.GetVCProjectDir. It matters only for
            // the prefix stripping in the Create branch below.
            intDir = AppInstance.GetVCProjectDir (this.projectItem);

            // Output precomiled header file                           
            if (string.IsNullOrEmpty (PrecompHeaderOutput)) {
                // This derives the output path from the header name. Example: "inc\stdafx.h" gives
                // "inc\stdafx.pch". A bare "stdafx.h" has an empty directory part, so the result
                // is just "stdafx.pch".
                if (!string.IsNullOrEmpty (PrecompiledHeaderFile)) {
                    PrecompHeaderOutput = Path.Combine (Path.GetDirectoryName (PrecompiledHeaderFile),
                                                        Path.GetFileNameWithoutExtension (PrecompiledHeaderFile) + ".pch"
                                                        );
                }
                else if (Create) {
                    // According http://msdn.microsoft.com/ru-ru/library/ycb33778(v=vs.110).aspx	
                    // if PrecompHeaderOutput and PrecompiledHeaderFile are not defined
                    // precompiled file name should be sourceFileName + ".pch"
                    // But evbenor-studio sets IF_FILE (-o ...) as followed:
                    // relative discs root path + relative path to source file + source file name

                    PrecompHeaderOutput = Path.GetDirectoryName (sourceFileName) + System.IO.Path.DirectorySeparatorChar
                                        + Path.GetFileNameWithoutExtension (sourceFileName) + ".pch";

                    // if <PrecompHeaderOutput> file is not defined in VS Project Properties pane
                    // VS compiles pch with this path into IntDir folder.
                    // (according http://msdn.microsoft.com/ru-ru/library/ycb33778(v=vs.110).aspx,
                    // default value is IntDir + filename)
                    // Note that Intermediate Directory can be placed not in the project dir
                    // but outside of it. So if PrecompHeaderOutput is defined as found above
                    // we have to escape underlying folders to IntDir
                    // for instance it can be
                    // Source: C: \Repos\TestConsoleCSharpVC\TestConsoleCSharpVC\pch.cpp
                    // Project: C: \Repos\TestConsoleCSharpVC\TestConsoleCSharpVC\TestConsoleCSharpVC.vcxproj
                    // PrecompHeaderOutput: \C\Repos\TestConsoleCSharpVC\TestConsoleCSharpVC\pch.pch
                    // IntDir: "..\..\TestCSharp_TestCpp\...
                    // So we should process pch-files from this path

                    if (!string.IsNullOrEmpty (intDir) && PrecompHeaderOutput.StartsWith (intDir)) {
                        // The matching prefix is removed and a single separator is put in front.
                        // Example: intDir "C:\p" and the derived path "C:\p\sub\pch.pch" give
                        // "\sub\pch.pch".
                        PrecompHeaderOutput = System.IO.Path.DirectorySeparatorChar
                                            + PrecompHeaderOutput.Replace (intDir, string.Empty).
                                            TrimStart(new char[] { System.IO.Path.DirectorySeparatorChar });
                    }
                }
            }
            else  {
                // An explicit output with no extension gets ".pch" appended. Example: "Debug\out"
                // becomes "Debug\out.pch", while "x.pch" is left unchanged.
                if (string.IsNullOrEmpty (Path.GetExtension (PrecompHeaderOutput)))
                    PrecompHeaderOutput += ".pch";
            }
            return res;
        }
        /// <summary>
        /// This helper receives the already translated additional options so that Clang never gets
        /// a second, conflicting -x. For ObmeRix, "Default" emits nothing and the compiler decides
        /// by extension.
        /// </summary>
        private string Get_CompileAs(string AdditionalOptions)
        {
            string retStr = string.Empty;
            string CompileAs = EvaluateMSBuildProperty ("CompileAs").ToLower();

            switch (CompileAs) {
                case "compileasc":
                    if (preprocessor == PreprocessorEnum.ObmeRix)
                        retStr += " /TC";
                    else {
                        // A C file in Clang also undefines __STDC_VERSION__. This is skipped when
                        // the options already force "-x c++".
                        if (!AdditionalOptions.Contains ("-x c++")) {
                            retStr += " -x c -U \"__STDC_VERSION__\"";
                        }
                    }
                    break;
                case "compileascpp":
                    if (preprocessor == PreprocessorEnum.ObmeRix)
                        retStr += " /TP";
                    else
                        retStr += " -x c++";
                    break;
                case "default":
                    // For Clang, "Default" picks the language from the extension. Example:
                    // "main.C" matches ".c" case-insensitively and gets "-x c", unless "-x c++" is
                    // already present.
                    if (preprocessor != PreprocessorEnum.ObmeRix) {
                        // We should check file extension and add corresponding -x parameter.
                        if (Path.GetExtension (sourceFileName).Equals (".c", StringComparison.InvariantCultureIgnoreCase)) {
                            if (!AdditionalOptions.Contains ("-x c++"))
                                retStr += " -x c -U \"__STDC_VERSION__\"";
                        }
                        else {
                            // The trailing space in "-x c " keeps "-x c++" from counting as a C
                            // switch.
                            if (!AdditionalOptions.Contains ("-x c "))
                                retStr += " -x c++";
                        }
                    }
                    break;
            }
            return retStr;
        }
        /// <summary>
        /// UndefineAllPreprocessorDefinitions becomes /u for ObmeRix. In every other dialect it
        /// becomes -undef.
        /// </summary>
        private string Get_UndefineAllDefines()
        {
            string res = string.Empty;
            if (EvaluateMSBuildProperty ("UndefineAllPreprocessorDefinitions").ToLower().Equals("true")) {
                if (preprocessor == PreprocessorEnum.ObmeRix)
                    res += " /u";
                else
                    res += " -undef";
            }
            return res;
        }
        /// <summary>
        /// Emitted only for ObmeRix. Only fast, precise and strict are recognised.
        /// </summary>
        private string Get_FloatingPointModel()
        {
            string res = string.Empty;
            if (preprocessor == PreprocessorEnum.ObmeRix) {
                string floatModel = EvaluateMSBuildProperty ("FloatingPointModel").ToLower();

                switch (floatModel) {
                    case "fast":
                        res += " /fp:fast";
                        break;
                    case "precise":
                        res += " /fp:precise";
                        break;
                    case "strict":
                        res += " /fp:strict";
                        break;
                }
            }
            return res;
        }
        /// <summary>
        /// Emitted only for ObmeRix, and only for "true".
        /// </summary>
        private string Get_UseFullPaths()
        {
            string res = string.Empty;
            if (preprocessor == PreprocessorEnum.ObmeRix) {
                if (EvaluateMSBuildProperty ("UseFullPaths").ToLower().Equals ("true"))
                    res += " /FC";
            }
            return res;
        }
        /// <summary>
        /// For Clang, "true" gives -pedantic, plus __STDC__=1 when the file is compiled as C.
        /// "false" or an empty value defines _MSC_EXTENSIONS instead. Any other value emits
        /// nothing.
        /// </summary>
        private string Get_DisableLanguageExtensions()
        {
            string res = string.Empty;
            string disableLanguageExtensions = EvaluateMSBuildProperty ("DisableLanguageExtensions").ToLower();

            if (disableLanguageExtensions.Equals ("true")) {
                if (preprocessor == PreprocessorEnum.ObmeRix)
                    res += " /Za";
                else if (preprocessor == PreprocessorEnum.Clang) {
                    res += " -pedantic";
                    if (EvaluateMSBuildProperty ("CompileAs").ToLower().Equals ("compileasc"))
                        res += " -D \"__STDC__=1\"";
                }
            }
            else if (disableLanguageExtensions.Equals ("false") || string.IsNullOrEmpty (disableLanguageExtensions)) {
                if (preprocessor == PreprocessorEnum.Clang)
                    res += " -D \"_MSC_EXTENSIONS\"";
            }
            return res;
        }
        /// <summary>
        /// On x64 only AVX is considered for ObmeRix. Clang gets _M_IX86_FP=0 whatever the setting
        /// is, and the method returns before the 32-bit table. Other platforms use the table.
        /// Example: Win32 with StreamingSIMDExtensions2 gives /arch:SSE2 or _M_IX86_FP=2.
        /// </summary>
        private string Get_EnableEnhancedInstructionSet()
        {
            string res = string.Empty;
            string EnableEnhancedInstructionSet = EvaluateMSBuildProperty ("EnableEnhancedInstructionSet");

            if (currentPlatform.Equals ("x64", StringComparison.InvariantCultureIgnoreCase)) {
                // For x64 we should add IX86_FP parameter only for clang
                if (preprocessor == PreprocessorEnum.ObmeRix) {
                    if (EnableEnhancedInstructionSet.Equals ("advancedvectorextensions",
                                                             StringComparison.InvariantCultureIgnoreCase)) {
                        res += " /arch:AVX";
                    }
                }
                if (preprocessor == PreprocessorEnum.Clang) {
                    res += " -D \"_M_IX86_FP=0\"";
                }
                return res;
            }
            if (preprocessor == PreprocessorEnum.ObmeRix) {
                switch (EnableEnhancedInstructionSet.ToLower()) {
                    case "streamingsimdextensions":
                        res += " /arch:SSE";
                        break;
                    case "streamingsimdextensions2":
                        res += " /arch:SSE2";
                        break;
                    case "advancedvectorextensions":
                        res += " /arch:AVX";
                        break;
                    case "noextensions":
                        res += " /arch:IA32";
                        break;
                    case "notset":
                        break;
                }
            }
            else if (preprocessor == PreprocessorEnum.Clang) {
                // For Clang, NoExtensions adds no define, while NotSet is treated like SSE2 and
                // defines _M_IX86_FP=2.
                switch (EnableEnhancedInstructionSet.ToLower()) {
                    case "streamingsimdextensions":
                        res += " -D \"_M_IX86_FP=1\"";
                        break;
                    case "streamingsimdextensions2":
                        res += " -D \"_M_IX86_FP=2\"";
                        break;
                    case "advancedvectorextensions":
                        res += " -D \"_M_IX86_FP=2\"";
                        break;
                    case "notset":
                        res += " -D \"_M_IX86_FP=2\"";
                        break;
                }
            }
            return res;
        }
        /// <summary>
        /// SmallerTypeCheck "true" gives /RTCc for ObmeRix, or the shared runtime-checks define for
        /// Clang.
        /// </summary>
        private string Get_SmallerTypeCheck()
        {
            string res = string.Empty;
            if (EvaluateMSBuildProperty ("SmallerTypeCheck").ToLower().Equals ("true")) {
                if (preprocessor == PreprocessorEnum.ObmeRix)
                    res += " /RTCc";
                else if (preprocessor == PreprocessorEnum.Clang)
                    res += " -D \"__MSVC_RUNTIME_CHECKS\"";
            }
            return res;
        }
        /// <summary>
        /// Each runtime-check mode has its own /RTC switch in ObmeRix, but all of them map to the
        /// one __MSVC_RUNTIME_CHECKS define in Clang.
        /// </summary>
        private string Get_BasicRuntimeChecks()
        {
            string res = string.Empty;
            string BasicRuntimeChecks = EvaluateMSBuildProperty ("BasicRuntimeChecks").ToLower();

            switch (BasicRuntimeChecks) {
                case "enablefastchecks":
                    if (preprocessor == PreprocessorEnum.ObmeRix)
                        res += " /RTC1";
                    else if (preprocessor == PreprocessorEnum.Clang)
                        res += " -D \"__MSVC_RUNTIME_CHECKS\"";
                    break;
                case "stackframeruntimecheck":
                    if (preprocessor == PreprocessorEnum.ObmeRix)
                        res += " /RTCs";
                    else if (preprocessor == PreprocessorEnum.Clang)
                        res += " -D \"__MSVC_RUNTIME_CHECKS\"";
                    break;
                case "uninitializedlocalusagecheck":
                    if (preprocessor == PreprocessorEnum.ObmeRix)
                        res += " /RTCu";
                    else if (preprocessor == PreprocessorEnum.Clang)
                        res += " -D \"__MSVC_RUNTIME_CHECKS\"";
                    break;
            }
            return res;
        }
        /// <summary>
        /// Acts only when the value is explicitly "false". Clang then gets both wchar_t defines.
        /// </summary>
        private string Get_TreatWcharAsNative()
        {
            string res = string.Empty;

            if (EvaluateMSBuildProperty ("TreatWChar_tAsBuiltInType").ToLower().Equals ("false")) {
                if (preprocessor == PreprocessorEnum.ObmeRix)
                    res += " /Zc:wchar_t-";
                else if(preprocessor == PreprocessorEnum.Clang)
                    res += " -D \"_WCHAR_T_DEFINED\" -D \"_NATIVE_WCHAR_T_DEFINED\"";
            }
            return res;
        }
        /// <summary>
        /// OmitDefaultLibName "true" gives /Zl for ObmeRix, or the _VC_NODEFAULTLIB define for
        /// Clang.
        /// </summary>
        private string Get_OmitDefaultLibraryName()
        {
            string res = string.Empty;
            if (EvaluateMSBuildProperty ("OmitDefaultLibName").ToLower().Equals ("true")) {
                if (preprocessor == PreprocessorEnum.ObmeRix)
                    res += " /Zl";
                else if (preprocessor == PreprocessorEnum.Clang)
                    res += " -D \"_VC_NODEFAULTLIB\"";
            }
            return res;
        }
        private string Get_CompileAsWinRT()
        {
            string res = string.Empty;
            string supportedToolsetVersion = 
                   ((MSVCProjectEngine)ObmeRix.Package.CppProjectEngineInstance).GetSupportedToolSetVersion (projectItem);

            // The toolset version must be exactly "11.0", "12.0" or "14.0". Anything else,
            // including an empty value, emits nothing.
            if (string.IsNullOrEmpty (supportedToolsetVersion) ||
                (!supportedToolsetVersion.Equals ("11.0") &&
                 !supportedToolsetVersion.Equals ("12.0") &&
                 !supportedToolsetVersion.Equals ("14.0"))) {
                return res;
            }
            if (fCLRule.GetEvaluatedPropertyValue ("CompileAsWinRT").ToLower().Equals ("true")) {
                if (preprocessor == PreprocessorEnum.ObmeRix)
                    res += " /ZW";
                else if (preprocessor == PreprocessorEnum.Clang)
                    res += " -D \"__cplusplus_winrt\"";
            }
            return res;
        }
        /// <summary>
        /// Public, and used only for ObmeRix. It emits /Fo with the configuration's IntDir, read
        /// from the project configuration rather than from the file's rule storage.
        /// </summary>
        public string Get_IntermediateDirectory()
        {
            string res = string.Empty;

            // Works only for EVBENOR-Studio preprocessor
            if (preprocessor != PreprocessorEnum.ObmeRix)
                return res;

            string Fo_Value = cfg.GetEvaluatedPropertyValue ("IntDir");

            if (string.IsNullOrEmpty (Fo_Value))
                return res;

            // Quotes are stripped only when the value is quoted at both ends.
            if (Fo_Value.StartsWith ("\"") && Fo_Value.EndsWith ("\"")) {
                Fo_Value = Fo_Value.Trim(new char[] { '"' });
            }
            
            // A trailing backslash is doubled so that it does not escape the closing quote added
            // below. Example: "Debug\" becomes /Fo"Debug\\".
            if (Fo_Value.EndsWith ("\\"))
                Fo_Value += "\\";

            res += " /Fo\"" + Fo_Value + "\"";
            return res;
        }
        /// <summary>
        /// Assembles the complete line. The order matters: project options come first, then the
        /// system include dirs, the pch directory and (Clang) the file's own directory, then the
        /// preprocess-only switches, the raw additional options and the source. Returns empty when
        /// the per-file compiler tool is not available.
        /// </summary>
        public string GenerateCompilerCommandLine()
        {
            // Any helper that returns an empty string adds nothing, because each non-empty result
            // already carries its own leading space.
            string commandLine = string.Empty;

            // A file with no per-file compiler tool yields an empty line. The caller receives ""
            // instead of a partial command.
            if (ctf == null)
                return string.Empty;
            string CompilerVersion = string.Empty;

            // The compiler version is looked up only for Clang, where it selects the MSC version
            // defines near the end.
            if (preprocessor == PreprocessorEnum.Clang)
                CompilerVersion = GetCompilerVersion();

            // A fixed marker define comes first in both dialects.
            if (preprocessor == PreprocessorEnum.ObmeRix)
                commandLine += " /D\"EVBENOR_STUDIO\"";
            else if (preprocessor == PreprocessorEnum.Clang)
                commandLine += " -D \"EVBENOR_STUDIO\"";

            commandLine += Get_CommonLanguageRuntime();

            // Computed early because Get_CompileAs needs the translated text, but it is appended
            // only near the end of the line.
            string AdditionalOptions = Get_AdditionalOptions();
            #region Computing PrecompilePrecompiledHeader
            string PrecompiledHeaderFile = string.Empty;
            string PrecompHeaderOutput = string.Empty;
            bool CreatPrecompiledHeader = false;

            // The pch step runs before Get_ForceIncludeFiles. This way the dictionary entry for
            // this file's pch output may already be recorded when RestoreHeadersFromPch looks it
            // up.
            string PrecompiledHeaderParameter = Get_PrecompiledHeader (out PrecompHeaderOutput, out PrecompiledHeaderFile, out CreatPrecompiledHeader);
            string IncLineWithPrecompHeaderDir = AddToIncludesPrecompiledHeaderDir (PrecompHeaderOutput,
                                                                                    CreatPrecompiledHeader,
                                                                                    PrecompiledHeaderFile);
            #endregion

            commandLine += Get_AdditionalIncludes();
            commandLine += Get_WarnAsError();
            commandLine += Get_PreprocessorDefinitions();
            commandLine += Get_IgnoreStandInc();
            commandLine += Get_OpenMP();
            commandLine += Get_ForceIncludeFiles();
            commandLine += Get_Undefines();
            commandLine += Get_StringPooling();
            commandLine += Get_MinimalRebuild();
            commandLine += Get_ExceptionHandling();
            commandLine += Get_Runtimelibrary();
            commandLine += Get_StructMemberAlignment();
            commandLine += Get_RuntimeTypeInfo();
            commandLine += PrecompiledHeaderParameter;
            commandLine += Get_CompileAs(AdditionalOptions);
            commandLine += Get_UndefineAllDefines();

            commandLine += Get_FloatingPointModel();
            commandLine += Get_UseFullPaths();

            commandLine += Get_DisableLanguageExtensions();
            commandLine += Get_EnableEnhancedInstructionSet();
            commandLine += Get_SmallerTypeCheck();
            commandLine += Get_BasicRuntimeChecks();

            commandLine += Get_TreatWcharAsNative();
            commandLine += Get_OmitDefaultLibraryName();

            commandLine += Get_CompileAsWinRT();
            commandLine += Get_IntermediateDirectory();
            // /Wp64 comes straight from the per-file tool's property rather than through the rule
            // storage.
            if (ctf.Detect64BitPortabilityProblems && preprocessor == PreprocessorEnum.ObmeRix)
                commandLine += " /Wp64";
            #region includeDirs

            // Filling commandLine with paths to included directories
            List<string> IncludeDirs = new List<string>();
            // The engine's include directories are joined with ';' so that they reuse
            // SplitDirectoriesOrFiles. The trailing ';' leaves an empty last entry, which is
            // skipped there.
            IncludeDirs.AddRange (((MSVCProjectEngine)ObmeRix.Package.CppProjectEngineInstance).GetVCIncludeDirs (cfg, projectItem));

            string AllIncludeDirs = string.Empty;
            foreach (var incDir in IncludeDirs)
            {
                AllIncludeDirs += incDir + ";";
            }

            if (preprocessor == PreprocessorEnum.ObmeRix)
                commandLine += SplitDirectoriesOrFiles (AllIncludeDirs, "/I", true, preprocessor);
            else
                commandLine += SplitDirectoriesOrFiles (AllIncludeDirs, "-I ", true, preprocessor);
            #endregion
            #region Precompiled

            // The pch header directory follows the engine's include directories. Clang then also
            // gets the source file's own directory.
            commandLine += IncLineWithPrecompHeaderDir;
            #endregion

            // Add to include current file directory
            if (preprocessor != PreprocessorEnum.ObmeRix) {
                commandLine += AddCurFileDirToIncludes();
            }

            if (preprocessor == PreprocessorEnum.ObmeRix)
                commandLine += " /nologo";

            if (preprocessor == PreprocessorEnum.ObmeRix)
                commandLine += " /Od";
                
            // /P /c or -E makes the run preprocess only. /W0 or -w then silences warnings.
            if (preprocessor == PreprocessorEnum.ObmeRix)
                commandLine += " /P /c";
            else
                commandLine += " -E";

            if (preprocessor == PreprocessorEnum.ObmeRix)
                commandLine += " /W0";
            else if (preprocessor == PreprocessorEnum.Clang)
                commandLine += " -w";
            // The additional options are appended after the generated switches. For ObmeRix they
            // are the raw cl options; for Clang they are already translated.
            commandLine += " " + AdditionalOptions;

            // ObmeRix gets only the quoted source path. Clang gets an explicit -o output and the
            // source path below, both with forward slashes.
            if (preprocessor == PreprocessorEnum.ObmeRix)
                commandLine += " \"" + sourceFileName + "\"";

            if (preprocessor == PreprocessorEnum.Clang) {

                // Clang's architecture macros for the selected platform are undefined. IA64 and
                // Itanium additionally define _M_IA64 and _WIN64.
                if (currentPlatform.Equals ("x64", StringComparison.InvariantCultureIgnoreCase))
                    commandLine += " -U \"__x86_64__\" -U \"__x86_64\" -U \"__LP64__\" -U \"_LP64\"";
                else if (currentPlatform.Equals ("Win32", StringComparison.InvariantCultureIgnoreCase))
                    commandLine += " -U \"__i386__\" -U \"i386\"";
                else if (currentPlatform.Equals ("IA64",StringComparison.InvariantCultureIgnoreCase) ||
                         currentPlatform.Equals ("Itanium", StringComparison.InvariantCultureIgnoreCase))
                    commandLine += " -U \"__i386__\" -U \"i386\" -U \"_M_IX86\" -D \"_M_IA64\" -D \"_WIN64\"";

                // Windows target defines are added and the GCC version macros are removed.
                commandLine += " -D \"__GCCXML__ \" -D \"WIN32\" -D \"_WINDOWS\" -D \"_WIN32\" " +
                               "-U \"__GNUC__\" -U \"__GNUG__\" -U \"__GNUC_MINOR__\" -U \"__GNUC_PATCHLEVEL__\"";
                // ShouldCompileAsC inspects the line built so far, so this check must come after
                // the -x switches have been appended.
                if (!Common.ShouldCompileAsC (commandLine, sourceFileName, preprocessor, currentPlatform))
                    commandLine += " -D \"__cplusplus=199711L\"";

                // Clang's own identification and SSE/MMX feature macros are undefined, and MS
                // extensions plus MSVC-style diagnostics are turned on.
                commandLine += " -U __clang__"; // disable clang-specific extensions
                commandLine += " -U \"__SSE__\" -U \"__SSE2__\" -U \"__MMX__\"";
                commandLine += " -fms-extensions -fdiagnostics-format=msvc";
                // Each supported version maps to a fixed set of -fmsc-version, _MSC_VER-family,
                // MFC and ATL values. An empty version skips this block, and any other version
                // throws ObmeRixException.
                if(!string.IsNullOrEmpty(CompilerVersion)) {
                    switch (CompilerVersion) {
                        case "8.0":
                            commandLine += " -fmsc-version=1400 -D \"_MSC_VER=1400\" -D \"_MSC_FULL_VER=140050727\" -D \"_MFC_VER=0x0800\" -D \"_ATL_VER=0x0800\"";
                            break;
                        case "9.0":
                            commandLine += " -fmsc-version=1500 -D \"_MSC_VER=1500\" -D \"_MSC_FULL_VER=150020706\" -D \"_MFC_VER=0x0900\" -D \"_ATL_VER=0x0900\"";
                            break;
                        case "10.0":
                            commandLine += " -fmsc-version=1600 -D \"_MSC_VER=1600\" -D \"_MSC_FULL_VER=160040219\" -D \"_MFC_VER=0x0A00\" -D \"_ATL_VER=0x0A00\"";
                            break;
                        case "11.0":
                            commandLine += " -fmsc-version=1700 -D \"_MSC_VER=1700\" -D \"_MSC_FULL_VER=170050727\" -D \"_MFC_VER=0x0B00\" -D \"_ATL_VER=0x0B00\"";
                            break;
                        case "12.0":
                            commandLine += " -fmsc-version=1800 -D \"_MSC_VER=1800\" -D \"_MSC_FULL_VER=180021005\" -D \"_MFC_VER=0x0C00\" -D \"_ATL_VER=0x0C00\"";
                            break;
                        case "14.0":
                            commandLine += " -fmsc-version=1900 -D \"_MSC_VER=1900\" -D \"_MSC_FULL_VER=190023026\" -D \"_MFC_VER=0x0E00\" -D \"_ATL_VER=0x0E00\"";
                            break;
                        default:
                            throw new ObmeRixException ("Compiler version is not supported: " + CompilerVersion);
                    }
                }
                // ifileName is the output path given to the constructor, written with forward
                // slashes.
                commandLine += " -o \"" + ifileName.Replace('\\','/') + "\"";
                commandLine += " \"" + sourceFileName.Replace('\\', '/') + "\"";
            }

            return commandLine;
        }
        /// <summary>
        /// Returns the first version in EnvironmentUtils.SupportedMSVC whose VC ProductDir registry
        /// value names the same directory as the preprocessor install dir. The comparison is
        /// case-insensitive on full paths. The result is empty when the item is not a VCFile, when
        /// nothing matches, or after any exception, which is reported through ProcessInternalError.
        /// </summary>
        private string GetCompilerVersion()
        {
            try {
                if (!(projectItem.Object is VCFile))
                    return string.Empty;

                string preprocDir = ((MSVCProjectEngine)ObmeRix.Package.CppProjectEngineInstance).GetPreprocessorInstallDir (projectItem);
                if (!string.IsNullOrEmpty (preprocDir)) {
                    var dir = new DirectoryInfo (preprocDir);
                    foreach (var ver in EnvironmentUtils.SupportedMSVC) {
                        // Registry.GetValue returns null when the key is missing. The "as string"
                        // cast also turns non-string values into null, so such versions are
                        // skipped.
                        var productDir = Registry.GetValue (
                            string.Format ("HKEY_LOCAL_MACHINE\\Software\\Microsoft\\VisualStudio\\{0}\\Setup\\VC", ver),
                                           "ProductDir", null) as string;
                        if (!string.IsNullOrEmpty (productDir) &&
                            dir.FullName.Equals (new DirectoryInfo (productDir).FullName, StringComparison.CurrentCultureIgnoreCase)) {
                            return ver;
                        }
                    }
                }
                return string.Empty;
            }
            catch (Exception ex) {
                Utility.ProcessInternalError (ex, ObmeRix.AppInstance.GetSolution ());
                return string.Empty;
            }
        }
        /// <summary>
        /// Emits one paramName plus a quoted item per entry. Macros are evaluated first, then
        /// commas outside quotes become ';' and backslashes become '/'. Directories get a trailing
        /// '/'. Example: "inc;C:\a b" with "/I" gives /I"inc/" /I"C:/a b/". For Clang, "-I " gives
        /// -I "inc/".
        /// </summary>
        private string SplitDirectoriesOrFiles(string strForSplit, string paramName, bool directory, 
                                               PreprocessorEnum preprocessor)
        { 
            using(new TraceGuard(MethodBase.GetCurrentMethod().Name, strForSplit,
                                 System.Diagnostics.TraceEventType.Information)) { 
                string res = string.Empty;
                if(string.IsNullOrEmpty (strForSplit))
                    return string.Empty;

                // Macros such as $(ProjectDir) are expanded against the project configuration
                // before any splitting. A result of exactly one space is treated as empty.
                strForSplit = cfg.Evaluate (strForSplit);
                if (strForSplit == " ")
                    return string.Empty;

                strForSplit = PrepareDirectoriesOrFilesForSplit (strForSplit);

                string[] dirOrFiles = strForSplit.Split (new char[] { ';' });

                for (int i = 0; i < dirOrFiles.Length; i++) {
                    string sp = dirOrFiles[i];

                    // After backslashes become '/', an escaped quote \" appears as /". The leading
                    // slash is dropped so that the quote check below sees the quote. The backslash
                    // form is handled the same way.
                    if (sp.StartsWith ("/\""))
                        sp = sp.TrimStart (new char[] { '/' });
                    if (sp.StartsWith ("\\\""))
                        sp = sp.TrimStart (new char[] { '\\' });

                    // Surrounding quotes are removed only when present at both ends. The remaining
                    // text is trimmed, and empty entries are skipped.
                    if (sp.StartsWith ("\"") && sp.EndsWith ("\""))
                        sp = sp.Trim (new char[] { '"' });
                    
                    sp = sp.Trim();

                    if (string.IsNullOrEmpty (sp)) continue;
                    // An entry that is exactly /"/ is skipped as well.
                    if (sp == "/\"/") continue;

                    if (directory) {
                        if (!sp.EndsWith ("/"))
                            sp += "/";

                        if (preprocessor == PreprocessorEnum.Clang) {
                            if(sp.EndsWith("\\"))
                                sp = sp.TrimEnd(new char[] {'\\'});
                            sp = sp.Replace ('\\', '/');
                        }
                    }

                    // Quotes are added only when the entry has neither a leading nor a trailing
                    // quote.
                    if (!sp.StartsWith ("\"") && !sp.EndsWith ("\""))
                        sp = "\"" + sp + "\"";

                    res += " " + paramName + sp;
                }

                TraceGuard.TraceMessage("#D118DD8#-6 SplitDirectoriesOrFiles: returning with processed line",
                                        System.Diagnostics.TraceEventType.Information);
                TraceGuard.TraceMessage("#D118DD8#-6 " + res, System.Diagnostics.TraceEventType.Information);
                return res;
            }
        }

        /// <summary>
        /// Walks the text once, and quot flips on every '"'. A comma outside quotes becomes ';',
        /// and every backslash becomes '/', including those inside quotes. Example: a,"b\c,d"
        /// becomes a;"b/c,d".
        /// </summary>
        private string PrepareDirectoriesOrFilesForSplit(string strForSplit)
        {
            StringBuilder sb = new StringBuilder ();
            bool quot = false;
            for (int i = 0; i < strForSplit.Length; i++) {
                char c = strForSplit[i];
                if (c == ',' && !quot) c = ';';
                if (c == '\"') quot = !quot;
                if (c == '\\') c = '/';
                sb.Append (c);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Splits on both ',' and ';' and skips empty entries. In the value after the first '=',
        /// backslashes are doubled and quotes are escaped, and the whole entry is then quoted.
        /// Example: A;B="x" with "/D" gives /D"A" /D"B=\"x\"".
        /// </summary>
        private string SplitDefines(string strForSplit, string paramName)
        { 
            string res = string.Empty;
            if (string.IsNullOrEmpty (strForSplit))
                return string.Empty;

            string[] Values = strForSplit.Split (new char[] { ',', ';' });
            for (int i = 0; i < Values.Length; i++) {
                string val = Values[i].Trim();

                if (string.IsNullOrEmpty (val)) continue;
                // An entry written as \"\" is skipped.
                if (val == "\\\"\\\"") continue;

                if (val.Contains ("=")) {
                    string tmp = val.Substring (val.IndexOf ("=") + 1);
                    val = val.Substring (0, val.IndexOf ("=")) + "=" + tmp.Replace ("\\", "\\\\").Replace ("\"", "\\\"");
                }

                // The condition uses "||", so a value quoted on only one side gets wrapped in
                // quotes again.
                if (!val.StartsWith ("\"") || !val.EndsWith ("\""))
                    val = "\"" + val + "\"";

                res += " " + paramName + val;
            }
            return res;
        }
        /// <summary>
        /// Adds the directory of the resolved pch header as an include path. This lets Clang, or a
        /// file that only uses the pch, find the header. Example: "C:\src\stdafx.h" gives
        /// /I"C:\src" or -I "C:/src". The result is empty when there is no pch output or no
        /// resolvable header.
        /// </summary>
        private string AddToIncludesPrecompiledHeaderDir(string PrecompileHeaderOutput, bool CreatPrecompiledHeader, 
                                                         string precompiledHeaderName)
        {
            string precompiledHeaderPath = string.Empty;
            string retPrecompiledHeaderDir = string.Empty;
            if (string.IsNullOrEmpty(PrecompileHeaderOutput))
                return string.Empty;

            precompiledHeaderPath = GetPrecompiledHeaderPath (CreatPrecompiledHeader,
                                                              PrecompileHeaderOutput, precompiledHeaderName);

            if (string.IsNullOrEmpty (precompiledHeaderPath))
                return string.Empty;

            string PrecompiledHeaderDir = Path.GetDirectoryName (precompiledHeaderPath);

            if (preprocessor == PreprocessorEnum.ObmeRix)
                retPrecompiledHeaderDir = string.Format (" /I\"{0}\"", PrecompiledHeaderDir);
            else if (preprocessor == PreprocessorEnum.Clang) {
                retPrecompiledHeaderDir = string.Format (" -I \"{0}\"", PrecompiledHeaderDir);
                retPrecompiledHeaderDir = retPrecompiledHeaderDir.Replace ('\\', '/');
                if(retPrecompiledHeaderDir.EndsWith("/"))
                    retPrecompiledHeaderDir = 
                                 retPrecompiledHeaderDir.TrimEnd (new char[] {'/'});
            }

            return retPrecompiledHeaderDir;
        }
        /// <summary>
        /// Resolves a pch output path to its header through a two-level cache: project unique name,
        /// then pch output path. The creator file contributes its source directory plus the header
        /// name; other files ask AppInstance. Only non-empty results are stored. Example: pch.cpp
        /// in C:\p creating "pch.h" records the output -&gt; "C:\p\pch.h".
        /// </summary>
        private string GetPrecompiledHeaderPath(bool creatPrecompiledHeader, string precompileHeaderOutput, 
                                                string precompiledHeaderName)
        {
            string projectUniqueName = projectItem.ContainingProject.UniqueName;
            if (string.IsNullOrEmpty (projectUniqueName))
                return string.Empty;

            string pathToPrecompiledHeader = string.Empty;
            Dictionary<string, string> headers; // key: pch; value: header
            ProcessingEngine.Instance.PrecompiledHeadersInCurrentRun.
                TryGetValue (projectUniqueName, out headers);

            // The per-project dictionary is created on first use, so later files of the same
            // project share it. RestoreHeadersFromPch also reads from it.
            if (headers == null) {
                headers = new Dictionary<string, string>();
                ProcessingEngine.Instance.PrecompiledHeadersInCurrentRun.Add (projectUniqueName, headers);
            }

            // A recorded entry wins over fresh resolution. This lets files that use the pch reuse
            // the path recorded by the file that created it.
            if (headers.ContainsKey (precompileHeaderOutput)) {
                pathToPrecompiledHeader = headers[precompileHeaderOutput];
            }
            else {
                if (creatPrecompiledHeader) {
                    pathToPrecompiledHeader = Path.Combine (Path.GetDirectoryName (sourceFileName), precompiledHeaderName);
                }
                else {
                    pathToPrecompiledHeader = AppInstance.GetPrecompiledHeaderPath (precompileHeaderOutput,
                                                                                    projectItem.ContainingProject);
                }
                if (!string.IsNullOrEmpty (pathToPrecompiledHeader)) {
                    headers.Add (precompileHeaderOutput, pathToPrecompiledHeader);
                }
            }
            return pathToPrecompiledHeader;
        }
        /// <summary>
        /// Clang gets the source file's directory as an include path. Example: "C:\p\a.cpp" gives
        /// -I "C:/p".
        /// </summary>
        private string AddCurFileDirToIncludes()
        {
            string res = " -I \"" + Path.GetDirectoryName (sourceFileName) + "\"";
            res = res.Replace ('\\', '/');
            if (res.EndsWith ("/"))
                res = res.TrimEnd(new char[] {'/'});
            return res;
        }
        /// <summary>
        /// Translates cl switches into Clang equivalents. Recognised switches are mapped, some are
        /// dropped, and unknown switches or bare arguments are ignored. A response file is read and
        /// translated recursively with IsInsideResponseFile set, so an @ inside it is skipped.
        /// Example: "/DFOO /I inc" gives -D FOO -I "inc/".
        /// </summary>
        private string TransformCommandLine_VCPPtoCLang(string OrigLine, bool compileAsC, bool IsInsideResponseFile)
        {
            // The leading space lets the first switch match the split pattern too.
            OrigLine = " " + OrigLine;
            string transfCommandLine = string.Empty;
            // The zero-width lookahead splits before each whitespace that is followed by '-', '/'
            // or '@'. Each piece therefore keeps its own argument, as in "/I inc".
            var splittedLine = System.Text.RegularExpressions.Regex.Split(OrigLine, "(?=\\s-|\\s/|\\s@)");
            foreach (var line in splittedLine) {
                string s = line.Trim();
                if (string.IsNullOrEmpty (s))
                    continue;
                try {
                    if (s[0] == '@') {
                        if (IsInsideResponseFile)
                            continue;
                        // It's a response file
                        s = s.Substring(1).Trim('"');
                        string responseFilePath = string.Empty;
                        // A relative response file path is resolved against the value returned by
                        // GetVCProjectDir. A missing file is skipped silently.
                        if (Path.IsPathRooted (s))
                            responseFilePath = s;
                        else
                            responseFilePath = AppInstance.GetVCProjectDir(projectItem) + Path.DirectorySeparatorChar + s;
                        if(!File.Exists(responseFilePath)) continue;
                        string resFileContents = File.ReadAllText (responseFilePath);
                        // Line breaks are flattened to spaces so that the recursive call splits
                        // the file's contents like ordinary command-line text.
                        resFileContents = resFileContents.Replace ("\r", string.Empty);
                        resFileContents = resFileContents.Replace ("\n", " ");
                        // We do not replace "\r"" and "\n" symbols manually because VCPP considers 
                        // response file content as a chain of items separated with white space.
                        // So we may ignore new string symbols inside response file.
                        transfCommandLine += " " + TransformCommandLine_VCPPtoCLang (resFileContents, compileAsC,
                                                                                     true);
                        continue;
                    }
                    // The switch character is removed, so "/D" and "-D" are handled alike. The
                    // checks below are prefix tests, which makes their order significant, for
                    // example "GR-" is tested before "GR".
                    if (s[0] == '/' || s[0] == '-') {
                        s = s.Substring (1);
                        if (s.StartsWith ("AI")) continue; // #using directory 
                        // /arch:SSE and /arch:SSE2 become _M_IX86_FP=1 and =2. SSE2 is excluded
                        // from the first test because it shares the prefix.
                        if (s.StartsWith ("arch:SSE") && !s.StartsWith ("arch:SSE2")) {
                            transfCommandLine += " -D \"_M_IX86_FP=1\"";
                            continue;
                        }
                        if (s.StartsWith ("arch:SSE2")) {
                            transfCommandLine += " -D \"_M_IX86_FP=2\"";
                            continue;
                        }
                        // Any switch starting with "C" or "c" is dropped here, before the later
                        // prefix tests are reached.
                        if (s.StartsWith ("C")) continue;
                        if (s.StartsWith ("c")) continue;
                        if (s.StartsWith ("clr")) continue; // /clr, /clr:pure, /clr:safe, /clr:noAssembly, /clr:oldSyntax
                        if (s.StartsWith ("D"))
                            transfCommandLine += " -D " + s.Substring ("D".Length).Trim();
                        else if (s.StartsWith ("EH"))
                            transfCommandLine += " -fexceptions";
                        else if (s.StartsWith ("FC")) continue;
                        else if (s.StartsWith ("FI"))
                            transfCommandLine += " -include " + s.Substring ("FI".Length).Trim();
                        else if (s.StartsWith ("fp")) continue;
                        else if (s.StartsWith ("FU")) continue; // use of a .NET file
                        else if (s.StartsWith ("GF")) continue;
                        else if (s.StartsWith ("Gm")) continue;
                        else if (s.StartsWith ("GR-")) transfCommandLine += " -fno-rtti";
                        else if (s.StartsWith ("GR")) transfCommandLine += " -D \"_CPPRTTI\"";
                        else if (s.StartsWith ("I")) {
                            // The include directory is unquoted, converted to forward slashes and
                            // given a trailing '/' before being quoted again.
                            string dirToInclude = s.Substring ("I".Length).Trim();
                            dirToInclude = dirToInclude.Trim ('"');
                            dirToInclude = dirToInclude.Replace ('\\', '/');
                            if (!dirToInclude.EndsWith ("/")) dirToInclude += "/";
                            transfCommandLine += " -I \"" + dirToInclude + "\"";
                        }
                        else if (s.StartsWith ("J")) {
                            // /J makes char unsigned, which maps to -funsigned-char plus the
                            // _CHAR_UNSIGNED define.
                            transfCommandLine += " -funsigned-char -D \"_CHAR_UNSIGNED\"";
                        }
                        else if(s.StartsWith("MD"))
                            transfCommandLine += " -D \"_MT\" -D \"_DLL\"";
                        else if (s.StartsWith ("MT"))
                            transfCommandLine += " -D \"_MT\"";
                        else if (s.StartsWith ("openmp") && !s.StartsWith ("openmp-"))
                            transfCommandLine += " -openmp -D \"_OPENMP\""; // may be not clang-compatible atm
                        else if (s.StartsWith ("RTC"))
                            transfCommandLine += " -D \"__MSVC_RUNTIME_CHECKS\"";
                        else if (s.StartsWith ("TC") || s.StartsWith("Tc")) // Compile the file as C code even if it doesn't have a .c extension.
                            transfCommandLine += " -x c -U \"__STDC_VERSION__\"";
                        else if (s.StartsWith ("TP") || s.StartsWith("Tp")) // Compile the file as C++ code even if it doesn't have a .cpp extension.
                            transfCommandLine += " -x c++";
                        else if (s.StartsWith ("U"))
                            transfCommandLine += " -U " + s.Substring ("U".Length).Trim();
                        else if (s.StartsWith ("u")) {
                            transfCommandLine += " -undef"; // -undef in clang and gcc seems to be the same
                        }
                        else if (s.StartsWith ("Wp64")) continue; // in /Wp64 64- and 32-bit portability issues produce warnings. Clang needs no such filter
                        else if (s.StartsWith ("X")) continue;  // We don't need to check /I-, LIB and PATH environment variable
                        else if (s.StartsWith ("Yc") || s.StartsWith ("Yu"))
                            continue; // precomiled headers may be in different directory and should be already preprocessed
                        else if (s.StartsWith ("Za")) {
                            // /Za gives -pedantic, and adds __STDC__=1 only when the file is
                            // compiled as C.
                            transfCommandLine += " -pedantic";
                            if (compileAsC)
                                transfCommandLine += " -D \"__STDC__=1\"";
                        }
                        else if (s.StartsWith ("Zc:wchar_t-"))
                            transfCommandLine += " -D \"_WCHAR_T_DEFINED\" -D \"_NATIVE_WCHAR_T_DEFINED\"";
                        else if (s.StartsWith ("Zl"))
                            transfCommandLine += " -D \"_VC_NODEFAULTLIB\"";
                    }
                } catch (Exception ex) {
                    // A failure on one piece is logged with the switch text, and translation
                    // continues with the next piece.
                    Utility.LogMessageFromExtension (string.Empty, string.Format (Resources.UnableToProcessSwitch,
                                                                                   s, ex.Message), string.Empty);
                }
            }
            return transfCommandLine;
        }
        /// <summary>
        /// Replaces the six MSBuildThisFile* macros with values taken from the property sheet path.
        /// Example: for "C:\props\a.props" they become "C:\props\", "props\", "a.props", the full
        /// path, "a" and ".props". Text with no "$(" is returned unchanged, as is any text when the
        /// sheet has no file.
        /// </summary>
        private string PreEvaluateMSBuldMacros(string OrigLine, VCPropertySheet sheet)
        {
            // Reference: https://msdn.microsoft.com/en-us/library/vstudio/c02as0cs.aspx

            if(string.IsNullOrEmpty(OrigLine) || !OrigLine.Contains("$(")) return OrigLine;

            string propSheetPath;
            if(string.IsNullOrEmpty(propSheetPath = sheet.PropertySheetFile))
                return OrigLine; // property sheet doesn't exist for this configuration
            FileInfo propSheetFi = new FileInfo (propSheetPath);
            var macros = new string[] {
                "$(MSBuildThisFileDirectory)", "$(MSBuildThisFileDirectoryNoRoot)",
                "$(MSBuildThisFile)", "$(MSBuildThisFileFullPath)",
                "$(MSBuildThisFileName)", "$(MSBuildThisFileExtension)" };
            // Each replacement sits at the same index as its macro in the array above.
            var macroReplacements = new string[6] {
                propSheetFi.Directory.FullName + Path.DirectorySeparatorChar,
                propSheetFi.Directory.FullName.Replace (Path.GetPathRoot (propSheetFi.FullName), String.Empty) + Path.DirectorySeparatorChar,
                propSheetFi.Name,
                propSheetFi.FullName,
                Path.GetFileNameWithoutExtension (propSheetFi.Name),
                propSheetFi.Extension};
            for (int i = 0; i < macros.Length; i++) {
                if (OrigLine.Contains(macros[i]))
                    OrigLine = OrigLine.Replace (macros[i], macroReplacements[i]);
            }

            return OrigLine;
        }

        /// <summary>
        /// The source path drives the pch name derivation, the extension-based -x choice, and the
        /// Clang include of the source directory.
        /// </summary>
        string sourceFileName = string.Empty;

        VCConfiguration cfg;
        VCFileConfiguration fCfg;
        /// <summary>
        /// ct is the project-level compiler tool, consulted only for CompileAsManaged in
        /// Get_CommonLanguageRuntime.
        /// </summary>
        VCCLCompilerTool ct;
        /// <summary>
        /// ctf is the per-file compiler tool. When it is null, no command line is built.
        /// </summary>
        VCCLCompilerTool ctf;

        ProjectItem projectItem;

        /// <summary>
        /// fCLRule is the rule storage for the per-file tool and is the source of every evaluated
        /// property.
        /// </summary>
        private IVCRulePropertyStorage fCLRule;
        string currentPlatform = string.Empty;
        /// <summary>
        /// ifileName is the preprocessed output path, used only by the Clang dialect in its -o
        /// option.
        /// </summary>
        string ifileName;
        PreprocessorEnum preprocessor;
    }
}
