/*
 * These xUnit tests run the program's entry point in-process with "r" or "w", a resx path and an
 * xml path, then check the exit code and the files it leaves. The tests expect "r" to export only
 * the string resources, with their comments, to a serialized CString array, and "w" to merge such
 * an array into a resx, creating the resx when it is missing.
 */
namespace ExtractorNet.Tests
{
	using System.Collections;
	using System.IO;
	using System.Linq;
	using System.Resources;
	using System.Xml;
	using System.Xml.Serialization;
	using Xunit;

	public class ProgramTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own random temp
		/// folder.
		/// </summary>
		string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

		static int Run(params string[] args)
		{
			// The arguments array is wrapped as the single Main parameter, and the cast expects
			// Main to return int.
			return (int)typeof(CString).Assembly.EntryPoint.Invoke(null, new object[] { args });
		}

		string File(string name)
		{
			return Path.Combine(folder, name);
		}

		string MakeResx()
		{
			var writer = new ResXResourceWriter(File("A.resx"));
			writer.AddResource(new ResXDataNode("Hello", "Hello world") { Comment = "greeting" });
			writer.AddResource("Bye", "Goodbye");
			// A non-string value, which the read test expects to be left out and the write test
			// expects to keep as Count=42.
			writer.AddResource("Count", 42);
			writer.Close();
			return File("A.resx");
		}

		static void WriteStrings(string file, params CString[] strings)
		{
			using (var writer = XmlWriter.Create(file))
				new XmlSerializer(typeof(CString[])).Serialize(writer, strings);
		}

		static string[] ReadResx(string file)
		{
			// Sorting the "key=value" pairs makes comparisons ignore resource order.
			using (var reader = new ResXResourceReader(file))
				return reader.Cast<DictionaryEntry>().Select(e => e.Key + "=" + e.Value).OrderBy(e => e).ToArray();
		}

		[Fact]
		public void ReadWritesOnlyTheStrings()
		{
			Assert.Equal(0, Run("r", MakeResx(), File("a.xml")));
			using (var reader = XmlReader.Create(File("a.xml")))
			{
				var strings = (CString[])new XmlSerializer(typeof(CString[])).Deserialize(reader);
				// Bye has no comment, so its trailing field is empty.
				Assert.Equal(new[] { "Bye=Goodbye=", "Hello=Hello world=greeting" }, strings.Select(s => s.key + "=" + s.str + "=" + s.comment).OrderBy(s => s));
			}
		}

		[Fact]
		public void WriteReplacesAddsAndKeepsEntries()
		{
			WriteStrings(File("a.xml"), new CString("Bye", "See you", null), new CString("New", "Brand new", "added"));
			Assert.Equal(0, Run("w", MakeResx(), File("a.xml")));
			// Bye is replaced, Count and Hello are kept, and New is added.
			Assert.Equal(new[] { "Bye=See you", "Count=42", "Hello=Hello world", "New=Brand new" }, ReadResx(File("A.resx")));
		}

		[Fact]
		public void WriteCreatesAMissingResx()
		{
			WriteStrings(File("a.xml"), new CString("Hello", "Hello world", null));
			Assert.Equal(0, Run("w", File("New.resx"), File("a.xml")));
			Assert.Equal(new[] { "Hello=Hello world" }, ReadResx(File("New.resx")));
		}

		[Fact]
		public void RelativePathsWithAFolderPart()
		{
			MakeResx();
			string parent = Path.GetDirectoryName(folder);
			Directory.SetCurrentDirectory(parent);
			string sub = Path.GetFileName(folder);
			Assert.Equal(0, Run("r", sub + "/A.resx", sub + "/a.xml"));
			Assert.True(System.IO.File.Exists(File("a.xml")));
			WriteStrings(File("b.xml"), new CString("New", "Brand new", null));
			// The current directory is set again so the second relative run resolves against the
			// parent whatever the first run left.
			Directory.SetCurrentDirectory(parent);
			Assert.Equal(0, Run("w", sub + "/A.resx", sub + "/b.xml"));
			Assert.Contains("New=Brand new", ReadResx(File("A.resx")));
		}

		[Fact]
		public void FailuresReturnMinusOne()
		{
			// Only one path is given, so the xml argument is missing.
			Assert.Equal(-1, Run("r", MakeResx()));
			Assert.Equal(-1, Run("r", File("Missing.resx"), File("a.xml")));
		}
	}
}
