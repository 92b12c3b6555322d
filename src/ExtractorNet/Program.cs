/*
 * Command-line tool that moves string resources between a .resx file and an XML array of CString
 * records. Mode "r" keeps only the string-typed .resx entries and serializes them to XML; mode "w"
 * reads that XML and merges it into the .resx, creating the file if absent. Both directions
 * resolve type names against the assembly that defines string.
 */
namespace ExtractorNet {
	using System;
	using System.Windows.Forms;
	using System.Collections;
	using System.Resources;
	using System.Xml.Serialization;
	using System.Xml;
	using System.IO;
	using System.Reflection;


	class Program
	{
		static AssemblyName StringAssemblyName = new AssemblyName(typeof(string).Assembly.FullName);
		static AssemblyName[] Assemblies = new AssemblyName[] { StringAssemblyName };

		[STAThread]
		static int Main(string[] args)
		{
			// Expects mode, .resx path and XML path; any other count exits with -1 before touching
			// files.
			if (args.Length!=3)
				return -1;

			try
			{
				// Paths are made absolute before the current directory changes, so relative
				// arguments keep pointing where the caller meant.
				args[1] = Path.GetFullPath(args[1]);
				args[2] = Path.GetFullPath(args[2]);
				string directory = Path.GetDirectoryName(args[1]);
				if (!String.IsNullOrEmpty(directory))
					Directory.SetCurrentDirectory(directory);

				// A mode other than r or w does nothing and still returns 0.
				if (args[0]=="r")
				{
					var strings = ReadRESX(args[1]);
					WriteStrings(strings, args[2]);
				}
				else if (args[0]=="w")
				{
					var strings = ReadStrings(args[2]);
					UpdateRESX(args[1], strings);
				}
			}
			catch (Exception exc)
			{
				Console.Write(exc);
				return -1;
			}

			return 0;
		}

		static CString[] ReadRESX(string fileName)
		{
			ArrayList strings = new ArrayList();
			var reader = new ResXResourceReader(fileName);
			reader.UseResXDataNodes = true;
			var enumerator = reader.GetEnumerator();

			while (enumerator.MoveNext())
			{
				if (enumerator.Value != null)
				{
					var dataNode = enumerator.Value as ResXDataNode;
					try
					{
						// Entries whose type cannot be resolved throw and are skipped by the empty
						// catch; non-string entries fail the comparison.
						string type=dataNode.GetValueTypeName(Assemblies);
						if (type == typeof(string).AssemblyQualifiedName)
						{
							strings.Add(new CString(enumerator.Key as string, dataNode.GetValue(Assemblies) as string, dataNode.Comment));
						}
					}
					catch(Exception)
					{
					}
				}
			}
			return strings.ToArray(typeof(CString)) as CString[];
		}

		static void UpdateRESX(string fileName, CString[] strings)
		{
			// Existing nodes load first so entries absent from the XML survive; the Hashtable may
			// change their order in the rewritten file.
			Hashtable values = new Hashtable();
			if (File.Exists(fileName))
			{
				var reader = new ResXResourceReader(fileName);
				reader.UseResXDataNodes=true;
				var enumerator = reader.GetEnumerator();
				while (enumerator.MoveNext())
					values.Add(enumerator.Key, enumerator.Value);
				reader.Close();
			}

			for (int i=0; i!=strings.Length; ++i)
			{
				// Replacing the node drops the old comment, so an empty XML comment leaves the key
				// with none.
				if (values.Contains(strings[i].key))
					values.Remove(strings[i].key);
				ResXDataNode node = new ResXDataNode(strings[i].key, strings[i].str);
				if (!String.IsNullOrEmpty(strings[i].comment))
					node.Comment=strings[i].comment;
				values.Add(strings[i].key, node);
			}
			ResXResourceWriter writer = new ResXResourceWriter(fileName);
			foreach (DictionaryEntry value in values)
				writer.AddResource(value.Value as ResXDataNode);
			writer.Close();
		}

		static void WriteStrings(CString[] strings, string fileName)
		{
			var serializer = new XmlSerializer(typeof(CString[]));
			var writer = XmlWriter.Create(fileName);
			serializer.Serialize(writer, strings);
			writer.Close();
		}

		static CString[] ReadStrings(string fileName)
		{
			var serializer = new XmlSerializer(typeof(CString[]));
			var reader = XmlReader.Create(fileName);
			CString[] strings = serializer.Deserialize(reader) as CString[];
			reader.Close();
			return strings;
		}
	}
}
