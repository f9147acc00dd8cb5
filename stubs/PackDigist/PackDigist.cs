// Stand-in for the application packer (PackDigist.exe, also MRE10Tools\PackDigist.exe), which
// can't be had here. It does what DllPackage asks of it:
//   PackDigist <vcproj> <tags...>
// and writes <project folder>\<name>.dll, the packed app: the content of <name>.pkd when a tag
// says PKD (else of <name>.dll), then a "TAG <tag>" line for each tag, then a "DIGEST <sha1>" line
// over all that comes before it.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

class PackDigist
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: PackDigist <vcproj> <tags...>");
            return 2;
        }
        string dir = Path.GetDirectoryName(Path.GetFullPath(args[0]));
        string name = Path.GetFileNameWithoutExtension(args[0]);
        string source = Path.Combine(dir, name + (Array.IndexOf(args, "PKD") > 0 ? ".pkd" : ".dll"));
        if (!File.Exists(source))
        {
            Console.Error.WriteLine("Cannot find " + source);
            return 1;
        }
        MemoryStream packed = new MemoryStream();
        byte[] bytes = File.ReadAllBytes(source);
        packed.Write(bytes, 0, bytes.Length);
        StringBuilder tags = new StringBuilder();
        for (int i = 1; i < args.Length; i++)
        {
            tags.Append("TAG ").Append(args[i]).Append('\n');
        }
        bytes = Encoding.UTF8.GetBytes(tags.ToString());
        packed.Write(bytes, 0, bytes.Length);
        using (SHA1 sha1 = SHA1.Create())
        {
            string digest = BitConverter.ToString(sha1.ComputeHash(packed.ToArray())).Replace("-", "");
            bytes = Encoding.ASCII.GetBytes("DIGEST " + digest + "\n");
        }
        packed.Write(bytes, 0, bytes.Length);
        File.WriteAllBytes(Path.Combine(dir, name + ".dll"), packed.ToArray());
        return 0;
    }
}
