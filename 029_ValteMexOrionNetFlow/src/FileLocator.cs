using System;
using System.IO;
using System.Reflection;

namespace ValteMex.Orion.NetFlow
{
    static class FileLocator
    {
        /// <summary>Verify that the file exists or locate it.</summary>
        /// <param name="fileName"></param>
        /// <returns>The absolute file path</returns>
        public static string CheckFilePath(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("file name is empty", "fileName");
            }

            if (fileName.Contains("\\"))
            {
                if (!File.Exists(fileName))
                {
                    throw new ApplicationException("file not found");
                }
                else
                    return fileName;
            }

            Assembly a = Assembly.GetExecutingAssembly();
            string location;

            // Under shadow copying, Location points at the cache copy, so CodeBase is used to find
            // the original install directory.
            if (AppDomain.CurrentDomain.ShadowCopyFiles)
            {
                Uri codeBase = new Uri(a.CodeBase);
                location = Path.GetDirectoryName(codeBase.LocalPath);
            }
            else
                location = Path.GetDirectoryName(a.Location);
            // try to locate the file
            for (int i = 0; i < 2; i++)
            {
                // see if the file is in current directory
                if (File.Exists(Path.Combine(location, fileName)))
                {
                    return Path.Combine(location, fileName);
                }
                // one level up
                location = location.Substring(0, location.LastIndexOf("\\"));
            }
            // throw application exception
            throw new ApplicationException("file not found");
        }
    }
}
