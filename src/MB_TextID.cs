/// <summary>
/// Indices in the language texts (Xml/Languages.xml, TEXTS block) of the texts read by name.
/// </summary>
public enum MB_TextID
{
	TEXT_Congratulations	= 68,
	TEXT_Continue			= 69
}
