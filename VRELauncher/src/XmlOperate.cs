/*
 * Reads and writes the XML settings file that holds package information. One path streams a new
 * file: construct with a file name or call CreateFile, then call WriteStart, the nested element
 * and attribute writes, and WriteEnd, which closes the file. The other path edits an existing file
 * named by xmlFileName. Each query or edit there reloads the file from disk with LoadXML, walks
 * the children of the "packageinfo" root and their children, and the edits save the whole document
 * back. The walks cast every child to XmlElement, so groups and entries are expected to hold only
 * elements.
 */
using System;
using System.Xml;

namespace VRELauncher
{
    class XmlOperate
    {
        private XmlDocument _xmlDoc;
        /// <summary>
        /// Set by the name constructor or by CreateFile. WriteStart and WriteEnd do nothing without
        /// it, while the other write methods use it directly.
        /// </summary>
        private XmlTextWriter _writer;
        /// <summary>
        /// Path used by every load-and-edit method; it must be set through xmlFileName before they
        /// are called.
        /// </summary>
        private string _xmlfilename;
        public XmlOperate()
        {
        }
        public XmlOperate(string name)
        {
            _writer = new XmlTextWriter(name, null);
            _writer.Formatting = Formatting.Indented;
        }

        public string xmlFileName{get { return _xmlfilename; } set { _xmlfilename = value; } }
        
        /// <summary>
        /// xml file
        /// </summary>
        /// <param name="fileName">make xml file name</param>
        public void CreateFile(string fileName)
        {
            _writer = new XmlTextWriter(fileName, null);
            _writer.Formatting = Formatting.Indented;
        }

        /// <summary>
        ///  xml start
        /// </summary>
        public void WriteStart()
        {
            if (_writer != null)
            {
                _writer.WriteStartDocument();
                _writer.WriteComment("This file represents user settings about package information that will be packaged into vxp(MRE 2.0)");
            }
        }

        /// <summary>
        ///  xml element end
        /// </summary>
        public void WriteEnd()
        {
            if (_writer != null)
            {
                _writer.WriteEndDocument();
                // Closes all open elements and then the file, so further writes need a new writer
                // from CreateFile.
                _writer.Close();
            }
        }

        /// <summary>
        ///  xml element start
        /// </summary>
        /// <param name="localname"></param>
        public void WriteStartElement(String localname)
        {
            _writer.WriteStartElement(localname );
        }

        /// <summary>
        /// write string to xml element
        /// </summary>
        /// <param name="localname">local name</param>
        /// <param name="value">value which would write to xml file</param>
        public void WriteElementString(String localname, String value)
        {
            _writer.WriteElementString(localname, value);
        }

        /// <summary>
        /// write attribute to xml element
        /// </summary>
        /// <param name="localname"></param>
        /// <param name="value"></param>
        public void WriteAttributeString(String localname, String value)
        {
            _writer.WriteAttributeString(localname, value);
        }

        /// <summary>
        /// write element end
        /// </summary>
        public void WriteEndElement()
        {
            _writer.WriteEndElement();
        }

        /// <summary>
        /// load xml file to XmlDocument
        /// </summary>
        /// <param name="filename">xml file path</param>
        public void LoadXML(string filename)
        {
            _xmlDoc = new XmlDocument();
            // With no resolver, external resources such as a DTD named in the file are not fetched
            // while loading.
            _xmlDoc.XmlResolver = null;
            _xmlDoc.Load(filename);
        }

        /// <summary>
        /// change xml element's value
        /// </summary>
        /// <param name="localname">element name</param>
        /// <param name="newvalue">value which will change to </param>
        public void UpdateElement(string localname, string newvalue)
        {
            // An iconName entry missing from the userinfo and advanceoption groups is created
            // under userinfo instead of being updated. AddElement saves the file itself.
            if (localname == "iconName" && IsNodeExist(localname) == false)
            {
                AddElement("iconName", newvalue, "userinfo", "iconName");
                return;
            }
            LoadXML(_xmlfilename);
            if (_xmlDoc != null)
            {
                XmlNodeList nl = _xmlDoc.SelectSingleNode("packageinfo").ChildNodes;
                // Within each group only the first matching entry changes, but every group is
                // searched. So the same name in two groups is updated in both, and with no match
                // the file is saved unchanged.
                foreach (XmlNode node in nl)
                {
                    XmlElement xe = (XmlElement)node;
                    XmlNodeList listnode = node.ChildNodes;
                    foreach (XmlNode inode in listnode)
                    {
                        XmlElement iele = (XmlElement)inode;
                        if (iele.Name == localname)
                        {

                            iele.InnerText = newvalue;
                            break;
                        }

                    }
                }
            }
            _xmlDoc.Save(_xmlfilename);

        }

