// Stand-in for SYRERIX.Common.ReliableFileSaver (SYRERIX framework, not in the tree):
// writes through a temporary file and swaps it in, keeping a backup of the old file.
using System;
using System.IO;

namespace SYRERIX.Common
{
    public class ReliableFileSaver
    {
        private readonly Action<string> m_WriteToFile;

        public ReliableFileSaver(Action<string> writeToFile)
        {
            Helpers.CheckNull(writeToFile, "writeToFile");
            m_WriteToFile = writeToFile;
        }

        public void Save(string path)
        {
            Helpers.CheckNullOrEmpty(path, "path");
            string temp = path + ".tmp";
            string backup = path + ".bak";

            m_WriteToFile(temp);

            if (File.Exists(path))
            {
                if (File.Exists(backup))
                    File.Delete(backup);
                File.Replace(temp, path, backup);
            }
            else
            {
                File.Move(temp, path);
            }
        }
    }
}
