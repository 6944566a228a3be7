namespace Translator
{
    /// <summary>
    /// Texts shown to the user. The keys are the Polish texts, and Polish is the only language
    /// shipped, so a text translates to itself.
    /// </summary>
    public static class Trans
    {
        public static string T(this string text)
        {
            return text;
        }
    }
}
