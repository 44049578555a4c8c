/*
 * Wraps one OlxUserData value under a property named data.
 */
namespace Obsalin
{
    public class OlxUser
    {
        public OlxUserData data { get; set; }
    }
}
