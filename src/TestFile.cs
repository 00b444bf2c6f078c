/*
 * Keeps a countdown as text in PR.DLL under a fixed folder. AddFile writes 100, EditFile lowers it
 * by one, and CheckNum reports whether it is above zero. ExistsFile should come first, since the
 * others open the file directly.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Management;

namespace TalviVex
{
    public class TestFile
    {
        string FilePath = "C:/Program Files/MRteail";
        public TestFile()
        {
        }

        public Boolean ExistsFile()
        {
            if (System.IO.File.Exists(FilePath + "/PR.DLL") == true)
                return true;
            else
                return false;
        }

        public void AddFile()
        {
            // File.Create replaces any existing file, so calling this again resets the count to
            // 100.
            System.IO.Directory.CreateDirectory(FilePath);
            System.IO.FileStream fs
                        = System.IO.File.Create(FilePath + "/PR.DLL");
            System.IO.StreamWriter sw
                = new System.IO.StreamWriter(fs);
            sw.Write("100");
            sw.Close();
            fs.Close();
        }

        public String ReadFile()
        {
            
            System.IO.StreamReader sr =
                new System.IO.StreamReader(FilePath + "/PR.DLL");
            String num;
            num = sr.ReadLine().ToString();
            sr.Close();
            return num;
        }

        public void EditFile()
        {
            int i = int.Parse(ReadFile().ToString());
            i--;
             System.IO.StreamWriter sw
                    = new System.IO.StreamWriter(FilePath + "/PR.DLL");
           sw.Write(i.ToString());
            sw.Close();
        }

        public Boolean CheckNum()
        {
            int i = int.Parse(ReadFile().ToString());
            // From a fresh file, 100 EditFile calls bring the count to 0, which gives false.
            if (i > 0)
                return true;
            else
                return false;
        }
    }

}
