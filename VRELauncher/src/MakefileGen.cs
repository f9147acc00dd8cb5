/*
 * Writes a make build file for the armcc/armcpp toolchain through one StreamWriter opened on the
 * given path in the constructor. Sections appear in the order the methods are called, typically
 * start, target, default rules and end, and Close must come last to flush the file. SRCS, CFLAGS,
 * LD and other variables used here are not set by these methods.
 */
using System.IO;

namespace VRELauncher
{
	class MakefileGen
	{
		private string _projPath;
		private StreamWriter _sw;
		
		public string ProjectPath
		{
			get{return _projPath;}
			set{_projPath= value;}
		}

		public MakefileGen(string path)
		{
			_projPath = path;
			_sw = new StreamWriter(path);
		}

		public void WriteComment(string comment)
		{
			// The text is written as given, with no comment marker added.
			if (_sw != null)
				_sw.WriteLine(comment);
		}

		public void WriteStart()
		{
			_sw.WriteLine("CC=armcc");
			_sw.WriteLine("CXX=armcpp");
			_sw.WriteLine("CXXFLAGS=$(CFLAGS)");
		}

		public void WriteTarget(string projName)
		{
			// For example "demo" gives the line TARGET=demo followed by a blank line.
			_sw.WriteLine("TARGET={0}",projName);
			_sw.WriteLine();
		}

		public void WriteDefault()
		{
			_sw.WriteLine(".PHONY: all");
			_sw.WriteLine("all: $(TARGET)");
			_sw.WriteLine("");
			_sw.WriteLine("%.o: %.c");
			_sw.WriteLine("\t$(CC) $(CFLAGS) $(CPPFLAGS) -o $@ -c $<");
			_sw.WriteLine("");
			_sw.WriteLine("%.o: %.cc");
			_sw.WriteLine("\t$(CXX) $(CXXFLAGS) $(CPPFLAGS) -c $<");
			_sw.WriteLine("");
			_sw.WriteLine("%.o: %.cpp");
			_sw.WriteLine("\t$(CXX) $(CXXFLAGS) $(CPPFLAGS) -c $<");
			_sw.WriteLine("");
			_sw.WriteLine("%.o: %.cxx");
			_sw.WriteLine("\t$(CXX) $(CXXFLAGS) $(CPPFLAGS) -c $<");
			_sw.WriteLine("");
			_sw.WriteLine("%.res: %.rc");
			_sw.WriteLine("\t$(RC) $(CPPFLAGS) -o $@ -i $<");
			_sw.WriteLine("");
		}

		public void WriteEnd()
		{
			string rmStr="rm -f ";
			
			// Keeps only the .c, .cc, .cpp and .cxx entries of SRCS and turns each into an object
			// name, so a.c b.cpp x.h gives a.o b.o.
			_sw.WriteLine("OBJS=$(patsubst %.cxx,%.o,$(patsubst %.cpp,%.o,$(patsubst %.cc,%.o,$(patsubst %.c,%.o,$(filter %.c %.cc %.cpp %.cxx ,$(SRCS))))))");
			_sw.WriteLine("");
			_sw.WriteLine("$(TARGET): $(OBJS)");
			_sw.WriteLine("\t$(LD) $(LDFLAGS) -o $@ $(OBJS) $(LIBS)");
			_sw.WriteLine("");
			_sw.WriteLine(".PHONY: clean");
			_sw.WriteLine("clean:");
			// The leading dash lets make carry on if removal fails.
			_sw.WriteLine("\t-{0} $(OBJS) $(TARGET)",rmStr);
			_sw.WriteLine("");
		}

		public void Close()
		{
			// Closing flushes buffered lines; without it the file can be left incomplete.
			_sw.Close();
		}
	}
}
