// Stand-in for the IDE's Visual C++ project engine (Microsoft.VisualStudio.VCProjectEngine), which
// needs the IDE and COM and can't be had here. It reads the .vcproj file itself (the XML of
// VS2005/2008) and offers only the members that the launcher's VCProj uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Microsoft.VisualStudio.VCProjectEngine
{
    /// <summary>
    /// Reads the .vcproj XML into a read-only tree: LoadProject checks the root element and builds
    /// a VCProject, which gathers the configurations with their tools and the nested filters with
    /// their files, resolving each file's full path from the project's folder. Collections keep
    /// items by name and by 1-based position, and tool properties read their attribute each time
    /// they are asked, giving null, or the enum's value 0, when it is missing. Nothing can be
    /// changed or saved, unlike the IDE's engine, whose projects can be edited and written back.
    /// </summary>
    public enum warningLevelOption { warningLevel_0 = 0, warningLevel_1 = 1, warningLevel_2 = 2, warningLevel_3 = 3, warningLevel_4 = 4 }

    public enum optimizeOption { optimizeDisabled = 0, optimizeMinSpace = 1, optimizeMaxSpeed = 2 }

    public enum debugOption { debugDisabled = 0, debugOldStyleInfo = 1, debugEnabled = 3, debugEditAndContinue = 4 }

    public enum inlineExpansionOption { expandDisable = 0, expandOnlyInline = 1, expandAnySuitable = 2 }

    public enum structMemberAlignOption { alignSingleByte = 1 }

    public interface VCProjectEngine
    {
        /// <summary>Reads the project; a file that is missing or not a .vcproj throws.</summary>
        object LoadProject(string projectFile);
    }

    public class VCProjectEngineObjectClass : VCProjectEngine
    {
        public object LoadProject(string projectFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(projectFile);
            if (doc.DocumentElement.Name != "VisualStudioProject")
            {
                throw new InvalidDataException(projectFile + " is not a Visual C++ project.");
            }
            return new VCProject(doc.DocumentElement, Path.GetDirectoryName(Path.GetFullPath(projectFile)));
        }
    }

    public interface IVCCollection : IEnumerable
    {
        int Count { get; }

        /// <summary>A 1-based index, or a name; null when no item has that name.</summary>
        object Item(object index);
    }

    class VCCollection : IVCCollection
    {
        readonly List<string> _names = new List<string>();
        readonly List<object> _items = new List<object>();

        public void Add(string name, object item)
        {
            _names.Add(name);
            _items.Add(item);
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public object Item(object index)
        {
            if (index is int)
            {
                return _items[(int)index - 1];
            }
            int i = _names.IndexOf((string)index);
            return i < 0 ? null : _items[i];
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    /// <summary>The attributes of one element of the project file; a missing one reads as null.</summary>
    public class VCElement
    {
        readonly XmlElement _element;

        internal VCElement(XmlElement element)
        {
            _element = element;
        }

        protected string Attribute(string name)
        {
            return _element.HasAttribute(name) ? _element.GetAttribute(name) : null;
        }

        protected T Number<T>(string name)
        {
            string value = Attribute(name);
            return (T)Enum.ToObject(typeof(T), value == null ? 0 : Convert.ToInt32(value));
        }
    }

    public class VCProject
    {
        readonly VCCollection _configurations = new VCCollection();
        readonly VCFilter _top;
        readonly VCCollection _files = new VCCollection();

        internal VCProject(XmlElement root, string folder)
        {
            foreach (XmlElement config in root.SelectNodes("Configurations/Configuration"))
            {
                _configurations.Add(config.GetAttribute("Name"), new VCConfiguration(config));
            }
            // The Files element holds the top-level filters as a filter holds its own.
            _top = new VCFilter((XmlElement)root.SelectSingleNode("Files") ?? root, folder);
            foreach (XmlElement file in root.SelectNodes("Files//File"))
            {
                _files.Add(file.GetAttribute("RelativePath"), new VCFile(file, folder));
            }
        }

        public object Configurations
        {
            get { return _configurations; }
        }

        /// <summary>The top-level filters.</summary>
        public object Filters
        {
            get { return _top.Filters; }
        }

        /// <summary>Every file of the project, at any depth of filters.</summary>
        public object Files
        {
            get { return _files; }
        }
    }

    public class VCConfiguration
    {
        readonly VCCollection _tools = new VCCollection();

        internal VCConfiguration(XmlElement config)
        {
            foreach (XmlElement tool in config.SelectNodes("Tool"))
            {
                string name = tool.GetAttribute("Name");
                object item = name == "VCCLCompilerTool" ? new VCCLCompilerTool(tool)
                    : name == "VCLinkerTool" ? new VCLinkerTool(tool) : (object)new VCElement(tool);
                _tools.Add(name, item);
            }
        }

        public object Tools
        {
            get { return _tools; }
        }
    }

    public class VCCLCompilerTool : VCElement
    {
        internal VCCLCompilerTool(XmlElement tool) : base(tool) { }

        public warningLevelOption WarningLevel { get { return Number<warningLevelOption>("WarningLevel"); } }
        public bool WarnAsError { get { return Attribute("WarnAsError") != null && bool.Parse(Attribute("WarnAsError")); } }
        public optimizeOption Optimization { get { return Number<optimizeOption>("Optimization"); } }
        public debugOption DebugInformationFormat { get { return Number<debugOption>("DebugInformationFormat"); } }
        public inlineExpansionOption InlineFunctionExpansion { get { return Number<inlineExpansionOption>("InlineFunctionExpansion"); } }
        public structMemberAlignOption StructMemberAlignment { get { return Number<structMemberAlignOption>("StructMemberAlignment"); } }
        public string PreprocessorDefinitions { get { return Attribute("PreprocessorDefinitions"); } }
        public string AdditionalIncludeDirectories { get { return Attribute("AdditionalIncludeDirectories"); } }
    }

    public class VCLinkerTool : VCElement
    {
        internal VCLinkerTool(XmlElement tool) : base(tool) { }

        public string AdditionalDependencies { get { return Attribute("AdditionalDependencies"); } }
        public string AdditionalLibraryDirectories { get { return Attribute("AdditionalLibraryDirectories"); } }
    }

    public class VCFilter
    {
        readonly string _name;
        readonly VCCollection _filters = new VCCollection();
        readonly VCCollection _files = new VCCollection();

        internal VCFilter(XmlElement filter, string folder)
        {
            _name = filter.GetAttribute("Name");
            foreach (XmlElement child in filter.SelectNodes("Filter"))
            {
                _filters.Add(child.GetAttribute("Name"), new VCFilter(child, folder));
            }
            foreach (XmlElement file in filter.SelectNodes("File"))
            {
                _files.Add(file.GetAttribute("RelativePath"), new VCFile(file, folder));
            }
        }

        public string Name
        {
            get { return _name; }
        }

        public object Filters
        {
            get { return _filters; }
        }

        public object Files
        {
            get { return _files; }
        }
    }

    public class VCFile
    {
        readonly string _relativePath;
        readonly string _fullPath;

        internal VCFile(XmlElement file, string folder)
        {
            _relativePath = file.GetAttribute("RelativePath");
            _fullPath = Path.GetFullPath(Path.Combine(folder, _relativePath.Replace('\\', Path.DirectorySeparatorChar)));
        }

        /// <summary>The path as the project file writes it.</summary>
        public string RelativePath
        {
            get { return _relativePath; }
        }

        /// <summary>The path resolved from the project's folder.</summary>
        public string FullPath
        {
            get { return _fullPath; }
        }
    }
}
