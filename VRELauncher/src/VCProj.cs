/*
 * Turns a Visual C++ project file into a makefile. The constructor loads the project through
 * VCProjectEngine and, only if that succeeds, opens a MakefileGen and hands it a header line.
 * ParserVCProj then reads the compiler and linker tools of one configuration and converts their
 * settings into GCC-style CFLAGS, LDFLAGS and LIBS lines. It then writes the target and lists the
 * source files grouped by the project's leaf filters before closing the file. The flag builders
 * also store the raw settings in fields, so the public properties and SrcFileList are filled only
 * after ParserVCProj has run.
 */
using Microsoft.VisualStudio.VCProjectEngine;
using System;
using System.Collections;
using System.IO;
using System.Diagnostics;

namespace VRELauncher
{
    class VCProj
    {
        private VCProject _vcProj;
        private IVCCollection _fileFilterCollection;
        private IVCCollection _configCollection;

        /// <summary>
        /// Full paths of existing .c and .cpp files in the project, collected by ParserSource.
        /// </summary>
        ArrayList _srcFileList;
        private string _compilerPara;
        private string _linkerPara;
        private string _additionalInclude;
        private string _preprocessorDefinition;
        private string _additionalDependence;
        private string _includeLib;
        public VCProj(string vcProjFile, string makeFile)
        {
            _projectName = Path.GetFileNameWithoutExtension(vcProjFile);
            _makeFileName = makeFile;
            _srcFileList = new ArrayList();
            VCProjectEngine engine = new VCProjectEngineObjectClass();
            try
            {
                // On failure the error is traced and _vcProj stays null. The makefile and both
                // collections are then never set, and ParserVCProj depends on all of them.
                _vcProj = (VCProject)engine.LoadProject(vcProjFile);
            }
            catch (Exception exp)
            {
                Trace.WriteLine("Load project failed>>>>>>>>>");
                Trace.WriteLine(exp.Message);
                Trace.WriteLine(exp.StackTrace);
            }
            if (_vcProj != null)
            {
                _configCollection = (IVCCollection)_vcProj.Configurations;
                _fileFilterCollection = (IVCCollection)_vcProj.Filters;
                _makefile = new MakefileGen(_makeFileName);
                _makefile.WriteComment(String.Format("#makefile - {0}", _projectName));
                // Start of the SRCS line. RecursiveParserSource appends one $(NAME) reference per
                // leaf filter, and ParserSource writes the finished line last.
                _srcGroup = "SRCS=";
            }

        }

        public ArrayList SrcFileList
        {
            get { return _srcFileList; }
        }

        public string CompilerPara
        {
            get { return _compilerPara; }
        }

        public string LinkerPara
        {
            get { return _linkerPara; }
        }

        public string AdditionalInclude
        {
            get { return _additionalInclude; }
        }

        public string PreprocessorDefinition
        {
            get { return _preprocessorDefinition; }
        }

        public string AdditionalDependencies
        {
            get { return _additionalDependence; }
        }

        public string IncludeLib
        {
            get { return _includeLib; }
        }

        public VCProject VcProj
        {
            get { return _vcProj; }
        }

        public string projectName
        {
            get { return _projectName; }
        }

        #region private

        private string _makeFileName;
        private string _projectName;
        private string _srcGroup;
        private MakefileGen _makefile;

