/// <summary>
/// Languages in the order of the localization columns (Localization.knownLanguages).
/// </summary>
public enum Lang
{
	English,
	BrazilianPortuguese,
	Russian,
	spanish,
	Indonesian,
	Turkish
}
