// Stand-in for the MRE 1.0 resource packer (DllResPack.exe), which can't be had here. It does
// what DllPackage asks of it:
//   DllResPack <project folder> <name> <resource list>
// and writes <project folder>\<name>.dll: the built debug\<name>.dll, then each file that the list
// names (one a line, relative to the project folder) as a "RES <name> <size>" line and its bytes.
using System;
using System.IO;
using System.Text;

class DllResPack
{
    static int Main(string[] args)
    {
        if (args.Length != 3)
        {
            Console.Error.WriteLine("usage: DllResPack <project folder> <name> <resource list>");
            return 2;
        }
        string dll = Path.Combine(Path.Combine(args[0], "debug"), args[1] + ".dll");
        foreach (string input in new string[] { dll, args[2] })
        {
            if (!File.Exists(input))
            {
                Console.Error.WriteLine("Cannot find " + input);
                return 1;
            }
        }
        MemoryStream packed = new MemoryStream();
        byte[] bytes = File.ReadAllBytes(dll);
        packed.Write(bytes, 0, bytes.Length);
        foreach (string line in File.ReadAllLines(args[2]))
        {
            string name = line.Trim();
            if (name.Length == 0)
            {
                continue;
            }
            string file = Path.Combine(args[0], name);
            if (!File.Exists(file))
            {
                Console.Error.WriteLine("Cannot find the resource " + file);
                return 1;
            }
            bytes = File.ReadAllBytes(file);
            byte[] header = Encoding.UTF8.GetBytes("RES " + name + " " + bytes.Length + "\n");
            packed.Write(header, 0, header.Length);
            packed.Write(bytes, 0, bytes.Length);
        }
        File.WriteAllBytes(Path.Combine(args[0], args[1] + ".dll"), packed.ToArray());
        return 0;
    }
}