        /// <summary>
        /// CreateCompilerFlags
        /// </summary>
        /// <param name="tool">VCCLCompilerTool</param>
        private string CreateCompilerFlags(VCCLCompilerTool tool)
        {
            string value = "";
            string flags = "";
            //warningLevel
            warningLevelOption level = tool.WarningLevel;
            // Level 0 turns warnings off, levels 1 to 3 map to -W and level 4 maps to -Wall. Any
            // other value leaves value empty.
            switch (level)
            {
                case warningLevelOption.warningLevel_0:
                    value = "-w";
                    break;
                case warningLevelOption.warningLevel_1:
                case warningLevelOption.warningLevel_2:
                case warningLevelOption.warningLevel_3:
                    value = "-W";
                    break;
                case warningLevelOption.warningLevel_4:
                    value = "-Wall";
                    break;
            }
            // Each setting appends " " plus its value even when the value is empty, so the result
            // starts with a space and may hold runs of spaces. Example: level 3, no warn-as-error,
            // optimization off, debug on, inline any suitable, default alignment and no include
            // dirs give " -W  -O0 -g -Oinline  ".
            flags = flags + " " + value;
            //WarningAsErrors
            value = tool.WarnAsError ? "-Werror" : "";
            flags = flags + " " + value;
            //Optimization
            optimizeOption opt = tool.Optimization;
            switch (opt)
            {
                case optimizeOption.optimizeDisabled:
                    value = "-O0";
                    break;
                case optimizeOption.optimizeMinSpace:
                    value = "-Os";
                    break;
                case optimizeOption.optimizeMaxSpeed:
                    value = "-O2";
                    break;
                default:
                    value = "";
                    break;
            }
            flags = flags + " " + value;
            //Debug Information Format
            debugOption debugopt = tool.DebugInformationFormat;
            // Every format that produces debug information maps to -g. debugDisabled and unlisted
            // values add nothing.
            switch (debugopt)
            {
                case debugOption.debugDisabled:
                    value = "";
                    break;
                case debugOption.debugOldStyleInfo:
                case debugOption.debugEnabled:
                case debugOption.debugEditAndContinue:
                    value = "-g";
                    break;
                default:
                    value = "";
                    break;
            }
            flags = flags + " " + value;
            //Inline Function Expansion
            inlineExpansionOption expansion = tool.InlineFunctionExpansion;
            switch (expansion)
            {
                case inlineExpansionOption.expandAnySuitable:
                    value = "-Oinline";
                    break;
                case inlineExpansionOption.expandDisable:
                    value = "-Ono-inline";
                    break;
                case inlineExpansionOption.expandOnlyInline:
                    value = "";
                    break;
            }
            flags = flags + " " + value;
            //__packed
            structMemberAlignOption align = tool.StructMemberAlignment;
            // Only single-byte struct alignment adds __packed; every other alignment adds nothing.
            if (align == structMemberAlignOption.alignSingleByte)
            {
                value = "__packed";
            }
            else
            {
                value = "";
            }
            flags = flags + " " + value;
            //Preprocessor Definitions
            _preprocessorDefinition = tool.PreprocessorDefinitions;
            value = tool.AdditionalIncludeDirectories;
            _additionalInclude = value;
            // A null include list adds a single space to the flags. The raw list is kept in
            // _additionalInclude either way.
            if (value != null)
            {
                // "inc,../sdk" and "inc;../sdk" become " -I inc -I ../sdk".
                value = value.Replace(",", " -I ").Replace(";", " -I ");
                value = " -I " + value;
            }
            else
            {
                value = "";
            }
            flags = flags + " " + value;
            // Stored so that CompilerPara reports the same text that is written after CFLAGS+=.
            _compilerPara = flags;
            return flags;
        }

        /// <summary>
        /// CreateLibFlags
        /// </summary>
        /// <param name="tool">VCLinkerTool</param>
        private string CreateLibFlags(VCLinkerTool tool)
        {
            // Library names are split on spaces only. For example, "kernel32.lib user32.lib" loses
            // ".lib" to give "kernel32 user32", then becomes "kernel32 -luser32" and finally
            // "-lkernel32 -luser32". A null list gives an empty string.
            string value = tool.AdditionalDependencies;
            _additionalDependence = value;
            if (value != null)
            {
                value = value.Replace(".lib", "");
                value = value.Replace(" ", " -l");
                value = "-l" + value;
            }
            else
            {
                value = "";
            }
            return value;
        }

        /// <summary>
        /// CreateLinkFlags
        /// </summary>
        /// <param name="tool">VCLinkerTool</param>
        /// <returns></returns>
        private string CreateLinkFlags(VCLinkerTool tool)
        {
            string flags = "";
            string value = tool.AdditionalLibraryDirectories;
            _includeLib = value;
            if (value != null)
            {
                // Directories are separated by semicolons, so "lib;../ext" becomes "-libpath lib
                // -libpath ../ext". The returned flags start with a space, and a null list yields
                // a single space.
                value = value.Replace(";", " -libpath ");
                value = "-libpath " + value;
            }
            else
            {
                value = "";
            }
            flags = flags + " " + value;
            _linkerPara = flags;
            return flags;
        }


        /// <summary>
        /// True only when the file exists on disk and its extension is .c in any case. So "main.C"
        /// counts, and a missing file never does.
        /// </summary>
        public static bool IsCFile(string name)
        {
            FileInfo fi = new FileInfo(name);
            if (fi.Exists && fi.Extension.ToUpper() == ".C") return true;
            return false;
        }

        public static bool IsCppFile(string name)
        {
            FileInfo fi = new FileInfo(name);
            if (fi.Exists && fi.Extension.ToUpper() == ".CPP") return true;
            return false;
        }


