/*
 * Holds one resource string's key, text and comment; the empty constructor lets XmlSerializer
 * build instances when reading.
 */
namespace ExtractorNet
{
    using System.Windows.Forms;
    using System.Resources;
    using System.Xml.Serialization;


    public class CString
	{
		public string key = null;
		public string str = null;
		public string comment = null;

		public CString(string key, string str, string comment)
		{
			this.key = key;
			this.str = str;
			this.comment = comment;
		}

		public CString()
		{
		}
	};

}
