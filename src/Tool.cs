using System.IO;

namespace Util
{
    class Tool
    {
        /// <summary>
        /// Deletes filePath\fileName if it exists, the path that Helper's writers then open in
        /// append mode.
        /// </summary>
        public static void DeleteExistFile(string filePath, string fileName)
        {
            string path = filePath + "\\" + fileName;
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}
