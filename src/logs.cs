/*
 * Writes a text log line by line: the constructor creates or overwrites the file, and closefile
 * must be called to flush and release it.
 */
using System.IO;
using System.Windows.Forms;

namespace CombiPorphyrin
{
    class logs
    {
        FileInfo f;
        StreamWriter writer;
        public logs(string filename)
        {
            f = new FileInfo(filename);
            writer = f.CreateText();
        }
        public void addline(string line)
        {
            writer.Write(line);
            writer.Write(writer.NewLine);
        }
        public void closefile()
        {
            writer.Close();
        }
    }
}
