using System;
using System.Xml;
using System.IO;
using Editor.Xml;

namespace Editor.Configuration
{
    /// <summary>
    /// ConfigurationSetting helps you to retrive options from *.config files
    /// </summary>
    /// <example>
    /// <code>
    /// // retrive options from file name editor.exe.config
    /// IOption options = ConfigurationSettings.GetConfig("editor.exe.config","options");
    /// </code>
    /// </example>
internal static class ConfigurationSettings
    {
        /// <summary>
        /// Retrive options from config file
        /// </summary>
        /// <param name="configFileName">file name (*.config)</param>
        /// <param name="sectionName">name of section in file *.config</param>
        /// <returns>IOption or null</returns>
        public static IOptions GetConfig(string configFileName, string sectionName)
        {

            // The options object is created even when the file is missing; in that case it is
            // replaced below by a root category.
            IOptions options = OptionFactoryImpl.Instance.CreateOptions(configFileName);
            if (File.Exists(configFileName))
            {
                XmlDocument document = Editor.Xml.Xml.ReadXmlDocument(Path.GetFullPath(configFileName));
                if (document != null)
                {
                    XmlElement element = Editor.Xml.Xml.GetXmlElement(document, sectionName);
                    if (element != null)
                    {
                        // LoadFromXml fills the existing object; options cannot be null at this
                        // point, so the warning below does not fire for a missing section.
                        OptionFactoryImpl.Instance.LoadFromXml(options, element);
                        if (options == null)
                        {
                            Utils.Log.WriteLog(String.Format("config section {0} is not exists in file {1}", 
                                sectionName, configFileName), "Warning");
                        }
                    }
                }
            }
            else
            {
                Utils.Log.WriteLog(String.Format("config file {0} is not exists", 
                    configFileName), "Warning");

                // For a missing file, an empty root category is saved right away so that the file
                // exists from now on.
                options = new RootOptionsCategory(configFileName);
                ((RootOptionsCategory)options).Save();
            }


            return options;
        }

        /// <summary>
        /// Retrive Options from file that stored in application dir
        /// </summary>
        /// <returns>Options object or null</returns>
        public static Options GetOptions()
        {
            string name = "editor.exe.config";
            // The per-user file is seeded once from the copy next to the application, and an
            // existing user file is never overwritten.
            string fileName = OptionFactoryImpl.UserConfigFileName;
            string dir = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            if (!File.Exists(fileName))
                if (File.Exists(name))
                {
                    File.Copy(name, fileName, false);
                    // Clears attributes such as read-only that the copy takes over from the source
                    // file, so later saves can write to it.
                    File.SetAttributes(fileName, FileAttributes.Normal);
                }

            // Null when the section loaded into something other than Options; in that case an
            // empty set is written and used instead.
            Options options = GetConfig(fileName, "options") as Options;
            if (options == null)
            {
                options = new Options();
                // The empty set is saved to the application copy, not to the user file, and is
                // then copied only when the user file does not exist yet.
                OptionFactoryImpl.Save(options, name);
                if (!File.Exists(fileName))
                    if (File.Exists(name))
                        File.Copy(name, fileName, false);
                Utils.Log.WriteLog("empty config was created", "Warning");
            }

            return options;
        }
    }
}
