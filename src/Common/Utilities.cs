/*
 * Two static helpers that return a fallback instead of throwing. One reflows XML text for display
 * and hands back the input unchanged when it does not parse. The other reports whether a new file
 * can be created in the folder that holds a given path.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace ISFSUtilities.Common
{
    public static class Utilities
    {
        public static string FormatXmlString(string xml)
        {
            try
            {
                var document = XDocument.Parse(xml);
                // XDocument.ToString leaves out the XML declaration, so it is put back on its own
                // line when the input had one.
                return document.Declaration == null ? document.ToString() : document.Declaration + Environment.NewLine + document;
            }
            catch (XmlException)
            {
                return xml;
            }
        }

        public static bool HasWritePermissionOnDir(string path)
        {
            try
            {
                // The probe goes into the parent folder of the full path, so the argument names a
                // file, not the folder itself.
                var probe = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), Path.GetRandomFileName());
                // CreateNew throws if the random name already exists, and DeleteOnClose removes
                // the probe on dispose, so a true result leaves no file behind.
                using (new FileStream(probe, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
