/*
 * Loads an application's packing settings from an XML config file and exposes them as properties.
 * The constructor stores the path and creates the two lists; ParserConfigFile must then be called,
 * and until it runs the properties return nulls, false and zero. Parsing walks the file forward
 * once with XmlTextReader and picks out elements by name alone, wherever they sit in the tree. For
 * each recognised name the element's text is trimmed, capped, mapped to a flag or number, or
 * stored as is. A repeated name overwrites the earlier value, except category and item, which
 * append to lists.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;

/// <summary>
/// The numbers match the "type" values in config.xml. VSP has no number there and is never set by
/// the parser.
/// </summary>
public enum TargetType
{
    /// <summary>
    /// vxp file
    /// </summary>
    VXP     = 0,
    /// <summary>
    /// dlm file
    /// </summary>
    VSM     = 1,
    /// <summary>
    /// dlo file
    /// </summary>
    VSO     = 2,
    /// <summary>
    /// lib file
    /// </summary>
    LIB     = 3,
    /// <summary>
    /// vsp file
    /// </summary>
    VSP     = 4,
}

/// <summary>
/// Styles for the "venus" element, whose text "1" to "5" selects the members with the same numbers.
/// </summary>
public enum TargetVPIType
{
    /// <summary>
    /// Set for "venus" text "0" or any unrecognised value, and also the default before any venus
    /// element is read.
    /// </summary>
    VPI_NONE = 0,
    /// <summary>
    /// Also chosen when the venus text is "checked" rather than a number.
    /// </summary>
    VPI_WIDGET = 1,
    VPI_WALLPAPER = 2,
    VPI_LAUNCHER = 3,       
    VPI_SCREEN_LOCK = 4,
    VPI_OTHERS = 5,
}

namespace DllPackage
{
    /// <summary>
    /// pack info class define
    /// </summary>
    class PackInfo
    {
        /// <summary>
        /// Stays null when the config has no developer element, since the field is only assigned
        /// inside the parser.
        /// </summary>
        private string _developer;
        private string _appVersion;

        /// <summary>
        /// Holds "-1" after every call to ParserConfigFile unless a non-blank APPID element is
        /// found, even when the file is missing.
        /// </summary>
        private string _appid;
        private string _pushappid;
        private string _pushsenderid;
        /// <summary>
        /// Cleared to false at each parse, so only a Push element reading "checked" turns it on.
        /// </summary>
        private bool _bpushenable;
        /// <summary>
        /// One entry per category element in document order, duplicates kept. The list is not
        /// cleared at parse start, so a second parse appends to the first.
        /// </summary>
        private ArrayList _apiList;
        /// <summary>
        /// The mem text is kept as an untrimmed string; no number check is made.
        /// </summary>
        private string _memSize;
        private string _sysmemSize;
        private string _englishName;
        private string _chineseName;
        private string _chtName;
        private string _iconName;
        private string _operatorInfo;
        private string _imsi;
        private string _smskey;

        private bool _supportbg;
        private bool _userFont;
        private bool _screenRotate;
        private bool _idleShortcut;
        private bool _autoadaptable;
        private bool _autostart;

        private bool _payment;
        /// <summary>
        /// Set to 0 for "ShareModel" or 1 for "Internal"; any other version text leaves the
        /// previous value, which starts at 0.
        /// </summary>
        private int _payLib;

        //lib type "vsp / dll"
        private TargetType _outputType;
        //default VPI_NONE
        private TargetVPIType _vpistyle;

        /// <summary>
        /// Width and height come straight from integer elements and are 0 when those elements are
        /// absent.
        /// </summary>
        private int _width;
        private int _height;

        private string _filePath;

        //mre version
        private int _version;

        /// <summary>
        /// Set by the venus element together with _vpistyle; see the mapping in ParserConfigFile.
        /// </summary>
        private bool _bSupportVenus;

        /// <summary>
        /// Filled from the "size" element, not from an element named font.
        /// </summary>
        private int _font;

        /// <summary>
        /// Collects the text of every "item" element in order, without trimming.
        /// </summary>
        private ArrayList _imageList;
        /// <summary>
        /// Filled from the "path" element as raw text; the last one in the file wins.
        /// </summary>
        private string _iconPath;

        private bool _autoAdaptable;
        private bool _usesysmemory;

        /// <summary>
        /// Set from the "TransferImg" element, whose name differs from this field's.
        /// </summary>
        private bool _transfer2AB2;

        /// <summary>
        /// The path is only stored; the file is read later by ParserConfigFile, which takes the
        /// path again.
        /// </summary>
        public PackInfo(string path)
        {
            // The lists are created here and never reassigned, so APIList and ImageList are
            // non-null even when parsing fails or is never run.
            _filePath = path;
            _apiList = new ArrayList();
            _imageList = new ArrayList();
        }
        /// <summary>
        /// Trimmed and at most 20 characters after parsing; null if the element is absent.
        /// </summary>
        public string Developer
        {
            get { return _developer; }
        }

        public string AppVersion
        {
            get { return _appVersion; }
        }
        /// <summary>
        /// "-1" when the APPID element is absent or blank, otherwise the trimmed text.
        /// </summary>
        public string AppID
        {
            get { return _appid; }
        }
        public string PushEnable
        {
            // Returns the literal argument strings that PackDigist expects, not a boolean.
            get 
            {
                if (_bpushenable)
                {
                    return "PUSH";
                }

                return "UNPUSH";
                
            }
        }
        /// <summary>
        /// "-1" unless a non-blank PushID element is read.
        /// </summary>
        public string PushID
        {
            get { return _pushappid; }
        }

        public string PushSenderID
        {
            get { return _pushsenderid; }
        }

        /// <summary>
        /// Returns the live list, so changes made by a caller are seen by this object.
        /// </summary>
        public ArrayList APIList
        {
            get { return _apiList; }
        }

        public string MemSize
        {
            get { return _memSize; }
        }

        public string SYSMemSize
        {
            get { return _sysmemSize; }
        }
        public string EnglishName
        {
            get { return _englishName; }
        }

        public string ChineseName
        {
            get { return _chineseName; }
        }
        public string ChtName
        {
            get { return _chtName; }
        }

        public string OperatorInfo
        {
            get { return _operatorInfo; }
        }

        public string IMSI
        {
            get { return _imsi; }
        }

        public string SmsKey
        {
            get { return _smskey; }
        }
        public bool SupportBg
        {
            get { return _supportbg; }
        }

        public bool UserFont
        {
            get { return _userFont; }
        }

        public bool ScreenRotate
        {
            get { return _screenRotate; }
        }

        public bool IdleShortCut
        {
            get { return _idleShortcut; }
        }

        /// <summary>
        /// The setter lets a caller override the parsed value; a later parse overwrites it only if
        /// an autoadaptable element is present.
        /// </summary>
        public bool AutoAdaptable
        {
            get { return _autoadaptable; }
            set { _autoadaptable = value; }
        }

        public bool AutoStart
        {
            get { return _autostart; }
        }

        /// <summary>
        /// Settable like AutoAdaptable; parsing replaces it only when a usesysmemory element
        /// appears.
        /// </summary>
        public bool UseSysMemory
        {
            get { return _usesysmemory; }
            set { _usesysmemory = value; }
        }

        /// <summary>
        /// Backed by the TransferImg element; the setter can override it after parsing.
        /// </summary>
        public bool Transfer2AB2
        {
            get { return _transfer2AB2; }
            set { _transfer2AB2 = value; }
        }

        public bool Payment
        {
            get { return _payment; }
        }

        public int Paylib
        {
            get { return _payLib; }
        }
        public TargetType OutputType
        {
            get { return _outputType; }
        }

        public TargetVPIType OutputVPIType
        {
            get { return _vpistyle; }
        }

        public int Width
        {
            get { return _width; }
        }

        public int Height
        {
            get { return _height; }
        }

        /// <summary>
        /// Read from the "mreversion" element; 0 when the element is absent.
        /// </summary>
        public int VREVersion
        {
            get { return _version; }
        }

        /// <summary>
        /// is support venus os
        /// </summary>
        public bool bSupportVenus
        {
            get { return _bSupportVenus; }
        }

        public int Font
        {
            get
            {
                return _font;
            }
        }

        /// <summary>
        /// Live list of item texts, shared with the caller like APIList.
        /// </summary>
        public ArrayList ImageList
        {
            get { return _imageList; }
        }

        /// <summary>
        /// Null until a "path" element is parsed.
        /// </summary>
        public string IconPath
        {
            get 
            { 
                return _iconPath; 
            }
        }

        /// <summary>
        /// parse config file: config.xml
        /// </summary>
        public void ParserConfigFile(string _fileName)
        {
            // Set before the existence check so that AppID reads "-1" even when the file is
            // missing, while every other field keeps its earlier value.
            _appid = "-1";

            // A missing file only writes to the console and returns; no exception reaches the
            // caller, who sees default values.
            if (!File.Exists(_fileName))
            {
                Console.WriteLine("Cannot find file:");
                Console.WriteLine(_fileName);
                return;
            }

            XmlTextReader reader = new XmlTextReader(_fileName);
            // A null resolver keeps external DTDs and entities from being fetched while reading.
            reader.XmlResolver = null;

            // Push defaults are reset only when the file exists, so they remain unset (null or
            // false) on the missing-file path.
            _bpushenable = false;
            _pushappid = "-1";
            _pushsenderid = "";

            _appid = "-1";
            // Every node is visited in document order, so parent elements are matched by name just
            // like leaves.
            while (reader.Read())
            {
                // End tags, comments and text nodes are skipped here; only start tags select a
                // setting.
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // The name is captured first because the Read below moves the reader to the
                    // text node, whose Name is empty.
                    string name = reader.Name;

                    // Moves to the element's text node so that reader.Value holds the content. An
                    // empty element keeps its own empty Value, so the node after it is not consumed.
                    if (!reader.IsEmptyElement)
                        reader.Read();

                    // Matching is exact and case-sensitive, so "appid" would not match the "APPID"
                    // case and falls to default.
                    switch (name)
                    {
                        case "developer":
                            {
                                _developer = reader.Value;
                                // Surrounding whitespace is not counted in the cap below.
                                _developer = _developer.Trim();

                                // Caps the developer at 20 characters; longer text is cut without
                                // warning.
                                if (_developer.Length > 20)
                                    _developer = _developer.Substring(0, 20);
                            }
                            break;
                        // Same handling as developer: trimmed, then cut to 20 characters, e.g. 24
                        // characters keep the first 20.
                        case "appversion":
                            {
                                _appVersion = reader.Value;
                                _appVersion = _appVersion.Trim();
                                if (_appVersion.Length > 20)
                                    _appVersion = _appVersion.Substring(0, 20);
                            }
                            break;
                        case "APPID":
                            {
                                // A blank APPID falls back to "-1", the same value as when the
                                // element is absent.
                                if (reader.Value.Trim().Length == 0)
                                {
                                    _appid = "-1";
                                }
                                else
                                {
                                    _appid = reader.Value.Trim();
                                }

                            }
                            break;
                        // The text is compared and stored exactly as read, so " Billing" with a
                        // leading space is added but does not enable payment.
                        case "category":
                            {
                                // Untrimmed text is kept, so surrounding whitespace becomes part
                                // of the list entry.
                                _apiList.Add(reader.Value);

                                // Any category named "Billing" turns payment on. It stays on even
                                // if later categories differ.
                                if (reader.Value == "Billing")
                                {
                                    _payment = true;
                                }
                            }
                            break;
                        // Not trimmed, unlike the name fields, so whitespace around the number is
                        // kept.
                        case "mem":
                            {
                                _memSize = reader.Value;
                            }
                            break;
                        case "sysdisk":
                            {
                                _sysmemSize = reader.Value;
                            }
                            break;
                        // Only the exact text "checked" gives true; "Checked", " checked" or an
                        // empty element give false. The checkbox elements that follow use the same
                        // rule.
                        case "supportbg":
                            {
                                if (reader.Value == @"checked")
                                {
                                    _supportbg = true;
                                }
                                else
                                {
                                    _supportbg = false;
                                }
                            }
                            break;
                        case "userfont":
                            {
                                if (reader.Value == @"checked")
                                {
                                    _userFont = true;
                                }
                                else
                                {
                                    _userFont = false;
                                }
                            }
                            break;
                        case "screenrotate":
                            {
                                if (reader.Value == @"checked")
                                {
                                    _screenRotate = true;
                                }
                                else
                                {
                                    _screenRotate = false;
                                }
                            }
                            break;
                        case "idleshortcut":
                            {
                                if (reader.Value == @"checked")
                                {
                                    _idleShortcut = true;
                                }
                                else
                                {
                                    _idleShortcut = false;
                                }
                            }
                            break;
                        // Writes the field behind the settable AutoAdaptable property.
                        case "autoadaptable":
                            {
                                if (reader.Value == @"checked")
                                {
                                    _autoadaptable = true;
                                }
                                else
                                {
                                    _autoadaptable = false;
                                }
                            }
                            break;
                        case "autostart":
                            {
                                if (reader.Value == @"checked")
                                {
                                    _autostart = true;
                                }
                                else
                                {
                                    _autostart = false;
                                }
                            }
                            break;
                        // Feeds UseSysMemory; like the other checkboxes, it is false unless the
                        // text is exactly "checked".
                        case "usesysmemory":
                            {
                                if (reader.Value == @"checked")
                                {
                                    _usesysmemory = true;
                                }
                                else
                                {
                                    _usesysmemory = false;
                                }
                            }
                            break;
                        // Sets _transfer2AB2, exposed as Transfer2AB2.
                        case "TransferImg":
                            {
                                if (reader.Value == @"checked")
                                {
                                    _transfer2AB2 = true;
                                }
                                else
                                {
                                    _transfer2AB2 = false;
                                }
                            }
                            break;
                        case "english":
                            {
                                _englishName = reader.Value;
                                _englishName = _englishName.Trim();
                                // Display names are capped at 25 characters, e.g. a 30-character
                                // name keeps its first 25.
                                if (_englishName.Length > 25)
                                    _englishName = _englishName.Substring(0, 25);
                            }
                            break;
                        // Like english, this element is trimmed and then capped at 25 characters.
                        case "chinese":
                            {
                                _chineseName = reader.Value;
                                _chineseName = _chineseName.TrimStart();
                                _chineseName = _chineseName.TrimEnd();

                                // Trimmed above, a name that starts on a new line is kept.
                                if (_chineseName.Length > 0 && '\r' == _chineseName[0])
                                {
                                    _chineseName = string.Empty;
                                }

                                _chineseName = _chineseName.Trim();

                                // E.g. a 40-character trimmed name keeps its first 25 characters.
                                if (_chineseName.Length > 25)
                                    _chineseName = _chineseName.Substring(0, 25);
                            }
                            break;
                        case "cht":
                            {
                                _chtName = reader.Value;
                                _chtName = _chtName.TrimStart();
                                _chtName = _chtName.TrimEnd();

                                if (_chtName.Length > 0 && '\r' == _chtName[0])
                                {
                                    _chtName = string.Empty;
                                }


                                _chtName = _chtName.Trim();

                                if (_chtName.Length > 25)
                                    _chtName = _chtName.Substring(0, 25);
                            }
                            break;
                        // Trimmed like the names, but without any length cap.
                        case "iconName":
                            {
                                _iconName = reader.Value.Trim();
                            }
                            break;

                        // The "content" element supplies OperatorInfo as raw, untrimmed text.
                        case "content":
                            {
                                _operatorInfo = reader.Value;
                            }
                            break;

                        // Not trimmed, so an element holding only spaces still gives a non-empty
                        // IMSI.
                        case "imsi":
                            {
                                _imsi = reader.Value;
                            }
                            break;
                        // E.g. "Internal" gives 1, while "internal" in lower case matches neither
                        // branch and keeps the earlier value.
                        case "version":
                            {
                                if (reader.Value == @"ShareModel")
                                {
                                    // ShareModel and the default both give 0, so an absent element
                                    // cannot be told apart from ShareModel.
                                    _payLib = 0;
                                }
                                else if (reader.Value == @"Internal")
                                {
                                    _payLib = 1;
                                }
                            }
                            break;

                        case "smskey":
                            {
                                _smskey = reader.Value;
                            }
                            break;
                        case "type":
                            {

                                // A non-numeric value throws FormatException, which nothing here
                                // catches. Numbers outside 0 to 3 keep the previous type.
                                int type = Convert.ToInt32(reader.Value);

                                // E.g. "2" gives VSO. An empty type element has the value "",
                                // which also throws, and no number selects VSP.
                                if (0 == type)
                                {
                                    _outputType = TargetType.VXP;
                                }
                                else if (1 == type)
                                {
                                    _outputType = TargetType.VSM;
                                }
                                else if (2 == type)
                                {
                                    _outputType = TargetType.VSO;
                                }
                                else if (3 == type)
                                {
                                    _outputType = TargetType.LIB;
                                }
                            }
                            break;

                        case "Width":
                            {
                                // Width and Height must be integers, otherwise parsing throws.
                                // They feed the resolution argument and the packed size.
                                _width = Convert.ToInt32(reader.Value);
                            }
                            break;

                        // Same integer rule as Width: an empty element or non-numeric text throws.
                        case "Height":
                            {
                                _height = Convert.ToInt32(reader.Value);
                            }
                            break;

                        // A non-integer value throws here as well; an absent element leaves 0.
                        case "mreversion":
                            {
                                _version = Convert.ToInt32(reader.Value);
                            }
                            break;

                        case "venus":
                            {
                                // "checked" behaves like "1". The break leaves the switch early,
                                // skipping the numeric mapping.
                                if (reader.Value == @"checked")
                                {
                                    _bSupportVenus = true;
                                    _vpistyle = TargetVPIType.VPI_WIDGET;
                                    break;
                                }

                                // Support is assumed on, and only turned off again when the value
                                // matches no known style number.
                                _bSupportVenus = true;
                                // E.g. "3" keeps support on and gives VPI_LAUNCHER, while "0"
                                // reaches the final else and turns support off.
                                _vpistyle = TargetVPIType.VPI_NONE;

                                //0-false 1-true
                                if (reader.Value == @"1")
                                {
                                    _vpistyle = TargetVPIType.VPI_WIDGET;
                                }
                                else if (reader.Value == @"3")
                                {
                                    _vpistyle = TargetVPIType.VPI_LAUNCHER;
                                }
                                else if (reader.Value == @"4")
                                {
                                    _vpistyle = TargetVPIType.VPI_SCREEN_LOCK;
                                }
                                //2-wallpaper
                                else if (reader.Value == @"2")
                                {
                                    _vpistyle = TargetVPIType.VPI_WALLPAPER;
                                }
                                else if (reader.Value == @"5")
                                {
                                    _vpistyle = TargetVPIType.VPI_OTHERS;
                                }
                                else
                                {
                                    // Reached for "0", an empty element or any text other than
                                    // "checked" and "1" to "5".
                                    _bSupportVenus = false;
                                    _vpistyle = TargetVPIType.VPI_NONE;
                                }
                            }
                            break;

                        // The size text must parse as an integer, otherwise Convert throws and
                        // parsing stops.
                        case "size":
                            {
                                _font = Convert.ToInt32(reader.Value);
                            }
                            break;

                        // Each item element adds one entry, so repeated items accumulate instead
                        // of overwriting.
                        case "item":
                            {
                                _imageList.Add(reader.Value);
                            }
                            break;

                        // Raw text with no trimming; a later path element replaces an earlier one.
                        case "path":
                            {
                                _iconPath = reader.Value;
                            }
                            break;
                        case "Push":
                            {
                                if (reader.Value == @"checked")
                                {
                                    _bpushenable = true;
                                }
                                else
                                {
                                    _bpushenable = false;
                                }
                            }
                            break;
                        case "PushID":
                            {
                                if (reader.Value.Trim().Length == 0)
                                {
                                    _pushappid = "-1";
                                }
                                else
                                {
                                    // The push ID is trimmed and capped at 25 characters; blank
                                    // falls back to "-1".
                                    if (reader.Value.Trim().Length > 25)
                                    {
                                        _pushappid = reader.Value.Trim().Substring(0, 25);
                                    }
                                    else
                                    {
                                        _pushappid = reader.Value.Trim();
                                    }
                                }

                            }
                            break;
                        // Trimmed with no cap, and an absent or blank element leaves "" rather
                        // than the "-1" used for PushID.
                        case "PushSenderID":
                            {
                                _pushsenderid = reader.Value.Trim();
                            }
                            break;

                        // Unknown element names, including parent containers, are ignored.
                        default:
                            break;
                    }
                }
            }

            // Reached only when the loop finishes; an exception from Convert leaves before this
            // line.
            reader.Close();
        }
    }
}
