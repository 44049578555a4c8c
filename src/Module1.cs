/*
 * The hidden-string call of the given files. Its text is returned unchanged: the project decodes
 * none of its hidden strings.
 */
public static class Module1
{
    public static string SERT(string text, int key) => text;
}
