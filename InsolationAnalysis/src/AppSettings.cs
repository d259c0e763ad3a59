/*
 * Keeps the user's language setting in an XML file named Insolation.config beside the executing
 * assembly. Serialize writes the current object over that file. DeSerialize reads it back as a new
 * object and returns null when the file is absent or cannot be read or parsed, so callers must
 * handle a null result before using m_language.
 */
#region Namespace
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
#endregion


namespace InsolationAnalysis
{
    /// <summary>
    /// The Serialized object that contains the language code information
    /// </summary>
    [XmlRoot("appSettings")]
    public class AppSettings
    {
        /// <summary>
        /// language code info
        /// </summary>
        [XmlElement("language")]
        public string m_language;

        /// <summary>
        /// Computed once when the type is first used, and both methods read and write this same
        /// path.
        /// </summary>
        static string m_fullPath  = System.IO.Path.Combine( 
                                    System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), 
                                    "Insolation.config");
 
        /// <summary>
        /// Serialize itself.
        /// </summary>
        internal void Serialize()
        {
            // FileMode.Create replaces any existing file, so each save leaves only the latest
            // settings.
            using (FileStream stream = new FileStream(m_fullPath, FileMode.Create))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(AppSettings));
                serializer.Serialize(stream, this);
            }
        }

        /// <summary>
        /// Use the configuration XML to restore a settings object
        /// </summary>
        /// <returns>An AppSettings object</returns>
        internal static AppSettings DeSerialize()
        {
            AppSettings settings = null;

            // Any failure, including malformed XML, ends as a null result rather than an
            // exception.
            try
            {
                if(File.Exists(m_fullPath))
                {
                    using (FileStream stream = new FileStream(m_fullPath, FileMode.Open, FileAccess.Read))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(AppSettings));
                        settings = (AppSettings)serializer.Deserialize(stream);
                    }
                }
            }
            catch(FileNotFoundException )
            {
                settings = null;
            }
            catch (Exception)
            {
                settings = null;
            }

            return settings;
        }
    }
}
