/*
 * Reads and writes objects as XML files using XmlSerializer for the requested type. Load logs any
 * failure at level 2 and rethrows it. Save reports failure by returning false after logging. Save
 * creates a missing parent folder before writing.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Utils
{
    public static class XmlManager
    {
        /// <summary>
        /// Returns whether or not a file exists
        /// </summary>
        public static bool CheckFileExists(string fileName)
        {
            return File.Exists(fileName);
        }

        public static T Load<T>(String path)
        {
            try
            {
                // FileMode.Open throws when the file is missing; that error is logged below and
                // rethrown.
                using (FileStream file = new FileStream(path, FileMode.Open))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));

                    return (T)serializer.Deserialize(file);
                }
            }
            catch (Exception e)
            {
                Engine.DE.Log(e.Message, 2);
                throw e;
            }
        }

        /// <summary>
        /// Returns false, after logging why, when the file could not be written.
        /// </summary>
        public static bool Save<T>(String path, T obj)
        {
            XmlWriterSettings settings = new XmlWriterSettings() { Indent = true, IndentChars = "\t" };

            string directory = Path.GetDirectoryName(path);
            // An empty directory means the path is a bare file name that resolves against the
            // working directory. This step is outside the try, so a failure here throws instead of
            // returning false.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            
            try
            {
                // FileMode.Create replaces any existing file and truncates it first.
                using (FileStream file = new FileStream(path, FileMode.Create))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));

                    // The writer is disposed inside the file's using block, so its buffered output
                    // is flushed before the file closes.
                    using (XmlWriter stream = XmlWriter.Create(file, settings))
                    {
                        serializer.Serialize(stream, obj);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Engine.DE.Log("Error Writing save file", 2);
                Engine.DE.Log(e.Message, 2);
                return false;
            }
        }
    }
}
