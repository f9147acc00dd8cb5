// Stand-in for the resource editor's command shell (ResEditor\CmdShell.exe), which can't be had
// here. It does what DllPackage asks of it:
//   pack -silent -resolution WxH -o <out.pkd> -e DLL [-vom] <vcproj> <dll>
// and writes the .pkd: a header line with the resolution and the image-conversion flag, then the
// DLL's bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

class CmdShell
{
    static int Main(string[] args)
    {
        string resolution = null, output = null;
        bool vom = false;
        List<string> files = new List<string>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "-resolution" || args[i] == "-o" || args[i] == "-e")
            {
                string value = ++i < args.Length ? args[i] : null;
                if (args[i - 1] == "-resolution") resolution = value;
                else if (args[i - 1] == "-o") output = value;
            }
            else if (args[i] == "-vom") vom = true;
            else if (args[i] != "pack" && args[i] != "-silent") files.Add(args[i]);
        }
        if (resolution == null || output == null || files.Count != 2)
        {
            Console.Error.WriteLine("usage: CmdShell pack -silent -resolution WxH -o <out.pkd> -e DLL [-vom] <vcproj> <dll>");
            return 2;
        }
        if (!File.Exists(files[1]))
        {
            Console.Error.WriteLine("Cannot find the dll: " + files[1]);
            return 1;
        }
        using (FileStream pkd = File.Create(output))
        {
            byte[] header = Encoding.ASCII.GetBytes("PKD resolution=" + resolution + " vom=" + (vom ? 1 : 0) + "\n");
            pkd.Write(header, 0, header.Length);
            byte[] dll = File.ReadAllBytes(files[1]);
            pkd.Write(dll, 0, dll.Length);
        }
        return 0;
    }
}
