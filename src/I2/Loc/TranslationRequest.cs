/*
 * Byte translation flags, where AutoTranslated_All sets all eight bits, and a struct carrying one
 * request's term, text, language codes and results.
 */
using UnityEngine;

namespace I2.Loc
{
    public enum TranslationFlag : byte {AutoTranslated_Normal=1, AutoTranslated_Touch=2, AutoTranslated_All=255}
    public struct TranslationRequest
    {
        public string   Term;
        public string   Text;
        public string   LanguageCode;
        public string[] TargetLanguagesCode;
        public string[] Results;
    }
}
