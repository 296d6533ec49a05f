/*
 * Byte flags for auto-translated entries, and a request holding a term, its text and language, the
 * target codes and the results.
 */
namespace I2.Loc
{
	public enum TranslationFlag : byte
	{
		AutoTranslated_Normal	= 1,
		AutoTranslated_Touch	= 2,
		AutoTranslated_All		= 0xff,
	}

	public struct TranslationRequest
	{
		public string 	Term;
		public string 	Text;
		public string 	LanguageCode;
		public string[]	TargetLanguagesCode;
		public string[]	Results;
	}
}
