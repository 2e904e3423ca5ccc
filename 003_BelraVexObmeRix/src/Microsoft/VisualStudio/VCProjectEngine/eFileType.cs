/*
 * Declares the file-kind enumeration that VCFile.FileType returns. It shares its scope with the
 * item-removed delegate and is matched to the COM enumeration by name. Values cross COM as plain
 * integers, so each one must equal its COM counterpart.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Microsoft.VisualStudio.VCProjectEngine
{
	[TypeIdentifier("E809F780-D1CD-4DF0-BFEC-F37CEE4C381F", "Microsoft.VisualStudio.VCProjectEngine.eFileType")]
	public enum eFileType
	{
		/// <summary>
		/// default(eFileType) is 0, which is eFileTypeCppCode, not this member, so a field that was
		/// never set reads as C++ code.
		/// </summary>
		eFileTypeDefault = -1,
		eFileTypeCppCode = 0,
		eFileTypeCppClass = 1,
		eFileTypeCppHeader = 2,
		eFileTypeCppForm = 3,
		eFileTypeCppControl = 4,
		eFileTypeText = 5,
		eFileTypeDEF = 6,
		eFileTypeIDL = 7,
		eFileTypeMakefile = 8,
		eFileTypeRGS = 9,
		eFileTypeRC = 10,
		eFileTypeRES = 11,
		eFileTypeXSD = 12,
		eFileTypeXML = 13,
		eFileTypeHTML = 14,
		eFileTypeCSS = 15,
		eFileTypeBMP = 16,
		eFileTypeICO = 17,
		eFileTypeResx = 18,
		eFileTypeScript = 19,
		eFileTypeBSC = 20,
		eFileTypeXSX = 21,
		eFileTypeCppWebService = 22,
		eFileTypeAsax = 23,
		eFileTypeAspPage = 24,
		eFileTypeDocument = 25,
		eFileTypeDiscomap = 26,
		/// <summary>
		/// No member has the value 27: the numbering goes from 26 to 28, so casting 27 yields an
		/// unnamed value.
		/// </summary>
		eFileTypeCSharpFile = 28,
		eFileTypeClassDiagram = 29,
		eFileTypeMHT = 30,
		eFileTypePropertySheet = 31,
		eFileTypeCUR = 32,
		eFileTypeManifest = 33,
		eFileTypeRDLC = 34,
		eFileTypeFilters = 35,
        eFileTypeReference = 36,
	}
}