        /// <summary>
        /// 递归地将vcProj中最底层过滤器的源文件列表写入makefile
        /// </summary>
        /// <param name="filter"></param>
        private void RecursiveParserSource(VCFilter filter)
        {
            IVCCollection filtercol = (IVCCollection)filter.Filters;
            if (filtercol.Count == 0)
            {
                // Leaf filter names become make variable names, so "Source Files" becomes
                // "SOURCE_FILES".
                string name = filter.Name.Replace(" ", "_");
                name = name.ToUpper();
                IVCCollection filecol = (IVCCollection)filter.Files;
                // A filter with no files gets no line continuation, so make does not join the
                // next line to it.
                string writeString = String.Format(filecol.Count > 0 ? "{0}= \\" : "{0}=", name);
                _makefile.WriteComment(writeString);
                _srcGroup = _srcGroup + "$(" + name + ") ";
                int i = 0;
                // Every file but the last ends with a backslash continuation. For example, a leaf
                // holding a.c and b.c writes "SOURCE_FILES= \", then a tab with "a.c \", then a
                // tab with "b.c".
                foreach (VCFile tempFile in filecol)
                {
                    // Backslashes become forward slashes, so "src\a.c" is written as "src/a.c".
                    string szTempFile = tempFile.RelativePath.Replace("\\", "/");
                    if (i < filecol.Count - 1)
                    {
                        writeString = String.Format("\t{0} \\", szTempFile);
                    }
                    else
                    {
                        writeString = String.Format("\t{0}", szTempFile);
                    }
                    _makefile.WriteComment(writeString);
                    i++;
                }
            }
            else
            {
                // Filters with sub-filters contribute only through their leaves. Files placed
                // directly in such a filter are not written.
                foreach (VCFilter tempFilter in filtercol)
                {
                    RecursiveParserSource(tempFilter);
                }
            }
        }

        private void ParserSource()
        {
            // Built from all project files regardless of filter, and kept apart from the makefile
            // groups written below.
            IVCCollection col = (IVCCollection)_vcProj.Files;
            foreach (VCFile tempFile in col)
            {
                if (IsCFile(tempFile.FullPath) || IsCppFile(tempFile.FullPath))
                {
                    _srcFileList.Add(tempFile.FullPath);
                }
            }
            foreach (VCFilter tempFilter in _fileFilterCollection)
            {
                RecursiveParserSource(tempFilter);
            }
            // Written after all groups, for example "SRCS=$(SOURCE_FILES) $(HEADER_FILES) ", so it
            // follows the variables it refers to.
            _makefile.WriteComment(_srcGroup);
        }

        #endregion

        /// <summary>
        /// 解析工程及工程中的文件
        /// </summary>
        public void ParserVCProj()
        {
            _makefile.WriteStart();
            string writeStr;
            string cflags = "";
            string ldflags = "";
            string libs = "";
            // Only the first item of the configuration collection is read; other configurations do
            // not affect the makefile.
            VCConfiguration config = (VCConfiguration)_configCollection.Item(1);
            IVCCollection tools = (IVCCollection)config.Tools;

            // Each tool section is written only if the configuration has that tool; otherwise its
            // lines are skipped.
            VCCLCompilerTool CLTool = (VCCLCompilerTool)tools.Item("VCCLCompilerTool");
            if (CLTool != null)
            {
                cflags = CreateCompilerFlags(CLTool);
                writeStr = String.Format("CFLAGS+={0}", cflags);
                _makefile.WriteComment(writeStr);
            }

            VCLinkerTool LinkerTool = (VCLinkerTool)tools.Item("VCLinkerTool");
            if (LinkerTool != null)
            {
                _makefile.WriteComment("LD=$(CXX) $(CXXFLAGS)");
                _makefile.WriteComment("LDFLAGS=");
                libs = CreateLibFlags(LinkerTool);
                ldflags = CreateLinkFlags(LinkerTool);
                writeStr = String.Format("LDFLAGS+={0}", ldflags);
                _makefile.WriteComment(writeStr);
                writeStr = String.Format("LIBS+={0}", libs);
                _makefile.WriteComment(writeStr);
            }

            // The order of these calls fixes the layout of the file: target, the WriteDefault
            // output, the source groups with SRCS, then the end section. After that, the file is
            // closed and this instance writes nothing more.
            _makefile.WriteTarget(_projectName);
            _makefile.WriteDefault();
            ParserSource();
            _makefile.WriteEnd();
            _makefile.Close();
        }
    }

}
