/*
 * Orders file and folder names as Windows Explorer does, numbers by their value
 * ("img2" before "img10"), through the shell's own comparison.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BELVAVIO
{
    public class FileNameComparer : IComparer<string>
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        static extern int StrCmpLogicalW(string x, string y);

        public int Compare(string x, string y)
        {
            return StrCmpLogicalW(x, y);
        }
    }
}