        /// <summary>
        /// judge a XmlNode is exist
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public bool IsNodeExist(string nodeName)
        {
            LoadXML(_xmlfilename);
            if (_xmlDoc != null)
            {
                XmlNodeList nl = _xmlDoc.SelectSingleNode("packageinfo").ChildNodes;
                foreach (XmlNode node in nl)
                {
                    XmlElement xe = (XmlElement)node;
                    // Only these two groups are searched, and only their direct children;
                    // IsOptionNodeExist searches every group.
                    if (xe.Name == "userinfo" || xe.Name == "advanceoption")
                    {
                        XmlNodeList listnode = node.ChildNodes;
                        foreach (XmlNode inode in listnode)
                        {
                            XmlElement iele = (XmlElement)inode;
                            if (iele.Name == nodeName)
                            {
                                return true;
                            }
                        }

                    }
                }
            }
            return false;
        }

        /// <summary>
        /// judge whether a node is exist
        /// </summary>
        /// <param name="nodeName">node name</param>
        /// <returns></returns>
        public bool IsOptionNodeExist(string nodeName)
        {
            // Works like IsNodeExist but checks the entries of every group under packageinfo.
            LoadXML(_xmlfilename);
            if (_xmlDoc != null)
            {
                XmlNodeList nl = _xmlDoc.SelectSingleNode("packageinfo").ChildNodes;
                foreach (XmlNode node in nl)
                {
                    XmlElement xe = (XmlElement)node;
                    XmlNodeList listnode = node.ChildNodes;
                    foreach (XmlNode inode in listnode)
                    {
                        XmlElement iele = (XmlElement)inode;
                        if (iele.Name == nodeName)
                        {
                            return true;
                        }

                    }
                }
            }
            return false;
        }

        /// <summary>
        /// delete a node
        /// </summary>
        /// <param name="localname">node name</param>
        public void DeleteElement(string localname)
        {
            LoadXML(_xmlfilename);

            if (_xmlDoc != null)
            {
                XmlNodeList nl = _xmlDoc.SelectSingleNode("packageinfo").ChildNodes;
                foreach (XmlNode node in nl)
                {
                    XmlElement xe = (XmlElement)node;
                    // A group whose own name matches is emptied, losing its children and
                    // attributes but keeping the element. The search then stops.
                    if (xe.Name == localname)
                    {
                        xe.RemoveAll();
                        break;
                    }

                    // Inside advanceoption, the first direct child with the name is emptied the
                    // same way, and later groups are still scanned.
                    if (xe.Name == "advanceoption")
                    {
                        XmlNodeList listnode = node.ChildNodes;
                        foreach (XmlNode inode in listnode)
                        {
                            XmlElement iele = (XmlElement)inode;
                            if (iele.Name == localname)
                            {
                                iele.RemoveAll();
                                break;
                            }

                        }
                    }
                }
            }
            _xmlDoc.Save(_xmlfilename);
        }

        /// <summary>
        /// add a node
        /// </summary>
        /// <param name="localname">node name</param>
        /// <param name="value">the value of node's text</param>
        /// <param name="tag">the parent node name</param>
        /// <param name="eleTag">the node name you want add</param>
        public void AddElement(string localname, string value,string tag,string eleTag)
        {
            LoadXML(_xmlfilename);
            if (_xmlDoc != null)
            {
                XmlNodeList nl = _xmlDoc.SelectSingleNode("packageinfo").ChildNodes;
                foreach (XmlNode node in nl)
                {
                    XmlElement xe = (XmlElement)node;
                    // tag may name a top-level group. In that case the new element is appended to
                    // the first such group and the search ends.
                    if (xe.Name == tag)
                    {
                        XmlElement newEle = _xmlDoc.CreateElement(eleTag);
                        newEle.InnerText = value;
                        node.AppendChild(newEle);
                        break;
                    }

                    // tag may also name an entry inside advanceoption. The new element then
                    // becomes a child of that entry, and the outer scan continues.
                    if (xe.Name == "advanceoption")
                    {
                        XmlNodeList listnode = node.ChildNodes;
                        foreach (XmlNode inode in listnode)
                        {
                            XmlElement iele = (XmlElement)inode;
                            if (iele.Name == tag)
                            {
                                XmlElement newEle = _xmlDoc.CreateElement(eleTag);
                                newEle.InnerText = value;
                                inode.AppendChild(newEle);
                                break;
                            }

                        }
                    }
                }
                _xmlDoc.Save(_xmlfilename);
            }
        }

    }
}
