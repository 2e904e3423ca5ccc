/*
 * Builds the command line that makes a compiler only preprocess one C/C++ source file of a Visual
 * C++ project. The PreprocessorEnum given to the constructor picks the form: MSVC switches with
 * /P, or Clang switches with -E. The constructor resolves the file's configurations, the
 * project-wide and per-file compiler tools, and the per-file rule storage. Each Get_ helper reads
 * one evaluated MSBuild property and returns a fragment that starts with a space, or an empty
 * string, and GenerateCompilerCommandLine joins these fragments in a fixed order.
 * ProcessingEngine.Instance.PrecompiledHeadersInCurrentRun is shared state:
 * GetPrecompiledHeaderPath fills it and RestoreHeadersFromPch reads it, so the precompiled-header
 * step has to run before the forced includes are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.VisualStudio.VCProjectEngine;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using System.IO;
using BelraVex.ObmeRix.CommonTypes;
using ObmeRix;

namespace BelraVex.ObmeRix
{
  /// <summary>
  /// Отвечает за генерацию командной строки запуска компилятора MSVC.
  /// </summary>
  public class MSVCParamsGenerator
  {
    /// <summary>
    /// Output path from the constructor; only the Clang branch uses it, as the -o target with
    /// backslashes turned into forward slashes.
    /// </summary>
    private string IfileName; ////Переданное в конструктор имя-файла    
    /// <summary>
    /// Every fragment is chosen by testing this against Original and Clang; some branches
    /// (Get_CompileAs, Get_UndefineAllDefines, the include list, -E) treat any non-Original value
    /// the same way as Clang.
    /// </summary>
    private PreprocessorEnum preprocessor; //Используемый препроцессор
    /// <summary>
    /// Project configuration of the file; its Evaluate expands macros in include and forced-file
    /// lists before splitting, and Get_IntermediateDirectory reads IntDir from it.
    /// </summary>
    private VCConfiguration cfg;
    /// <summary>
    /// Per-file configuration, used here only to evaluate $(WP80ToolSetPath); a non-empty result
    /// turns off the CLR switches and the CompileAsManaged check in Get_RuntimeTypeInfo.
    /// </summary>
    private VCFileConfiguration fCfg;
    /// <summary>
    /// Compiler tool of the whole configuration; Get_CommonLanguageRuntime reads CompileAsManaged
    /// through it instead of through the per-file tool.
    /// </summary>
    private VCCLCompilerTool ct;
    /// <summary>
    /// Compiler tool as seen by this file, per-file overrides included; its CompileAs and
    /// Detect64BitPortabilityProblems are read directly.
    /// </summary>
    private VCCLCompilerTool ctf;
    private EnvDTE.ProjectItem projectItem;
    /// <summary>
    /// Rule storage view of ctf; every EvaluateMSBuildProperty call goes through it, so the helpers
    /// get per-file values as evaluated strings.
    /// </summary>
    private IVCRulePropertyStorage fCLRule;
    /// <summary>
    /// Source path from Application.GetSourceFilename; it feeds the default .pch name, the
    /// extension test in Get_CompileAs, the Clang current-directory include and the final file
    /// argument.
    /// </summary>
    private string SourceFileName = String.Empty;
    /// <summary>
    /// Platform name, compared case-insensitively with x64, Win32, IA64 and Itanium; it drives the
    /// instruction-set fragment and the Clang platform macros.
    /// </summary>
    private string CurrentPlatform = string.Empty;

    /// <summary>
    /// Item is expected to be an EnvDTE.ProjectItem whose Object is a VCFile; the casts are used
    /// without checks, so the configuration lookups below depend on that.
    /// </summary>
    public MSVCParamsGenerator(object Item,
                               string currentPlatform,
                               string ifileName,
                               PreprocessorEnum Preprocessor)
    {
      EnvDTE.ProjectItem si = Item as EnvDTE.ProjectItem;
      VCFile vcf = si.Object as VCFile;

      // The package's C++ project engine, cast to MSVCProjectEngine, returns this file's
      // configuration; the project configuration and the per-file tool are both taken from it.
      VCFileConfiguration fc = ((MSVCProjectEngine)Package.CppProjectEngineInstance).GetVCFileConfiguration(si, vcf);

      SourceFileName = Application.GetSourceFilename(si);
      this.cfg = (VCConfiguration)fc.ProjectConfiguration;
      ct = null;
      // Looks up the project-wide tool by its tool name in the configuration's tool collection;
      // the as-cast gives null if that item is not a VCCLCompilerTool.
      ct = ((IVCCollection)cfg.Tools).Item("VCCLCompilerTool") as VCCLCompilerTool;

      ctf = null;
      // fc.Tool is the tool with this file's own overrides, which is why property reads go through
      // it and not through ct.
      ctf = fc.Tool as VCCLCompilerTool;
      fCfg = fc;
      projectItem = si;
      // Taken from ctf, so EvaluateMSBuildProperty sees file-level settings; when ctf is null this
      // is null as well.
      fCLRule = ctf as IVCRulePropertyStorage;

      preprocessor = Preprocessor;
      CurrentPlatform = currentPlatform;
      IfileName = ifileName;
    }

    /// <summary>
    /// The common read path for the Get_ helpers: it returns the evaluated string of a named rule
    /// property of the per-file tool, and callers lower-case or compare it as text.
    /// </summary>
    private string EvaluateMSBuildProperty(string PropertyName)
    {
      return fCLRule.GetEvaluatedPropertyValue(PropertyName);
    }

    /// <summary>
    /// Maps CompileAsManaged to a CLR fragment. For Original the values true, pure, safe and
    /// oldsyntax give /clr, /clr:pure, /clr:safe and /clr:oldSyntax; for Clang each of them gives
    /// the same __cplusplus_cli define. Other values, such as false, give nothing.
    /// </summary>
    private string Get_CommonLanguageRuntime()
    {
      string RetString = String.Empty;
      string CliTool = fCfg.Evaluate("$(WP80ToolSetPath)");
      // When this toolset path macro resolves to anything, no CLR fragment is produced and no
      // CompileAsManaged lookup is made.
      if (!string.IsNullOrEmpty(CliTool))
        return RetString;

      IVCRulePropertyStorage fCr = ct as IVCRulePropertyStorage;
      string CompAsMng = fCr.GetEvaluatedPropertyValue("CompileAsManaged");

      bool WarnCLRMsg = false;
      string snippet = string.Empty;

      switch (CompAsMng.ToLower())
      {
        case "true":
          if (preprocessor == PreprocessorEnum.Original)
            snippet += " /clr";
          else if (preprocessor == PreprocessorEnum.Clang)
            snippet += " -D \"__cplusplus_cli\"";
          break;
        case "pure":
          // pure, safe and oldsyntax set the flag so that one V007 message is logged after the
          // switch, whichever preprocessor is selected; plain true does not.
          WarnCLRMsg = true;
          if (preprocessor == PreprocessorEnum.Original)
            snippet += " /clr:pure";
          else if (preprocessor == PreprocessorEnum.Clang)
            snippet += " -D \"__cplusplus_cli\"";
          break;
        case "safe":
          WarnCLRMsg = true;
          if (preprocessor == PreprocessorEnum.Original)
            snippet += " /clr:safe";
          else if (preprocessor == PreprocessorEnum.Clang)
            snippet += " -D \"__cplusplus_cli\"";
          break;
        case "oldsyntax":
          WarnCLRMsg = true;
          if (preprocessor == PreprocessorEnum.Original)
            snippet += " /clr:oldSyntax";
          else if (preprocessor == PreprocessorEnum.Clang)
            snippet += " -D \"__cplusplus_cli\"";
          break;
      }

      // The message is logged in the background with the project name and does not change the
      // returned fragment.
      if (WarnCLRMsg)
        Utility.LogMessageFromExtensionInBackground("V007", Resources.CLRMessage, AppInstance.GetProjectName(projectItem));

      RetString = snippet;
      return RetString;
    }

    private string Get_AdditionalOptions()
    {
      string RetString = String.Empty;
      // CR and LF become spaces, so options written on several lines of the property page form one
      // line that can be tokenised.
      RetString = EvaluateMSBuildProperty("AdditionalOptions").Replace("\n", " ").Replace("\r", " ");
      // For Clang the MSVC-style options are translated; compileAsC follows the per-file CompileAs
      // enum, and false for the last argument lets @response files at this level be expanded.
      if (preprocessor == PreprocessorEnum.Clang)
      {
        bool compileAsC = ctf.CompileAs == CompileAsOptions.compileAsC;
        RetString = " " + TransformCommandLine_VCPPtoCLang(RetString, compileAsC, false);
      } 
      // The result is used twice by GenerateCompilerCommandLine: as input to Get_CompileAs and as
      // text appended near the end; for Original it has no leading space of its own.
      return RetString;
    }

    /// <summary>
    /// Original gets /I for include directories and /AI for #using directories; Clang gets only -I,
    /// so using directories are left out of its line.
    /// </summary>
    private string Get_AdditionalIncludes()
    {
      string snippet = string.Empty;

      string AdditionalIncludes = EvaluateMSBuildProperty("AdditionalIncludeDirectories");
      string AdditionalUsings = EvaluateMSBuildProperty("AdditionalUsingDirectories");

      if (preprocessor == PreprocessorEnum.Original)
      {
        snippet += SplitDirectoriesOrFiles(AdditionalIncludes, "/I", true, preprocessor);
        snippet += SplitDirectoriesOrFiles(AdditionalUsings, "/AI", true, preprocessor);
      }        
      else if (preprocessor == PreprocessorEnum.Clang)
      {
        snippet += SplitDirectoriesOrFiles(AdditionalIncludes, "-I ", true, preprocessor);
      }
      
      // %NAME% environment references are expanded over the whole fragment after splitting; for
      // example ' /I"%SDK%/inc/"' becomes ' /I"C:/sdk/inc/"' when SDK is C:/sdk, and unknown
      // variables stay as written.
      return Environment.ExpandEnvironmentVariables(snippet);
    }

    /// <summary>
    /// Only Original produces output: true gives /WX and false gives /WX-; an empty or other value
    /// gives nothing.
    /// </summary>
    private string Get_WarnAsError()
    {
      string RetString = string.Empty;

      if (preprocessor == PreprocessorEnum.Original)
      {
        string TreatWarnImportToErrors = EvaluateMSBuildProperty("TreatWarningAsError");

        switch (TreatWarnImportToErrors.ToLower())
        {
          case "true":
            RetString += " /WX";
            break;
          case "false":
            RetString += " /WX-";
            break;
        }
      }
      return RetString;
    }

    /// <summary>
    /// Each define becomes a quoted switch through SplitDefines; for example "WIN32;LEVEL=2" gives
    /// ' /D"WIN32" /D"LEVEL=2"' for Original and ' -D "WIN32" -D "LEVEL=2"' for Clang.
    /// </summary>
    private string Get_PreprocessorDefinitions()
    {
      string RetString = string.Empty;

      string PreprocDef = EvaluateMSBuildProperty("PreprocessorDefinitions");    

      if (preprocessor == PreprocessorEnum.Original)
        RetString += SplitDefines(PreprocDef, "/D");
      else if (preprocessor == PreprocessorEnum.Clang)
        RetString += SplitDefines(PreprocDef, "-D ");
      return RetString;
    }

    /// <summary>
    /// /X is added only for Original and only when IgnoreStandardIncludePath is "true" in any
    /// letter case; Clang never receives it.
    /// </summary>
    private string Get_IgnoreStandInc()
    {
      string RetString = string.Empty;

      if (preprocessor == PreprocessorEnum.Original)
      {
        string IgnoreStdInc = EvaluateMSBuildProperty("IgnoreStandardIncludePath");
        if (IgnoreStdInc.Equals("true", StringComparison.InvariantCultureIgnoreCase))
          RetString += " /X";
      }      
      return RetString;
    }

    /// <summary>
    /// true gives /openmp for Original, or -openmp plus an _OPENMP define for Clang; false gives
    /// /openmp- only for Original; any other value gives nothing.
    /// </summary>
    private string Get_OpenMP()
    {
      string RetString = string.Empty;
      string OpenMPsupp = EvaluateMSBuildProperty("OpenMPSupport").ToLower();

      if (OpenMPsupp.Equals("true"))
      {
        if (preprocessor == PreprocessorEnum.Original)
          RetString += " /openmp";
        else if (preprocessor == PreprocessorEnum.Clang)
        {
          RetString += " -openmp" + " -D \"" + "_OPENMP" + "\"";
        }
      }
      else if (OpenMPsupp.Equals("false") && preprocessor == PreprocessorEnum.Original)
        RetString += " /openmp-";

      return RetString;
    }

    /// <summary>
    /// Forced include and forced #using lists are split as files, so no trailing slash is added.
    /// </summary>
    private string Get_ForceIncludeFiles()
    {
      string RetString = string.Empty;

      string IncFiles = EvaluateMSBuildProperty("ForcedIncludeFiles");
      string UsingFiles = EvaluateMSBuildProperty("ForcedUsingFiles");

      if (preprocessor == PreprocessorEnum.Original)
      {
        // Original first maps forced .pch entries back to header paths with RestoreHeadersFromPch,
        // then emits /FI entries; forced #using files become /FU.
        RetString += SplitDirectoriesOrFiles(RestoreHeadersFromPch(IncFiles), "/FI", false, preprocessor);
        RetString += SplitDirectoriesOrFiles(UsingFiles, "/FU", false, preprocessor);
      }        
      else if (preprocessor == PreprocessorEnum.Clang)
        RetString += SplitDirectoriesOrFiles(IncFiles, "-include ", false, preprocessor);
      
      return RetString;
    }

    /// <summary>
    /// Rewrites a semicolon list. An entry whose extension is .pch (quotes removed, any case) is
    /// replaced by the recorded header path of every dictionary key with the same file name; an
    /// entry with no matching key is dropped; other entries stay unchanged, quotes included.
    /// Example: 'a.h;"Debug\app.pch"' with a key ending in app.pch that maps to C:\src\stdafx.h
    /// gives 'a.h;C:\src\stdafx.h'. Null or empty input is returned as it came.
    /// </summary>
    private string RestoreHeadersFromPch(string includes)
    {
      if (string.IsNullOrEmpty(includes))
        return includes;

      List<string> incList = new List<string>();
      foreach (var s in includes.Split(';'))
      {
        var sanitizedStr = s.Trim(new char[] { '"' });
        var ext = sanitizedStr.LastIndexOf('.');
        if (ext != -1 && sanitizedStr.Substring(ext).ToLower() == ".pch")
        {
          // Records are kept per project under its unique name; when that name is empty the .pch
          // entry is dropped.
          var uniqueName = this.projectItem.ContainingProject.UniqueName;

          if (!string.IsNullOrEmpty(uniqueName))
          {
            Dictionary<string, string> pchDict;
            // pchDict stays null when nothing has been recorded for the project yet;
            // GetPrecompiledHeaderPath records entries, and GenerateCompilerCommandLine calls it
            // before Get_ForceIncludeFiles.
            ProcessingEngine.Instance.PrecompiledHeadersInCurrentRun.TryGetValue(uniqueName, out pchDict);
            if(pchDict != null)
              foreach (KeyValuePair<string, string> var in pchDict)
                if (Path.GetFileName(var.Key).ToLower() == Path.GetFileName(sanitizedStr).ToLower())
                  incList.Add(var.Value);                          
          }
        }
        else
        {
          incList.Add(s);
        }
      }
    
      return string.Join(";", incList.ToArray());
    }

    /// <summary>
    /// Undefines are split exactly like defines, for example "A;B" gives ' /U"A" /U"B"' for
    /// Original or ' -U "A" -U "B"' for Clang.
    /// </summary>
    private string Get_Undefines()
    {
      string RetString = string.Empty;
      string Undefines = EvaluateMSBuildProperty("UndefinePreprocessorDefinitions");

      if (preprocessor == PreprocessorEnum.Original)
        RetString += SplitDefines(Undefines, "/U");
      else if (preprocessor == PreprocessorEnum.Clang)
        RetString += SplitDefines(Undefines, "-U ");
      return RetString;
    }

    /// <summary>
    /// Only Original: true gives /GF and false gives /GF-; for Clang the string-pooling setting
    /// does not apply.
    /// </summary>
    private string Get_StringPooling()
    {
      string RetString = string.Empty;
      if (preprocessor == PreprocessorEnum.Original)
      {
        string StringPooling = EvaluateMSBuildProperty("StringPooling").ToLower();
        if (StringPooling.Equals("true"))
          RetString += " /GF";
        else if (StringPooling.Equals("false"))
          RetString += " /GF-";
      }
        
      return RetString;
    }

    /// <summary>
    /// Only Original: true gives /Gm and false gives /Gm-; other values and Clang give nothing.
    /// </summary>
    private string Get_MinimalRebuild()
    {
      string RetString = string.Empty;
      if (preprocessor == PreprocessorEnum.Original)
      {
        string MinimalRebuild = EvaluateMSBuildProperty("MinimalRebuild").ToLower();
        if (MinimalRebuild.Equals("true"))
          RetString += " /Gm";
        else if (MinimalRebuild.Equals("false"))
          RetString += " /Gm-";
      }        
      return RetString;
    }

    /// <summary>
    /// async, sync and synccthrow give /EHa, /EHsc and /EHs for Original; for Clang all three give
    /// -fexceptions. false or unknown values give nothing.
    /// </summary>
    private string Get_ExceptionHandling()
    {
      string RetString = string.Empty;
      string ExceptHand = EvaluateMSBuildProperty("ExceptionHandling");
      switch (ExceptHand.ToLower())
      {
        case "false":
          break;
        case "async":
          if (preprocessor == PreprocessorEnum.Original)
            RetString += " /EHa";
          else if (preprocessor == PreprocessorEnum.Clang)
            RetString += " -fexceptions";
          break;
        case "sync":
          if (preprocessor == PreprocessorEnum.Original)
            RetString += " /EHsc";
          else if (preprocessor == PreprocessorEnum.Clang)
            RetString += " -fexceptions";
          break;
        case "synccthrow":
          if (preprocessor == PreprocessorEnum.Original)
            RetString += " /EHs";
          else if (preprocessor == PreprocessorEnum.Clang)
            RetString += " -fexceptions";
          break;
      }

      return RetString;
    }

    /// <summary>
    /// The four runtime choices give /MT, /MTd, /MD and /MDd for Original. For Clang the debug and
    /// release variants give the same defines: _MT alone for static runtimes, and _MT plus _DLL for
    /// DLL runtimes.
    /// </summary>
    private string Get_Runtimelibrary()
    {
      string RetString = string.Empty;
      string Runtimelibrary = EvaluateMSBuildProperty("RuntimeLibrary");
      switch (Runtimelibrary.ToLower())
      {
        case "multithreaded":
          if (preprocessor == PreprocessorEnum.Original)
            RetString += " /MT";
          else if (preprocessor == PreprocessorEnum.Clang)
            RetString += " -D \"_MT\"";
          break;
        case "multithreadeddebug":
            if (preprocessor == PreprocessorEnum.Original)
                RetString += " /MTd";
            else if (preprocessor == PreprocessorEnum.Clang)
                RetString += " -D \"_MT\"";
          break;
        case "multithreadeddll":
          if (preprocessor == PreprocessorEnum.Original)
            RetString += " /MD";
          else if (preprocessor == PreprocessorEnum.Clang)
            RetString += " -D \"_MT\" -D \"_DLL\"";
          break;
        case "multithreadeddebugdll":
          if (preprocessor == PreprocessorEnum.Original)
            RetString += " /MDd";
          else if (preprocessor == PreprocessorEnum.Clang)
            RetString += " -D \"_MT\" -D \"_DLL\"";
          break;
      }
      return RetString;
    }

    /// <summary>
    /// Only Original: alignment names of 1 to 16 bytes become /Zp1 to /Zp16; Default, empty or any
    /// other value gives nothing.
    /// </summary>
    private string Get_StructMemberAlignment()
    {
      string RetString = string.Empty;
      if (preprocessor == PreprocessorEnum.Original)
      {
        string StructMemberAlignment = EvaluateMSBuildProperty("StructMemberAlignment");
        switch (StructMemberAlignment.ToLower())
        {
          case "1byte":
            RetString += " /Zp1";
            break;
          case "2bytes":
            RetString += " /Zp2";
            break;
          case "4bytes":
            RetString += " /Zp4";
            break;
          case "8bytes":
            RetString += " /Zp8";
            break;
          case "16bytes":
            RetString += " /Zp16";
            break;
        }
      }
      return RetString;
    }

    private string Get_RuntimeTypeInfo()
    {
      string RetString = string.Empty;

      string RtInfo = EvaluateMSBuildProperty("RuntimeTypeInfo").ToLower();
      string IsCLR = string.Empty;
      // CompileAsManaged is read only when the toolset macro is empty, so IsCLR stays empty when
      // it is set, and empty counts as not managed.
      string CliTool = fCfg.Evaluate("$(WP80ToolSetPath)");
      if (string.IsNullOrEmpty(CliTool))
        IsCLR = EvaluateMSBuildProperty("CompileAsManaged").ToLower();

      // true gives /GR for Original or a _CPPRTTI define for Clang.
      if (RtInfo.Equals("true"))
      {
        if (preprocessor == PreprocessorEnum.Original)
          RetString += " /GR";
        else if (preprocessor == PreprocessorEnum.Clang)
          RetString += " -D \"_CPPRTTI\"";
      }
      else if (RtInfo.Equals("false"))
      {
        if (preprocessor == PreprocessorEnum.Original)
        {
          // /GR- is left out when the file is compiled as managed, that is when IsCLR has any
          // value other than false or empty.
          if (IsCLR.Equals("false") || string.IsNullOrEmpty(IsCLR))
            RetString += " /GR-";
        }
        else if (preprocessor == PreprocessorEnum.Clang)
          RetString += " -fno-rtti";
      }
      else if (string.IsNullOrEmpty(RtInfo) && preprocessor == PreprocessorEnum.Clang)
        RetString += " -D \"_CPPRTTI\"";
      return RetString;
    }

    /// <summary>
    /// Returns the /Yc or /Yu switch (Original only) and, through the out parameters, the header
    /// name, the .pch output path and whether this file creates the PCH. The caller passes these to
    /// AddToIncludesPrecompiledHeaderDir.
    /// </summary>
    private string Get_PrecompiledHeader(out string PrecompHeaderOutput, out string PrecompiledHeaderFile, out bool Create)
    {
      string RetString = string.Empty;
      Create = false;
      PrecompiledHeaderFile = string.Empty;
      string ProjPath = string.Empty;
      PrecompHeaderOutput = string.Empty;

      PrecompiledHeaderFile = EvaluateMSBuildProperty("PrecompiledHeaderFile");
      PrecompHeaderOutput = EvaluateMSBuildProperty("PrecompiledHeaderOutputFile");

      string PrecompiledHeaderUse = EvaluateMSBuildProperty("PrecompiledHeader");

      switch (PrecompiledHeaderUse.ToLower())
      {
        case "create":
          if (preprocessor == PreprocessorEnum.Original)
            RetString += " /Yc\"" + PrecompiledHeaderFile + "\"";
          
          // Create is set for Clang too, so Clang also gets a default output name and its header
          // is recorded as created next to the source.
          Create = true;
          break;
        case "use":
          if (preprocessor == PreprocessorEnum.Original)
            RetString += " /Yu\"" + PrecompiledHeaderFile + "\"";
            break;
      }

      ProjPath = AppInstance.GetVCProjectDir(projectItem);
      // Fills in a missing output name. When a header name exists, its directory and base name are
      // used with a .pch extension; for example "stdafx.h" gives "stdafx.pch", because the
      // directory part is empty.
      if (string.IsNullOrEmpty(PrecompHeaderOutput))
      {
        if (!string.IsNullOrEmpty(PrecompiledHeaderFile))
          PrecompHeaderOutput = Path.Combine(Path.GetDirectoryName(PrecompiledHeaderFile), Path.GetFileNameWithoutExtension(PrecompiledHeaderFile) + ".pch");
        else if (Create)
        {
          // When the file creates the PCH and no header name is set, the source's own name is
          // used; for example C:\proj\src\pch.cpp with project dir C:\proj gives
          // C:\proj\src\pch.pch, which becomes \src\pch.pch.
          PrecompHeaderOutput = Path.GetDirectoryName(SourceFileName) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(SourceFileName) + ".pch";
          if (!string.IsNullOrEmpty(ProjPath) && PrecompHeaderOutput.StartsWith(ProjPath))
            PrecompHeaderOutput = Path.DirectorySeparatorChar + PrecompHeaderOutput.Replace(ProjPath, String.Empty).TrimStart(new char[] { Path.DirectorySeparatorChar });
        }
      }
      else if (String.IsNullOrEmpty(Path.GetExtension(PrecompHeaderOutput)))
        PrecompHeaderOutput = PrecompHeaderOutput + ".pch";
      return RetString;
    }

    /// <summary>
    /// Picks the language switch. Original gets /TC or /TP and nothing for default; Clang gets -x c
    /// (with __STDC_VERSION__ undefined) or -x c++, unless the translated additional options
    /// already request the other language.
    /// </summary>
    private string Get_CompileAs(string AdditionalOptions)
    {
      string RetString = string.Empty;

      string CompileAs = EvaluateMSBuildProperty("CompileAs");
      switch (CompileAs.ToLower())
      {
        case "compileasc":
          if (preprocessor == PreprocessorEnum.Original)
            RetString += " /TC";
          else if (!AdditionalOptions.Contains("-x c++"))
            RetString += " -x c -U \"__STDC_VERSION__\"";
          break;
        case "compileascpp":
          if (preprocessor == PreprocessorEnum.Original)
            RetString += " /TP";
          else
            RetString += " -x c++";
          break;
        case "default":
          if (preprocessor != PreprocessorEnum.Original)
          {
            // For default, Clang decides by the source extension: .c in any letter case means C,
            // everything else C++.
            if (Path.GetExtension(SourceFileName).Equals(".c", StringComparison.InvariantCultureIgnoreCase))
            {
              if (!AdditionalOptions.Contains("-x c++"))
                RetString += " -x c -U \"__STDC_VERSION__\"";
            }
            else
            {
              // The trailing space in "-x c " keeps "-x c++" from matching, so an explicit C
              // request in the options suppresses the default C++ choice.
              if (!AdditionalOptions.Contains("-x c "))
                RetString += " -x c++";
            }
          }
          break;
      }
      return RetString;
    }

    private string Get_UndefineAllDefines()
    {
      string RetString = string.Empty;
      // true gives /u for Original and -undef for every other preprocessor value; any other value
      // gives nothing.
      string Undef = EvaluateMSBuildProperty("UndefineAllPreprocessorDefinitions").ToLower();
      if (Undef.Equals("true"))
      {
        if (preprocessor == PreprocessorEnum.Original)
          RetString += " /u";
        else
          RetString += " -undef";
      }        
      return RetString;
    }

    /// <summary>
    /// Only Original: fast, precise and strict become the matching /fp: switch; Clang gets no
    /// floating-point switch.
    /// </summary>
    private string Get_FloatingPointModel()
    {
      string RetString = string.Empty;
      if (preprocessor == PreprocessorEnum.Original)
      {
        string FPmodel = EvaluateMSBuildProperty("FloatingPointModel");
        switch (FPmodel.ToLower())
        {
          case "fast":
            RetString += " /fp:fast";
            break;
          case "precise":
            RetString += " /fp:precise";
            break;
          case "strict":
            RetString += " /fp:strict";
            break;
        }
      }        
      return RetString;
    }

    /// <summary>
    /// /FC is added only for Original when UseFullPaths is true.
    /// </summary>
    private string Get_UseFullPaths()
    {
      string RetString = string.Empty;
      if (preprocessor == PreprocessorEnum.Original)
      {
        string UsingFullPaths = EvaluateMSBuildProperty("UseFullPaths").ToLower();
        if (UsingFullPaths.Equals("true"))
          RetString += " /FC";
      }         
      return RetString;
    }

    /// <summary>
    /// true gives /Za for Original. Clang gets -pedantic, plus __STDC__=1 when CompileAs is read as
    /// compileasc. false or an empty value gives Clang an _MSC_EXTENSIONS define and Original
    /// nothing.
    /// </summary>
    private string Get_DisableLanguageExtensions()
    {
      string RetString = string.Empty;
      string DisableLangExt = EvaluateMSBuildProperty("DisableLanguageExtensions").ToLower();

      if (DisableLangExt.Equals("true"))
      {
        if (preprocessor == PreprocessorEnum.Original)
          RetString += " /Za";
        else if (preprocessor == PreprocessorEnum.Clang)
        {
          RetString += " -pedantic";
          string compileAs = EvaluateMSBuildProperty("CompileAs").ToLower();
          if (compileAs.Equals("compileasc"))
            RetString += " -D \"__STDC__=1\"";
        }
      }
      else if (DisableLangExt.Equals("false") || string.IsNullOrEmpty(DisableLangExt))
      {
        if (preprocessor == PreprocessorEnum.Clang)
          RetString += " -D \"_MSC_EXTENSIONS\"";
      }

      return RetString;
    }

    private string Get_EnableEnhancedInstructionSet()
    {
      string RetString = string.Empty;
     
      string InstructionSet = EvaluateMSBuildProperty("EnableEnhancedInstructionSet");

      // Every platform except x64, including Win32 and IA64, maps instruction-set names to /arch
      // switches for Original and to an _M_IX86_FP define for Clang: 1 for SSE, 2 for SSE2, AVX
      // and NotSet. NoExtensions gives only /arch:IA32 for Original.
      if (!CurrentPlatform.Equals("x64", StringComparison.InvariantCultureIgnoreCase))
      {
        switch (InstructionSet.ToLower())
        {
          case "streamingsimdextensions":
            if (preprocessor == PreprocessorEnum.Original)
              RetString += " /arch:SSE";
            else if (preprocessor == PreprocessorEnum.Clang)
              RetString += " -D \"_M_IX86_FP=1\"";
            break;
          case "streamingsimdextensions2":
            if (preprocessor == PreprocessorEnum.Original)
              RetString += " /arch:SSE2";
            else if (preprocessor == PreprocessorEnum.Clang)
              RetString += " -D \"_M_IX86_FP=2\"";
            break;
          case "advancedvectorextensions":
            if (preprocessor == PreprocessorEnum.Original)
              RetString += " /arch:AVX";
            else if (preprocessor == PreprocessorEnum.Clang)
              RetString += " -D \"_M_IX86_FP=2\"";
            break;
          case "noextensions":
            if (preprocessor == PreprocessorEnum.Original)
              RetString += " /arch:IA32";
            break;
          case "notset":
            if (preprocessor == PreprocessorEnum.Clang)
              RetString += " -D \"_M_IX86_FP=2\"";
            break;
        }
      }
      else
      {
        //x64
        if (preprocessor == PreprocessorEnum.Original && InstructionSet.Equals("advancedvectorextensions", StringComparison.InvariantCultureIgnoreCase))
          RetString += " /arch:AVX";

        if (preprocessor == PreprocessorEnum.Clang)
          RetString += " -D \"_M_IX86_FP=0\"";
      }
        
      return RetString;
    }

    /// <summary>
    /// true gives /RTCc for Original; Clang gets the same __MSVC_RUNTIME_CHECKS define that
    /// Get_BasicRuntimeChecks uses.
    /// </summary>
    private string Get_SmallerTypeCheck()
    {
      string RetString = string.Empty;
      string SmTypeChk = EvaluateMSBuildProperty("SmallerTypeCheck").ToLower();
      if (SmTypeChk.Equals("true"))
      {
        if (preprocessor == PreprocessorEnum.Original)
          RetString += " /RTCc";
        else if (preprocessor == PreprocessorEnum.Clang)
          RetString += " -D \"__MSVC_RUNTIME_CHECKS\"";
      }
        
      return RetString;
    }

    /// <summary>
    /// The three runtime-check modes give /RTC1, /RTCs and /RTCu for Original; all of them give
    /// Clang a single __MSVC_RUNTIME_CHECKS define. Default or empty gives nothing.
    /// </summary>
    private string Get_BasicRuntimeChecks()
    {
      string RetString = string.Empty;

      string BasicRunChecks = EvaluateMSBuildProperty("BasicRuntimeChecks");
      switch (BasicRunChecks.ToLower())
      {
        case "enablefastchecks":
          if (preprocessor == PreprocessorEnum.Original)
            RetString += " /RTC1";
          else if (preprocessor == PreprocessorEnum.Clang)
            RetString += " -D \"__MSVC_RUNTIME_CHECKS\"";
          break;
        case "stackframeruntimecheck":
          if (preprocessor == PreprocessorEnum.Original)
            RetString += " /RTCs";
          else if (preprocessor == PreprocessorEnum.Clang)
            RetString += " -D \"__MSVC_RUNTIME_CHECKS\"";
          break;
        case "uninitializedlocalusagecheck":
          if (preprocessor == PreprocessorEnum.Original)
            RetString += " /RTCu";
          else if (preprocessor == PreprocessorEnum.Clang)
            RetString += " -D \"__MSVC_RUNTIME_CHECKS\"";
          break;          
      }
      return RetString;
    }

    /// <summary>
    /// Only false acts: Original gets /Zc:wchar_t-, and Clang gets the defines _WCHAR_T_DEFINED and
    /// _NATIVE_WCHAR_T_DEFINED.
    /// </summary>
    private string Get_TreatWcharAsNative()
    {
      string RetString = string.Empty;

      string TreatWChar_tAsBuiltInType = EvaluateMSBuildProperty("TreatWChar_tAsBuiltInType").ToLower();
      if (TreatWChar_tAsBuiltInType.Equals("false"))
      {
        if (preprocessor == PreprocessorEnum.Original)
          RetString += " /Zc:wchar_t-";
        else if (preprocessor == PreprocessorEnum.Clang)
          RetString += " -D \"_WCHAR_T_DEFINED\" -D \"_NATIVE_WCHAR_T_DEFINED\"";
      }
        
      return RetString;
    }

    /// <summary>
    /// true gives /Zl for Original or a _VC_NODEFAULTLIB define for Clang.
    /// </summary>
    private string Get_OmitDefaultLibraryName()
    {
      string RetString = string.Empty;

      string OmitDefaultLibName = EvaluateMSBuildProperty("OmitDefaultLibName").ToLower();
      if (OmitDefaultLibName.Equals("true"))
      {
        if (preprocessor == PreprocessorEnum.Original)
          RetString += " /Zl";
        else if (preprocessor == PreprocessorEnum.Clang)
          RetString += " -D \"_VC_NODEFAULTLIB\"";
      }         
      return RetString;
    }

    private string Get_CompileAsWinRT()
    {
      string RetString = string.Empty;
      // CompileAsWinRT is checked only when the supported toolset version is exactly 11.0, 12.0 or
      // 14.0; any other or empty version gives nothing.
      string ToolsetVersion = ((MSVCProjectEngine)Package.CppProjectEngineInstance).GetSupportedToolSetVersion(projectItem);
      if (!string.IsNullOrEmpty(ToolsetVersion) && (ToolsetVersion.Equals("11.0") || ToolsetVersion.Equals("12.0") || ToolsetVersion.Equals("14.0")))
      {
        string CompileAsWinrt = fCLRule.GetEvaluatedPropertyValue("CompileAsWinRT");
        if (CompileAsWinrt.ToLower().Equals("true"))
        {
          if (preprocessor == PreprocessorEnum.Original)
            RetString += " /ZW";
          else if (preprocessor == PreprocessorEnum.Clang)
            RetString += " -D \"__cplusplus_winrt\"";
        }
      }
      return RetString;
    }

    /// <summary>
    /// Генерация параметра /Fo для естественного препроцессора.
    /// </summary>
    public string Get_IntermediateDirectory()
    {
      string RetString = string.Empty;

      // Clang and other preprocessors get an empty string; only Original receives /Fo.
      if(preprocessor != PreprocessorEnum.Original)
        return RetString;

      string IntermediateDirectory = cfg.GetEvaluatedPropertyValue("IntDir");
      if (string.IsNullOrEmpty(IntermediateDirectory))
        return RetString;

      // Quotes are removed only when both ends carry one, so a half-quoted value is passed on
      // unchanged.
      if (IntermediateDirectory.StartsWith("\"") && IntermediateDirectory.EndsWith("\""))
        IntermediateDirectory = IntermediateDirectory.Trim(new char[] { '"' });

      // A trailing backslash is doubled so that, by Windows command-line parsing, the pair before
      // the closing quote reads as one backslash and does not escape the quote; for example Debug\
      // gives /Fo"Debug\\".
      if (IntermediateDirectory.EndsWith("\\"))
        IntermediateDirectory = IntermediateDirectory + "\\";

      RetString += " /Fo\"" + IntermediateDirectory + "\"";
      return RetString;
    }

    #region public methods: GenerateCommandLine

    /// <summary>
    /// Генерация командной строки запуска компилятора MSVC
    /// </summary>
    public string GenerateCompilerCommandLine()
    {
      string RetString = String.Empty;
      // A null per-file tool stops the build here, because ctf and its rule storage are used
      // further down without a check.
      if (ctf == null)
        return string.Empty;

      // The version is resolved at the start for Clang; an empty result later skips the version
      // defines instead of failing.
      string compilerVersion = string.Empty;
      if (preprocessor == PreprocessorEnum.Clang)
        compilerVersion = GetCompilerVersion();

      // Each line begins with a define of EVBENOR_STUDIO, in MSVC or Clang form.
      if (preprocessor == PreprocessorEnum.Original)
        RetString += " /D\"EVBENOR_STUDIO\"";
      else if (preprocessor == PreprocessorEnum.Clang)
        RetString += " -D \"EVBENOR_STUDIO\"";

      RetString += Get_CommonLanguageRuntime();
      // Additional options are computed here because Get_CompileAs needs them, but they are
      // appended only near the end of the line.
      string AdditionalOptions = Get_AdditionalOptions();
      string PrecompHeaderOutput;
      string PrecompiledHeaderFile;
      bool Create = false;
      string PrecompiledSection = Get_PrecompiledHeader(out PrecompHeaderOutput, out PrecompiledHeaderFile, out Create);
      // Calling this before Get_ForceIncludeFiles records the header path in the shared
      // per-project dictionary, which RestoreHeadersFromPch then reads for forced .pch entries.
      string PrecompileHeaderIncludeDir = AddToIncludesPrecompiledHeaderDir(PrecompHeaderOutput, Create, PrecompiledHeaderFile);

      RetString += Get_AdditionalIncludes();
      RetString += Get_WarnAsError();
      RetString += Get_PreprocessorDefinitions();
      RetString += Get_IgnoreStandInc();
      RetString += Get_OpenMP();
      RetString += Get_ForceIncludeFiles();
      RetString += Get_Undefines();
      RetString += Get_StringPooling();
      RetString += Get_MinimalRebuild();
      RetString += Get_ExceptionHandling();
      RetString += Get_Runtimelibrary();
      RetString += Get_StructMemberAlignment();
      RetString += Get_RuntimeTypeInfo();
      RetString += PrecompiledSection;
      RetString += Get_CompileAs(AdditionalOptions);
      RetString += Get_UndefineAllDefines();
      RetString += Get_FloatingPointModel();
      RetString += Get_UseFullPaths();
      RetString += Get_DisableLanguageExtensions();
      RetString += Get_EnableEnhancedInstructionSet();
      RetString += Get_SmallerTypeCheck();
      RetString += Get_BasicRuntimeChecks();
      RetString += Get_TreatWcharAsNative();
      RetString += Get_OmitDefaultLibraryName();
      RetString += Get_CompileAsWinRT();
      RetString += Get_IntermediateDirectory();

      // /Wp64 comes straight from the per-file tool's flag and is given only to Original.
      if (ctf.Detect64BitPortabilityProblems && preprocessor == PreprocessorEnum.Original)
        RetString += " /Wp64";

      List<string> IncludeDirList = new List<string>();
      // Include directories from the project engine are joined with semicolons so they go through
      // the same split, normalise and quote logic; the trailing separator leaves an empty entry,
      // and SplitDirectoriesOrFiles skips it.
      IncludeDirList.AddRange((((MSVCProjectEngine)Package.CppProjectEngineInstance).GetVCIncludeDirs(cfg, projectItem)));
      string IncludeDirPaths = string.Empty;
      foreach (string IncludeDir in IncludeDirList)
        IncludeDirPaths += IncludeDir + ";";

      if (preprocessor == PreprocessorEnum.Original)
        RetString += SplitDirectoriesOrFiles(IncludeDirPaths, "/I", true, preprocessor);
      else
        RetString += SplitDirectoriesOrFiles(IncludeDirPaths, "-I ", true, preprocessor);

      // The PCH header directory comes after the configured and engine include directories; Clang
      // then also gets the source file's own directory.
      RetString += PrecompileHeaderIncludeDir;

      if (preprocessor != PreprocessorEnum.Original)
        RetString += AddCurFileDirToIncludes();

      if (preprocessor == PreprocessorEnum.Original)
        RetString += " /nologo";

      if (preprocessor == PreprocessorEnum.Original)
        RetString += " /Od";

      // /P /c makes MSVC write preprocessed output instead of an object file; Clang gets -E for
      // the same effect. /nologo, /Od and /W0 are likewise Original only.
      if (preprocessor == PreprocessorEnum.Original)
        RetString += " /P /c";
      else
        RetString += " -E";

      if (preprocessor == PreprocessorEnum.Original)
        RetString += " /W0";
      else if (preprocessor == PreprocessorEnum.Clang)
        RetString += " -w";

      RetString += " " + AdditionalOptions;


      // Original ends its line with the quoted source path; the Clang block adds its source path
      // after the output switch.
      if (preprocessor == PreprocessorEnum.Original)
        RetString += " \"" + SourceFileName + "\"";

      #region specific Clang settings
      if (preprocessor == PreprocessorEnum.Clang)
      {
        if (CurrentPlatform.Equals("x64", StringComparison.InvariantCultureIgnoreCase))
        {
          // Clang's platform macros are undefined and, for IA64 or Itanium, replaced by MSVC-style
          // ones; other platform names get no change here.
          RetString += " -U \"__x86_64__\" -U \"__x86_64\" -U \"__LP64__\" -U \"_LP64\"";
        }
        else if (CurrentPlatform.Equals("Win32", StringComparison.InvariantCultureIgnoreCase))
        {
          RetString += " -U \"__i386__\" -U \"i386\"";
        }
        else if (CurrentPlatform.Equals("IA64", StringComparison.InvariantCultureIgnoreCase) ||
                 CurrentPlatform.Equals("Itanium", StringComparison.InvariantCultureIgnoreCase))
        {
          RetString += " -U \"__i386__\" -U \"i386\" -U \"_M_IX86\" -D \"_M_IA64\" -D \"_WIN64\"";
        }
        RetString += " -D \"__GCCXML__ \" -D \"WIN32\" -D \"_WINDOWS\" -D \"_WIN32\" -U \"__GNUC__\" -U \"__GNUG__\" -U \"__GNUC_MINOR__\" -U \"__GNUC_PATCHLEVEL__\"";

        // ShouldCompileAsC inspects the line built so far, so it has to stay after the -x switches
        // from Get_CompileAs and the appended additional options.
        bool compileAsC = Common.ShouldCompileAsC(RetString, SourceFileName, preprocessor, CurrentPlatform);

        if (!compileAsC)
        {
          RetString += " -D \"__cplusplus=199711L\"";
        }

        // Undefining __clang__ makes source branches guarded by that macro skip in the
        // preprocessed output.
        RetString += " -U __clang__";
        // MSVC /arch:IA32 option for Pentium CPU
        RetString += " -U \"__SSE__\" -U \"__SSE2__\" -U \"__MMX__\"";
        // Specific features of MSVC compiler
        RetString += " -fms-extensions -fdiagnostics-format=msvc";
        // Each supported version string adds a fixed set of version switches and defines; an empty
        // version adds none.
        if(!string.IsNullOrEmpty(compilerVersion))
        {
          switch(compilerVersion)
          {
            case "8.0":
              RetString += " -fmsc-version=1400 -D \"_MSC_VER=1400\" -D \"_MSC_FULL_VER=140050727\" -D \"_MFC_VER=0x0800\" -D \"_ATL_VER=0x0800\"";
              break;
            case "9.0":
              RetString += " -fmsc-version=1500 -D \"_MSC_VER=1500\" -D \"_MSC_FULL_VER=150020706\" -D \"_MFC_VER=0x0900\" -D \"_ATL_VER=0x0900\"";
              break;
            case "10.0":
              RetString += " -fmsc-version=1600 -D \"_MSC_VER=1600\" -D \"_MSC_FULL_VER=160040219\" -D \"_MFC_VER=0x0A00\" -D \"_ATL_VER=0x0A00\"";
              break;
            case "11.0":
              RetString += " -fmsc-version=1700 -D \"_MSC_VER=1700\" -D \"_MSC_FULL_VER=170050727\" -D \"_MFC_VER=0x0B00\" -D \"_ATL_VER=0x0B00\"";
              break;
            case "12.0":
              RetString += " -fmsc-version=1800 -D \"_MSC_VER=1800\" -D \"_MSC_FULL_VER=180021005\" -D \"_MFC_VER=0x0C00\" -D \"_ATL_VER=0x0C00\"";
              break;
            case "14.0":
              RetString += " -fmsc-version=1900 -D \"_MSC_VER=1900\" -D \"_MSC_FULL_VER=190023026\" -D \"_MFC_VER=0x0E00\" -D \"_ATL_VER=0x0E00\"";
              break;
            default:
              // A non-empty version missing from the table throws, and the whole command line is
              // abandoned.
              throw new ObmeRixException("Compiler version is not supported: " + compilerVersion);
          }
        }

        // Output and source paths are written with forward slashes inside quotes.
        RetString += " -o \"" + IfileName.Replace('\\','/') + "\"";
        RetString += " \"" + SourceFileName.Replace('\\','/') + "\"";
      }
      #endregion

      return RetString;
    }

    #endregion

    #region private methods: MSVC-specific compiler parameter

    /// <summary>
    /// Returns compiler version string, eg. "8.0" for VS2005, 14.0 for VS2015 etc
    /// </summary>
    private string GetCompilerVersion()
    {
      try
      {
        VCFile vcf = projectItem.Object as VCFile;
        // Without a VCFile behind the item, no version is looked up.
        if (vcf == null)
        {
          return string.Empty;
        }

        string preprocessorInstallDir = ((MSVCProjectEngine)Package.CppProjectEngineInstance).GetPreprocessorInstallDir(projectItem);
        if (!string.IsNullOrEmpty(preprocessorInstallDir))
        {
          DirectoryInfo vsPreprocessorDirectory = new DirectoryInfo(preprocessorInstallDir);
          // e.g. C:\Program Files (x86)\Microsoft Visual Studio 8\VC\bin
          foreach (string msvc in EnvironmentUtils.SupportedMSVC)
          {
            // Reads ProductDir under HKLM\Software\Microsoft\VisualStudio\<version>\Setup\VC; a
            // missing key or value gives null, and that version is skipped.
            string installDir =
              Microsoft.Win32.Registry.GetValue(
                string.Format(@"HKEY_LOCAL_MACHINE\Software\Microsoft\VisualStudio\{0}\Setup\VC", msvc),
                "ProductDir", null) as string;
            if (!string.IsNullOrEmpty(installDir))
            {
              DirectoryInfo vsPreprocessorDirectory2 = new DirectoryInfo(installDir);
              // Both paths are normalised through DirectoryInfo.FullName and compared ignoring
              // case, so differences in letter case alone still match.
              if (vsPreprocessorDirectory.FullName.Equals(vsPreprocessorDirectory2.FullName,
                                                          StringComparison.CurrentCultureIgnoreCase))
              {
                return msvc;
              }
            }
          }
        }
        return string.Empty;
      } catch (Exception ex)
      {
        Utility.ProcessInternalError(ex, AppInstance.GetSolution());
        return string.Empty;
      }
    }
    #endregion

    #region Support methods

    /// <summary>
    /// Turns a separated list into repeated switches, one per entry, each with paramName glued in
    /// front and the entry quoted. Example for directories: 'C:\inc,"D:\a b"' becomes ' /I"C:/inc/"
    /// /I"D:/a b/"' with "/I", or ' -I "C:/inc/"' and so on with "-I ". Null, empty, or a value
    /// that evaluates to a single space gives empty.
    /// </summary>
    private string SplitDirectoriesOrFiles(string strForSplit, string paramName, bool directory, PreprocessorEnum preprocessor)
    {
      using (TraceGuard guard = new TraceGuard(MethodInfo.GetCurrentMethod().Name,
                                               strForSplit,
                                               TraceEventType.Information))
      {
        if (String.IsNullOrEmpty(strForSplit))
          return string.Empty;

        // Project macros are expanded before splitting, so a macro that expands to several
        // directories becomes several switches.
        strForSplit = cfg.Evaluate(strForSplit);

        if (strForSplit == " ")
          return string.Empty;

        // Commas outside quotes become semicolons and all backslashes become slashes, so only ';'
        // has to be split on below.
        strForSplit = PrepareDirectoriesOrFilesForSplit(strForSplit);
        string[] strSplit = strForSplit.Split(new char[] { ';' });
        string RetString = string.Empty;

        for (int i = 0; i < strSplit.Length; i++)
        {
          string newStr = strSplit[i];

          // After normalisation, an escaped quote written as \" appears as /", so the stray
          // leading slash is removed before the quote test.
          if (newStr.StartsWith("/\""))
            newStr = newStr.TrimStart(new char[] { '/' });

          if (newStr.StartsWith("\\\""))
            newStr = newStr.TrimStart(new char[] { '\\' });

          if (newStr.StartsWith("\"") && newStr.EndsWith("\""))
            newStr = newStr.Trim(new char[] { '"' });

          newStr = newStr.Trim();

          // Empty entries, such as those from trailing or doubled separators, and the leftover /"/
          // are skipped, so they produce no switch.
          if (String.IsNullOrEmpty(newStr) || newStr == "/\"/")
            continue;

          if (directory)
          {
            // Directory entries always end with a slash, for example C:/inc becomes C:/inc/; file
            // entries keep their names.
            if (!newStr.EndsWith("/"))
              newStr += "/";

            if (preprocessor == PreprocessorEnum.Clang)
            {
              if (newStr.EndsWith("\\"))
                newStr = newStr.TrimEnd(new char[] { '\\' });

              newStr = newStr.Replace('\\', '/');
            }
          }

          // The entry is wrapped only when neither end has a quote, so an entry already fully
          // quoted is not quoted twice.
          if (!newStr.StartsWith("\"") && !newStr.EndsWith("\""))
            newStr = "\"" + newStr + "\"";

          RetString += " " + paramName + newStr;
        }
        TraceGuard.TraceMessage("#D118DD8#-6 SplitDirectoriesOrFiles: returning with processed line", TraceEventType.Information);
        TraceGuard.TraceMessage("#D118DD8#-6 " + RetString, TraceEventType.Information);
        return RetString;
      }
    }

    /// <summary>
    /// Walks the text once, switching the insideQuotes state at every double quote. A comma outside
    /// quotes becomes ';', and every backslash becomes '/', inside quotes too. Example: '"a,b",c\d'
    /// becomes '"a,b";c/d'.
    /// </summary>
    private string PrepareDirectoriesOrFilesForSplit(string strForSplit)
    {
      StringBuilder sbRetStr = new StringBuilder();
      bool insideQuotes = false;
      for (int i = 0; i < strForSplit.Length; i++)
      {
        char c = strForSplit[i];
        if (c == ',' && insideQuotes == false)
          c = ';';

        if(c == '\"')
          insideQuotes = !insideQuotes;

        if(c == '\\')
          c = '/';

        sbRetStr.Append(c);
      }
      return sbRetStr.ToString();
    }

    /// <summary>
    /// Splits a define list on ',' and ';' and emits one quoted paramName switch per name. Example:
    /// 'A; PATH=C:\x' gives ' /D"A" /D"PATH=C:\\x"' with "/D".
    /// </summary>
    private string SplitDefines(string strForSplit, string paramName)
    {
      if (String.IsNullOrEmpty(strForSplit))
        return string.Empty;

      string[] strSplit = strForSplit.Split(new char[] { ',', ';' });
      string RetString = string.Empty;

      for (int i = 0; i < strSplit.Length; i++)
      {
        string newStr = strSplit[i].Trim();

        // Empty items and the literal \"\" item give no switch.
        if (String.IsNullOrEmpty(newStr) || newStr == "\\\"\\\"")
          continue;

        // Only the text after the first '=' is escaped: each backslash is doubled and each quote
        // gets a backslash, so a value like say "hi" survives the wrapping quotes as \"hi\".
        if (newStr.Contains("="))
        {
          string value = newStr.Substring(newStr.IndexOf("=") + 1);
          newStr = newStr.Substring(0, newStr.IndexOf("=")) + "=" + value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
          
        // Items are wrapped unless they already start and end with a quote.
        if (!newStr.StartsWith("\"") || !newStr.EndsWith("\""))
          newStr = "\"" + newStr + "\"";

        RetString += " " + paramName + newStr;
      }
      return RetString;
    }

    /// <summary>
    /// Turns the .pch output into an include switch for the directory of the header recorded for
    /// it. An empty output name or an empty header path gives an empty string. Example: a header at
    /// C:\src\stdafx.h gives ' /I"C:\src"' for Original or ' -I "C:/src"' for Clang.
    /// </summary>
    private string AddToIncludesPrecompiledHeaderDir(string PrecompileHeaderOutput, bool CreatPrecompiledHeader, string precompiledHeaderName)
    {
      string precompiledHeaderPath = string.Empty;

      if (string.IsNullOrEmpty(PrecompileHeaderOutput))
        return string.Empty;

      precompiledHeaderPath = GetPrecompiledHeaderPath(CreatPrecompiledHeader, PrecompileHeaderOutput, precompiledHeaderName);

      if (String.IsNullOrEmpty(precompiledHeaderPath))
        return string.Empty;

      string SHortPath = Path.GetDirectoryName(precompiledHeaderPath);
      string PchIncludeDir = string.Empty;

      if (preprocessor == PreprocessorEnum.Original)
        PchIncludeDir = String.Format(" /I\"{0}\"", SHortPath);
      else if (preprocessor == PreprocessorEnum.Clang)
      {
        PchIncludeDir = String.Format(" -I \"{0}\"", SHortPath);
        PchIncludeDir = PchIncludeDir.Replace('\\', '/');
        if (PchIncludeDir.EndsWith("/"))
          PchIncludeDir = PchIncludeDir.TrimEnd(new char[] { '/' });
      }
      return PchIncludeDir;
    }

    /// <summary>
    /// Returns the header path recorded for a .pch output name in this project, and records it on
    /// first use. The dictionary lives in ProcessingEngine.Instance.PrecompiledHeadersInCurrentRun
    /// under the project's unique name, and RestoreHeadersFromPch reads the same entries.
    /// </summary>
    private string GetPrecompiledHeaderPath(bool creatPrecompiledHeader, string precompileHeaderOutput, string precompiledHeaderName)
    {
      string uniqueName = this.projectItem.ContainingProject.UniqueName;

      // Without a unique name nothing is recorded, and the caller adds no PCH include directory.
      if (string.IsNullOrEmpty(uniqueName))
        return string.Empty;

      string PchPath = string.Empty;
      Dictionary<string, string> pchDict;
      ProcessingEngine.Instance.PrecompiledHeadersInCurrentRun.TryGetValue(uniqueName, out pchDict);

      if (pchDict == null)
      {
        // The per-project dictionary is created on first use, so later files of the same project
        // share it.
        pchDict = new Dictionary<string, string>();
        ProcessingEngine.Instance.PrecompiledHeadersInCurrentRun.Add(uniqueName, pchDict);
      }

      // A cached entry wins, so every file that uses the same output name gets the header path
      // recorded first, by a creating file or through the AppInstance lookup.
      if (pchDict.ContainsKey(precompileHeaderOutput))
        PchPath = pchDict[precompileHeaderOutput];
      else
      {
        if (creatPrecompiledHeader)
          PchPath = Path.Combine(Path.GetDirectoryName(SourceFileName), precompiledHeaderName);
        else
          PchPath = AppInstance.GetPrecompiledHeaderPath(precompileHeaderOutput, this.projectItem.ContainingProject);

        // Only non-empty paths are stored, so a failed lookup is tried again for the next file
        // instead of being cached as empty.
        if (!string.IsNullOrEmpty(PchPath))
          pchDict.Add(precompileHeaderOutput, PchPath);
      }
      return PchPath;
    }

    /// <summary>
    /// Gives Clang an include switch for the directory of the source file, with backslashes turned
    /// into forward slashes; for example C:\src\a.c gives ' -I "C:/src"'.
    /// </summary>
    private string AddCurFileDirToIncludes()
    {
      string IncludeCurDir = " -I \"" + Path.GetDirectoryName(SourceFileName) + "\"";
      IncludeCurDir = IncludeCurDir.Replace('\\', '/');
      if (IncludeCurDir.EndsWith("/"))
        IncludeCurDir = IncludeCurDir.TrimEnd(new char[] { '/' });

      return IncludeCurDir;
    }

    private string TransformCommandLine_VCPPtoCLang(string OrigLine, bool compileAsC, bool IsInsideResponseFile)
    {
      // The leading space lets the split below find the first switch as well, since the lookahead
      // needs whitespace before -, / or @.
      OrigLine = " " + OrigLine;

      string RetLine = string.Empty;

      // Splits before whitespace followed by -, / or @, keeping each switch with its argument; for
      // example ' /DA -D B @r.txt' gives ' /DA', ' -D B' and ' @r.txt'.
      string[] cmds = Regex.Split(OrigLine, @"(?=\s-|\s/|\s@)");
      foreach (var cmd in cmds)
      {
        var trimmed = cmd.Trim();
        if (String.IsNullOrEmpty(trimmed))
          continue;

        try
        {
          if (trimmed[0] == '@')
          {
            // Inside a response file, further @ references are skipped, so expansion goes only one
            // level deep and cannot loop.
            if (IsInsideResponseFile)
              continue;

            trimmed = trimmed.Substring(1).Trim(new char[] { '"' });

            string ResponseFilePath = string.Empty;

            // A relative response-file path is taken from the project directory; a file that does
            // not exist is skipped without a message.
            if (Path.IsPathRooted(trimmed))
              ResponseFilePath = trimmed;
            else
              ResponseFilePath = AppInstance.GetVCProjectDir(projectItem) + Path.DirectorySeparatorChar + trimmed;

            if (!File.Exists(ResponseFilePath))
              continue;

            string ResponseFileContent = File.ReadAllText(ResponseFilePath);
            // Line breaks in the response file become spaces so it can be split like an option
            // line, then translated recursively with IsInsideResponseFile set.
            ResponseFileContent = ResponseFileContent.Replace("\r", String.Empty);
            ResponseFileContent = ResponseFileContent.Replace("\n", " ");

            RetLine += " " + TransformCommandLine_VCPPtoCLang(ResponseFileContent, compileAsC, true);
            continue;
          }

          bool IsSwitch = trimmed[0] == '/' || trimmed[0] == '-';

          if (IsSwitch)
          {
            // The leading - or / is removed, so both spellings go through the same checks; the
            // checks are prefix tests in a fixed order, so a longer prefix must come before a
            // shorter one it starts with.
            trimmed = trimmed.Substring(1);

            if (trimmed.StartsWith("AI"))
            {
              // Don't handle "/AI".
            }
            else if (trimmed.Equals("arch:SSE"))
            {
              RetLine += " -D \"_M_IX86_FP=1\"";
            }
            else if (trimmed.StartsWith("arch:SSE2"))
            {
              RetLine += " -D \"_M_IX86_FP=2\"";
            }
            else if (trimmed.StartsWith("C"))
            {
              // Clang option "-C" means: "Don't discard comments in preprocessed output."
              // It's weird, is not used by EVBENOR-Studio and conflicts with MSVC option "/C".
              // So let's not pass it to Clang.
            }
            else if (trimmed.StartsWith("c"))
            {
              // Don't pass "/c" option. It conflicts with Clang.
            }
            else if (trimmed.StartsWith("clr"))
            {
              // Don't handle it twice - it has already been handled directly in Get_CommonLanguageRuntime() method.
            }
            else if (trimmed.StartsWith("D"))
            {
              // The rest of the switch is passed as it stands, so /DNAME=1 becomes -D NAME=1 with
              // no added quotes or escaping.
              RetLine += " -D " + trimmed.Substring("D".Length).Trim();
            }
            else if (trimmed.StartsWith("EH"))
            {
              RetLine += " -fexceptions";
            }
            else if (trimmed.StartsWith("FC"))
            {
              // Display full paths of source files passed to the compiler in diagnostics.
              // It's definitely unnecessary for EVBENOR-Studio, so omit it.
            }
            else if (trimmed.StartsWith("FI"))
            {
              // The forced include name is passed on unchanged, quotes included if it had them.
              RetLine += " -include " + trimmed.Substring("FI".Length).Trim();
            }
            else if (trimmed.StartsWith("fp"))
            {
              // Floating-point behavior switch is not passed to Clang.
            }
            else if (trimmed.StartsWith("FU"))
            {
              // Don't pass "FU" option because we cannot support .NET.
            }
            else if (trimmed.StartsWith("GF"))
            {
              // Don't pass "GF" option (string pooling switch).
            }
            else if (trimmed.StartsWith("Gm"))
            {
              // Don't pass "Gm" option (minimal rebuild switch).
            }
            else if (trimmed.StartsWith("GR-"))
            {
              RetLine += " -fno-rtti";
            }
            else if (trimmed.StartsWith("GR"))
            {
              RetLine += " -D \"_CPPRTTI\"";
            }
            else if (trimmed.StartsWith("I"))
            {
              // Include paths are unquoted, given forward slashes and a trailing slash, then
              // quoted; for example /I"C:\sdk" becomes -I "C:/sdk/".
              string IncDir = trimmed.Substring("I".Length).Trim();
              IncDir = IncDir.Trim(new char[] { '"' });
              IncDir = IncDir.Replace('\\', '/');
              if (!IncDir.EndsWith("/"))
                IncDir += "/";
              RetLine += " -I \"" + IncDir + "\"";
            }
            else if (trimmed.StartsWith("J"))
            {
              // /J (unsigned char) becomes Clang's -funsigned-char plus the _CHAR_UNSIGNED define.
              RetLine += " -funsigned-char -D \"_CHAR_UNSIGNED\"";
            }
            else if (trimmed.StartsWith("MD"))
            {
              // MD and MT prefixes also cover MDd and MTd, matching the defines given by
              // Get_Runtimelibrary.
              RetLine += " -D \"_MT\" -D \"_DLL\"";
            }
            else if (trimmed.StartsWith("MT"))
            {
              RetLine += " -D \"_MT\"";
            }
            else if (trimmed.StartsWith("openmp"))
            {
              RetLine += " -openmp" + " -D \"" + "_OPENMP" + "\"";
            }
            else if (trimmed.StartsWith("RTC"))
            {
              RetLine += " -D \"__MSVC_RUNTIME_CHECKS\"";
            }
            else if (trimmed.StartsWith("TC") || trimmed.StartsWith("Tc"))
            {
              // Both letter cases of TC and TP are accepted, giving the same language switches as
              // Get_CompileAs.
              RetLine += " -x c -U \"__STDC_VERSION__\"";
            }
            else if (trimmed.StartsWith("TP") || trimmed.StartsWith("Tp"))
            {
              RetLine += " -x c++";
            }
            else if (trimmed.StartsWith("U"))
            {
              RetLine += " -U " + trimmed.Substring("U".Length).Trim();
            }
            else if (trimmed.StartsWith("u"))
            {
              RetLine += " -undef";
            }
            else if (trimmed.StartsWith("Wp64"))
            {
              // Don't pass "/Wp64" options to clang, it yields warnings about unrecognized command line options.
            }
            else if (trimmed.StartsWith("X"))
            {
              // Ignore "X" options because Clang unnecessarily complains about unrecognized '/X' option.
            }
            else if (trimmed.StartsWith("Yc") || trimmed.StartsWith("Yu"))
            {
              // Ignore "Yc", "Yu" options because Clang unnecessarily complains about unsupported options.
              // Anyway we build precompiled header ourselves.
            }
            else if (trimmed.StartsWith("Za"))
            {
              RetLine += " -pedantic";
              // __STDC__=1 is added only when the caller said the file compiles as C; this is the
              // same rule Get_DisableLanguageExtensions follows.
              if (compileAsC)
              {
                // Enable parsing of C language extensions from Microsoft headers.
                RetLine += " -D \"__STDC__=1\"";
              }
            }
            else if (trimmed.StartsWith("Zc:wchar_t-"))
            {
              RetLine += " -D \"_WCHAR_T_DEFINED\" -D \"_NATIVE_WCHAR_T_DEFINED\"";
            }
            else if (trimmed.StartsWith("Zl"))
            {
              RetLine += " -D \"_VC_NODEFAULTLIB\"";
            }
          }
        }
        catch (Exception ex)
        {
          // A failing token is reported with its text and the exception message, and the loop goes
          // on with the next token.
          string msg = string.Format(Resources.UnableToProcessSwitch, trimmed, ex.Message);
          Utility.LogMessageFromExtension(String.Empty, msg, String.Empty);
        }
      }
      return RetLine;
    }

    /// <summary>
    /// Replaces the MSBuildThisFile* macros in a line with parts of the given property sheet's
    /// path. The line is returned unchanged when it has no $( or the sheet has no file. Example for
    /// C:\props\common.props: Directory gives C:\props\, DirectoryNoRoot gives props\, File gives
    /// common.props, FileName gives common, Extension gives .props.
    /// </summary>
    private string PreEvaluateMSBuldMacros(string OrigLine, VCPropertySheet sheet)
    {
      if (String.IsNullOrEmpty(OrigLine) || !OrigLine.Contains("$("))
        return OrigLine;

      string propertySheetPath = sheet.PropertySheetFile;
      if (String.IsNullOrEmpty(propertySheetPath))
        return OrigLine;

      FileInfo finfo = new FileInfo(propertySheetPath);

      string[] MSBMacro = new string[] {
        "$(MSBuildThisFileDirectory)",
        "$(MSBuildThisFileDirectoryNoRoot)",
        "$(MSBuildThisFile)",
        "$(MSBuildThisFileFullPath)",
        "$(MSBuildThisFileName)",
        "$(MSBuildThisFileExtension)"
      };

      // Each replacement sits at the same index as its macro in MSBMacro, so both arrays must keep
      // the same order and length.
      string[] Changes = new string[] {
        finfo.Directory.FullName + Path.DirectorySeparatorChar,
        finfo.Directory.FullName.Replace(Path.GetPathRoot(finfo.FullName), String.Empty) + Path.DirectorySeparatorChar,
        finfo.Name,
        finfo.FullName,
        Path.GetFileNameWithoutExtension(finfo.Name),
        finfo.Extension
      };

      // Each macro is matched with its closing parenthesis, so $(MSBuildThisFileDirectory) does
      // not match inside $(MSBuildThisFileDirectoryNoRoot).
      for (int i = 0; i < MSBMacro.Length; ++i)
        if (OrigLine.Contains(MSBMacro[i]))
          OrigLine = OrigLine.Replace(MSBMacro[i], Changes[i]);

      return OrigLine;
    }

    #endregion
  }
}
