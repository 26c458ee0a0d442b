using System;
using System.Text;

/// <summary>
/// A small forward-only XML reader: each Read moves to the next tag. The XML declaration,
/// comments and other "<!" / "<?" markup are passed over. content is the text after an opening
/// tag up to the next tag, trimmed of surrounding blanks, with the XML entities decoded.
/// </summary>
public class XMLParser
{
	// ------------------------------------------------------------------ //
	// VARIABLES
	// ------------------------------------------------------------------ //

	public string				tagName					= string.Empty;
	public bool					isOpeningTag			= false;
	public string				content					= string.Empty;

	private string				m_text;
	private int					m_index					= 0;
	private bool				m_closePending			= false;

	public XMLParser							(string text)
	{
		m_text = (text != null) ? text : string.Empty;
	}

	// ------------------------------------------------------------------ //
	// FUNCTIONS
	// ------------------------------------------------------------------ //

	/// <summary>
	/// Moves to the next tag. Returns false at the end of the text.
	/// </summary>
	public bool					Read									()
	{
		// A self-closing tag <a/> is given as an opening tag with empty content, then, on the
		// next Read, as the closing tag </a>, so a Read("a") loop begun on it ends at once.
		if(m_closePending == true)
		{
			m_closePending = false;
			isOpeningTag = false;
			content = string.Empty;
			return true;
		}

		while(true)
		{
			int start = m_text.IndexOf('<', m_index);

			if(start < 0 || start + 1 >= m_text.Length)
			{
				m_index = m_text.Length;
				return false;
			}

			// Comments may hold '>', so they end only at "-->".
			if(string.CompareOrdinal(m_text, start, "<!--", 0, 4) == 0)
			{
				int endComment = m_text.IndexOf("-->", start + 4, StringComparison.Ordinal);
				m_index = (endComment < 0) ? m_text.Length : endComment + 3;
				continue;
			}

			int end = m_text.IndexOf('>', start);

			if(end < 0)
			{
				m_index = m_text.Length;
				return false;
			}

			m_index = end + 1;

			// The declaration <?xml ... ?> and <!DOCTYPE ...> are passed over.
			if(m_text[start + 1] == '?' || m_text[start + 1] == '!')
				continue;

			string tag = m_text.Substring(start + 1, end - start - 1).Trim();
			bool selfClosing = tag.EndsWith("/");

			isOpeningTag = !tag.StartsWith("/");

			if(isOpeningTag == false)
				tag = tag.Substring(1);

			if(selfClosing == true)
				tag = tag.Substring(0, tag.Length - 1);

			// The name stops at the first blank: attributes are left out.
			tag = tag.Trim();

			int blank = tag.IndexOfAny(new char[] { ' ', '\t', '\r', '\n' });

			tagName = (blank < 0) ? tag : tag.Substring(0, blank);
			content = string.Empty;

			if(isOpeningTag == true && selfClosing == false)
			{
				int next = m_text.IndexOf('<', m_index);

				if(next < 0)
					next = m_text.Length;

				content = Decode(m_text.Substring(m_index, next - m_index).Trim());
			}

			m_closePending = (isOpeningTag == true && selfClosing == true);

			return true;
		}
	}

	/// <summary>
	/// Moves to the next tag. Returns false at the closing tag of that name (any case), or at the
	/// end of the text.
	/// </summary>
	public bool					Read									(string name)
	{
		if(Read() == false)
			return false;

		return !(isOpeningTag == false && string.Compare(tagName, name, StringComparison.OrdinalIgnoreCase) == 0);
	}

	// ----- //

	private static string		Decode									(string str)
	{
		if(str.IndexOf('&') < 0)
			return str;

		StringBuilder sb = new StringBuilder(str.Length);
		int i = 0;

		while(i < str.Length)
		{
			int semicolon = (str[i] == '&') ? str.IndexOf(';', i) : -1;

			if(semicolon > i)
			{
				string entity = str.Substring(i + 1, semicolon - i - 1);
				string value = null;

				switch(entity)
				{
					case "lt" : value = "<"; break;
					case "gt" : value = ">"; break;
					case "amp" : value = "&"; break;
					case "quot" : value = "\""; break;
					case "apos" : value = "'"; break;
					default :
						if(entity.Length > 1 && entity[0] == '#')
						{
							int code;
							bool ok = (entity[1] == 'x' || entity[1] == 'X')
								? int.TryParse(entity.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out code)
								: int.TryParse(entity.Substring(1), out code);

							if(ok == true && code >= 0 && code <= 0x10FFFF && (code < 0xD800 || code > 0xDFFF))
								value = char.ConvertFromUtf32(code);
						}
						break;
				}

				if(value != null)
				{
					sb.Append(value);
					i = semicolon + 1;
					continue;
				}
			}

			sb.Append(str[i]);
			i++;
		}

		return sb.ToString();
	}
}
